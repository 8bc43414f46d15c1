/*
 * Scrolls copies of the image prefab upward as children of this object. Start places three copies
 * as if scrolling had already been running, and Update spawns one at the bottom every intervalTime
 * seconds, moves every child up and destroys those past the top. OnSceneLoaded freezes and hides
 * the copies outside "Main Menu" and resumes and shows them there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackgroundAnimator : Persistent<BackgroundAnimator>
{
	public GameObject image;
	private CanvasScaler canvasScaler;
	private float bottomLimit = -500f;
	private float topLimit = 2000f;
	private float verticalSpeed = 100f;
	private float intervalTime = 5f;
	private float initialSpawnQuantity = 3f;
	private float spawnTimer;

	/// <summary>
	/// Reference resolution divided by screen size, or (1, 1) when this object has no CanvasScaler;
	/// the lookup is retried while the scaler is missing.
	/// </summary>
	private Vector2 ScreenScale
	{
		get
		{
			if (canvasScaler == null)
			{
				canvasScaler = GetComponent<CanvasScaler>();
			}

			if (canvasScaler)
			{
				return new Vector2(canvasScaler.referenceResolution.x / Screen.width, canvasScaler.referenceResolution.y / Screen.height);
			}

			return Vector2.one;
		}
	}

	/// <summary>
	/// Dividing by the ratio scales reference-resolution values to the screen: reference height
	/// 1080 on a 2160-pixel screen gives 0.5, so speed becomes 200, bottom -1000 and top 4000.
	/// </summary>
	private float VerticalSpeed
	{
		get
		{
			return verticalSpeed * (1 / ScreenScale.y);
		}
	}

	private float BottomLimit
	{
		get
		{
			return bottomLimit * (1 / ScreenScale.y);
		}
	}

	private float TopLimit
	{
		get
		{
			return topLimit * (1 / ScreenScale.y);
		}
	}

	private void Start()
	{
		InitialSpawnImage();
	}

	private void Update()
	{
		// spawnTimer starts at 0 and is lowered only after this check, so the first spawn comes on
		// the second frame.
		if (spawnTimer < 0)
		{
			spawnTimer = intervalTime;
			SpawnImage(new Vector2(transform.position.x, BottomLimit));
		}

		foreach (RectTransform child in transform)
		{
			if (child.position.y > TopLimit)
			{
				Destroy(child.gameObject);
			}

			child.position = new Vector2(child.position.x, child.position.y + (VerticalSpeed * Time.deltaTime));
		}

		spawnTimer -= Time.deltaTime;
	}

	private void InitialSpawnImage()
	{
		// Spacing is how far one image moves between spawns: at scale 1 it is 100 × 5 = 500, so
		// the copies sit at 0, 500 and 1000.
		float spacing = VerticalSpeed * intervalTime;

		for (int counter = 1; counter < initialSpawnQuantity + 1; ++counter)
		{
			SpawnImage(new Vector2(transform.position.x, BottomLimit + (counter * spacing)));
		}
	}

	private void SpawnImage(Vector2 spawnLocation)
	{
		GameObject instancedImage = Instantiate(image, transform);
		// As the first sibling, the new image draws behind the older ones.
		instancedImage.transform.SetAsFirstSibling();
		instancedImage.transform.position = spawnLocation;
	}

	public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		switch (scene.name)
		{
			case "Main Menu":
				Default();
				break;
			default:
				Arena();
				break;
		}
	}

	/// <summary>
	/// For when loading stage.
	/// </summary>
	private void Arena()
	{
		// Disabling stops Update, so copies freeze and none spawn until Default enables it again.
		enabled = false;

		foreach (Transform child in transform)
		{
			child.GetComponent<Image>().color = new Color(child.GetComponent<Image>().color.r, child.GetComponent<Image>().color.g, child.GetComponent<Image>().color.b, 0); //snap to non visible
		}
	}

	/// <summary>
	/// For when going back to the main menu.
	/// </summary>
	private void Default()
	{
		enabled = true;

		foreach (Transform child in transform)
		{
			child.GetComponent<Image>().color = new Color(child.GetComponent<Image>().color.r, child.GetComponent<Image>().color.g, child.GetComponent<Image>().color.b, 1); //snap to visible
		}
	}
}
