/*
 * Drives the kick-effect circle under a player. Charge starts a grow-then-shake tween and builds
 * charge up to 0.5 while charging, and GetCharge turns that into a kick strength. Kick shows a
 * punch-scale burst, larger when super, and Disable shrinks the circle; both end in Complete,
 * which hides the object. Each frame the circle fades toward white while charging and toward the
 * parent player's color otherwise. The inner circle fades toward its own target color.
 */
using UnityEngine;

public class Poof : MonoBehaviour {
	PlayerController player;
	AnimationState state;

	public float charge { get; private set; }

	public float sizeMultiplier = 1.25f;
	public float enlargeLerp = 0.2f;
	public float shrinkLerp = 0.2f;
	public Color lerpToColor;
	public bool charging = false;
	public Vector2 originalScale = Vector2.zero;

	public GameObject insideCircle;
	Color insideCircleOriginalColor;
	Color insideCircleLerpToColor;

	// Use this for initialization
	void Start () {
		player = transform.parent.GetComponent<PlayerController> ();
		insideCircleOriginalColor = insideCircle.GetComponent<SpriteRenderer> ().color;
		insideCircleLerpToColor = insideCircleOriginalColor;
	}

	void Update() {
		if (charging) {
			charge += Time.deltaTime;
			// Charging is capped at 0.5 seconds.
			if (charge > 0.5f) {
				charge = 0.5f;
			}
		}

		lerpToColor = charging ? Color.white : player.LerpToColor;

		GetComponent<SpriteRenderer> ().color = Color.Lerp (GetComponent<SpriteRenderer> ().color, lerpToColor, 3 * Time.deltaTime);
		insideCircle.GetComponent<SpriteRenderer> ().color = Color.Lerp (insideCircle.GetComponent<SpriteRenderer> ().color, insideCircleLerpToColor, 3 * Time.deltaTime);
	}

	/// <summary>
	/// Below 0.35 charge it returns a flat 0.75; at or above that it returns charge + 0.5, so 0.4
	/// gives 0.9 and the 0.5 cap gives 1.0.
	/// </summary>
	public float GetCharge() {
		float charge = this.charge + 0.5f;
		if (this.charge < 0.35f) {
			charge = 0.75f;
		}
		return charge;
	}

	public void Kick(bool superKick) {
		gameObject.SetActive (true);

		transform.localScale = originalScale;
		insideCircle.GetComponent<SpriteRenderer> ().color = insideCircleOriginalColor;
		insideCircleLerpToColor = insideCircleOriginalColor;
		iTween.Stop (gameObject);
		if (superKick) {
			iTween.PunchScale (gameObject, iTween.Hash (
				"x", 2.0f,
				"y", 2.0f,
				"time", 0.4f,
				"oncomplete", "Complete"));
		} else {
			// A super kick leaves charging set until Complete clears it when the punch ends.
			charging = false;
			iTween.PunchScale (gameObject, iTween.Hash (
				"x", 1.25f,
				"y", 1.25f,
				"time", 0.4f,
				"oncomplete", "Complete"));
		}
	}

	public void Disable() {
		iTween.Stop (gameObject);
		charging = false;
		charge = 0;
		iTween.ScaleTo (gameObject, iTween.Hash (
			"x", 0.25f,
			"y", 0.25f,
			"time", 0.65f,
			"oncomplete", "Complete"));
	}

	public void Charge() {
		if (!charging) {
			charging = true;
			charge = 0;
			iTween.Stop (gameObject);
			// When this grow finishes, Shake starts an endless ping-pong between 1.75 and 2.
			iTween.ScaleTo (gameObject, 
				iTween.Hash (
					"scale", Vector3.one * 1.75f,
					"time", 0.5f,
					"oncomplete", "Shake",
					"easetype", iTween.EaseType.easeInQuad));
		}

		// This runs on every call, even while already charging.
		insideCircleLerpToColor = new Color (1, 1, 1, 0.5f);
	}

	void Shake() {
		iTween.ScaleTo (gameObject,
			iTween.Hash (
				"scale", Vector3.one * 2f,
				"time", 0.05f,
				"looptype", iTween.LoopType.pingPong,
				"easetype", iTween.EaseType.easeInOutQuad));
	}

	void Complete() {
		gameObject.SetActive (false);
		charging = false;
	}
}
