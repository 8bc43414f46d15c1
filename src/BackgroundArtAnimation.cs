/*
 * Slides a left and a right art piece between their positions captured in Awake and spots 1200
 * units further out horizontally. The left piece moves left and the right piece moves right.
 * Either setter jumps them there at once, and Play tweens both back to the captured spots.
 */
using UnityEngine;

public class BackgroundArtAnimation : MonoBehaviour
{
    public GameObject left;
	public GameObject right;
	private Vector3 leftOriginalPosition;
	private Vector3 rightOriginalPosition;
	private float time = 1f;
	private float delay = .25f;

	void Awake()
	{
		leftOriginalPosition = left.transform.localPosition;
		rightOriginalPosition = right.transform.localPosition;
	}

	public void MoveToOnScreenPosition()
	{
		left.transform.localPosition = leftOriginalPosition;
		right.transform.localPosition = rightOriginalPosition;
	}

	public void MoveToOffScreenPosition()
	{
		// The new Vector3 is built from x and y only, so z becomes 0; a left x of 100 lands at
		// -1100.
		left.transform.localPosition = new Vector3(leftOriginalPosition.x - 1200, leftOriginalPosition.y);
		right.transform.localPosition = new Vector3(rightOriginalPosition.x + 1200, rightOriginalPosition.y); 
	}

	public void Play()
	{
		iTween.MoveTo(left,
			iTween.Hash("position", leftOriginalPosition, "time", time, "delay", delay, "islocal", true, "easetype", iTween.EaseType.easeInQuint));

		iTween.MoveTo(right,
			iTween.Hash("position", rightOriginalPosition, "time", time, "delay", delay, "islocal", true, "easetype", iTween.EaseType.easeInQuint));
	}
}
