/*
 * Scales the object back and forth between its current scale and amount on every axis, forever.
 */
using UnityEngine;

public class Bump : MonoBehaviour
{
	public float amount = 1.25f;

	private void Start()
	{
		Restart();
	}

	public void Restart()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * amount, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
	}
}
