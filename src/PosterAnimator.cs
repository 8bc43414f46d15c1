/*
 * Grows or shrinks the "Change Color" poster and fades the "Posters" canvas group each frame
 * toward the target of the current state. Show and Hide only switch the state, and Update does the
 * easing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PosterAnimator : MonoBehaviour
{
	public enum PosterState
	{
		Visible,
		Invisible
	}

	private GameObject controls;
	private GameObject goal;
	private GameObject changeColor;
	private List<GameObject> posterList;
	private GameObject posters;
	private PosterState state;

	public float showLerp = .05f;
	public float hideLerp = .05f;
	public float hideHeight = -100f;

	private void Start()
	{
		Load();

		posterList = new List<GameObject>();
		posterList.Add(changeColor);

		// Posters start flattened to (1, 0) while the state is Visible, so they open up over the
		// first frames.
		SetYScaleTo0();

		posters.GetComponent<CanvasGroup>().alpha = 1;
		state = PosterState.Visible;
	}

	private void SetYScaleTo0()
	{
		foreach (GameObject poster in posterList)
		{
			poster.GetComponent<RectTransform>().localScale = new Vector2(1, 0);
		}
	}

	private void Update()
	{
		switch (state)
		{
			case PosterState.Visible:
				Visible();
				break;
			case PosterState.Invisible:
				Invisible();
				break;
		}
	}

	public void Show()
	{
		if (state != PosterState.Visible)
		{
			state = PosterState.Visible;
		}
	}

	public void Hide()
	{
		if (state != PosterState.Invisible)
		{
			state = PosterState.Invisible;
		}
	}

	private void Visible()
	{
		foreach (GameObject poster in posterList)
		{
			// Each frame closes a fixed share of the gap, so timing depends on frame rate: with
			// 0.05, scale y goes 0, 0.05, 0.0975 and so on, and never exactly reaches 1.
			poster.GetComponent<RectTransform>().localScale = Vector2.Lerp(poster.GetComponent<RectTransform>().localScale, Vector2.one, showLerp);
		}
		posters.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(posters.GetComponent<CanvasGroup>().alpha, 1, showLerp);
	}

	private void Invisible()
	{
		foreach (GameObject poster in posterList)
		{
			poster.GetComponent<RectTransform>().localScale = Vector2.Lerp(poster.GetComponent<RectTransform>().localScale, new Vector2(0, 0.5f), hideLerp);
		}
		// The group alpha is lowered here; Visible raises it again.
		posters.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(posters.GetComponent<CanvasGroup>().alpha, 0, hideLerp);
	}

	/// <summary>
	/// Both objects are looked up by name once, in Start, before the list is built from them.
	/// </summary>
	private void Load()
	{
		changeColor = GameObject.Find("Change Color");
		posters = GameObject.Find("Posters");
	}
}
