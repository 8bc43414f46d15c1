using UnityEngine;

public class JumpRing : MonoBehaviour {

	void Start () {
		// The ring widens while it fades out over t, then destroys itself.
		float t = 0.3f;
		iTween.ScaleTo (gameObject, iTween.Hash (
			"scale", transform.localScale * 2f,
			"time", t,
			"oncomplete", "Destroy",
			"easetype", iTween.EaseType.easeOutQuad));
		iTween.ColorTo (gameObject, iTween.Hash (
			"a", 0f,
			"time", t,
			"easetype", iTween.EaseType.easeOutQuad));
	}

	void Destroy() {
		Destroy (gameObject);
	}
}
