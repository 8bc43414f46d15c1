/*
 * Flies two text controllers in from opposite sides to the local positions recorded in Awake,
 * recoloring them first. The shorter Play overloads reuse the text of each controller's first
 * texts entry, so Play(color) replays the existing wording. Both controllers stay disabled from
 * Awake until Play enables them.
 */
using UnityEngine;

public class EndGameplayAnimation : MonoBehaviour 
{
	public TextController above;
	public TextController below;
	private Vector3 abovePosition;
	private Vector3 belowPosition;
	private float rotation = 7f;

	void Awake()
	{
		abovePosition = above.transform.localPosition;
		belowPosition = below.transform.localPosition;
		above.enabled = false;
		below.enabled = false;
	}

	public void Play(Color textColor)
	{	
		Play(above.texts[0].text, textColor);
	}


	public void Play(string aboveText, Color textColor)
	{	
		Play(aboveText, below.texts[0].text, textColor);
	}


	public void Play(string aboveText, string belowText, Color textColor)
	{
		above.enabled = true;
		below.enabled = true;
		above.transform.localPosition = abovePosition + Extensions.Rotate2D(new Vector3(800, 0), rotation);
		below.transform.localPosition = belowPosition + Extensions.Rotate2D(new Vector3(-800, 0), rotation);

		float factor = .75f;
		// The shadow is the text color at 75% of each channel with full alpha: (1, 0.8, 0.4)
		// becomes (0.75, 0.6, 0.3, 1).
		Color shadow = new Color(textColor.r * factor, textColor.g * factor, textColor.b * factor, 1f);
		above.SetColor(textColor, 2);
		above.SetColor(shadow, 1);
		below.SetColor(textColor, 2);
		below.SetColor(shadow, 1);
		above.SetText(aboveText);
		below.SetText(belowText);
		float time = .5f;
        // ignoretimescale keeps both tweens running even when Time.timeScale is zero.
        iTween.MoveTo(above.gameObject,
            iTween.Hash("position", abovePosition, "time", time, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "islocal", true));
        iTween.MoveTo(below.gameObject,
            iTween.Hash("position", belowPosition, "time", time, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "islocal", true));
	}

	private void SetInactive()
	{
		above.enabled = false;
		below.enabled = false;
	}
}
