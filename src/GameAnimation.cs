using UnityEngine;

public class GameAnimation : MonoBehaviour
{
	private TextController textController;

	/// <summary>
	/// Hides itself at start, so Play must be called after Start has run.
	/// </summary>
	private void Start()
	{
		textController = GetComponent<TextController>();
		gameObject.SetActive(false);
	}

	public void Play(Color color)
	{
		// Colour slot 1 gets the colour at 75% brightness as a darker shade; slot 2 gets it
		// unchanged.
		textController.SetColor(new Color(color.r * 0.75f, color.g * 0.75f, color.b * 0.75f), 1);
		textController.SetColor(color, 2);
		transform.localScale = Vector3.one * 1.5f;

		gameObject.SetActive(true);

		// Pops from 1.5x down to normal size in 0.15 s.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale",
			Vector3.one,
			"time",
			0.15f,
			"easetype",
			iTween.EaseType.linear
		));

		// Hidden one second after the last Play: a hide still pending from an earlier Play is
		// cancelled.
		CancelInvoke("SetInactive");
		Invoke("SetInactive", 1);
	}

	private void SetInactive()
	{
		gameObject.SetActive(false);
	}
}
