using UnityEngine;

public class RotateBackAndForth : MonoBehaviour {
	public float rotateDelta;
	// Use this for initialization
	void Start () {
		StartMove ();
	}

	void StartMove(){
		// Swings about z by rotateDelta and back forever, each one-second leg eased.
		iTween.RotateBy(gameObject,iTween.Hash("z", rotateDelta, "easeType",iTween.EaseType.easeInOutExpo, "loopType", "pingPong", "time", 1.0f, "delay", 0f));
	}

	void StopMove(){
		// Stops every iTween on this object, not only this rotation.
		iTween.Stop (this.gameObject);
	}
}
