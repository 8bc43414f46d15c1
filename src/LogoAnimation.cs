/*
 * Plays an intro for two logo parts that start 800 units to opposite sides, adjusted by Rotate2D
 * at angle 8. They slide in one after the other, and then the whole object swells to 1.6 times its
 * scale and settles back. Play records the rest positions and scale that Skip snaps back to. Play
 * must therefore run first, while everything is at rest, or Skip restores zero vectors or
 * mid-tween values.
 */
using UnityEngine;

public class LogoAnimation :MonoBehaviour
{
	public GameObject match;
	public GameObject point;

	private Vector3 matchOriginalPosition;
	private Vector3 pointOriginalPosition;
	private Vector3 originalScale;

	private float distanceOffScreen = 800;
	private float angle = 8;

	public void Play()
	{	
		matchOriginalPosition = match.transform.localPosition;
		pointOriginalPosition = point.transform.localPosition;
		originalScale = transform.localScale;

		match.transform.localPosition = Extensions.Rotate2D(new Vector3(distanceOffScreen, matchOriginalPosition.y), angle);
		point.transform.localPosition = Extensions.Rotate2D(new Vector3(-distanceOffScreen, pointOriginalPosition.y), angle);

		iTween.MoveTo(match,
			iTween.Hash("position", matchOriginalPosition, "time", .45f, "delay", .1f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

		iTween.MoveTo(point,
			iTween.Hash("position", pointOriginalPosition, "time", .45f, "delay", .5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

		// Timeline: match slides from 0.1 to 0.55 s, point from 0.5 to 0.95 s, the swell runs from
		// 1.35 to 1.6 s and the settle from 1.6 to 2.1 s.
		iTween.ScaleTo(gameObject, 
			iTween.Hash("scale", originalScale * 1.6f, "time", .25f, "delay", 1.35f, "easetype", iTween.EaseType.easeInQuint, "islocal", true));

		iTween.ScaleTo(gameObject, 
			iTween.Hash("scale", originalScale, "time", .5f, "delay", 1.6f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
	}

	public void Skip()
	{
		iTween.Stop(gameObject);
		iTween.Stop(match);
		iTween.Stop(point);

		match.transform.localPosition = matchOriginalPosition;
		point.transform.localPosition = pointOriginalPosition;
		transform.localScale = originalScale;
	}
}
