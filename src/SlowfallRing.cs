/*
 * Shrinks the ring to nothing while sliding it 2 units down in local space over 0.5 seconds, both
 * linearly, then destroys it when the scale tween completes.
 */
using UnityEngine;

public class SlowfallRing : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float t = 0.5f;
		float d = 2f;
		iTween.ScaleTo (gameObject, iTween.Hash (
			"scale", Vector3.zero, 
			"time", t,
			"oncomplete", "Destroy",
			"easetype", iTween.EaseType.linear));
		iTween.MoveTo (gameObject, iTween.Hash(
			"position", new Vector3(transform.localPosition.x, transform.localPosition.y - d), 
			"time", t,
			"islocal", true,
			"easetype", iTween.EaseType.linear));
	}
	
	void Destroy() {
		Destroy (gameObject);
	}
}
