/*
 * Sways the object moveDistance along x and back forever after a 0.01 s delay; StopMove halts
 * every iTween on it.
 */
using UnityEngine;

public class MoveLeftRight : MonoBehaviour
{
	public float moveDistance;

	void Start()
	{
		StartMove();
	}

	void StartMove()
	{
		iTween.MoveBy(gameObject, iTween.Hash("x", moveDistance, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .01f));
	}

	void StopMove()
	{
		iTween.Stop(gameObject);
	}
}
