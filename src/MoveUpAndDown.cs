/*
 * Bobs the object 15 units up and back, half a second each way.
 */
using UnityEngine;

public class MoveUpAndDown : MonoBehaviour
{
	void Start()
	{
		iTween.MoveBy(gameObject, iTween.Hash("y", 15f, "easeType", iTween.EaseType.easeInOutQuad, "loopType", "pingPong", "time", .5f));
	}
}
