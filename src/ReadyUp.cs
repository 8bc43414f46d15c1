/*
 * Animates a player's ready indicator between four states. Ready shows the ready graphic, NotReady
 * shows the Y button prompt bobbing up and down, and Hidden shows nothing. Animating blocks new
 * Ready and NotReady requests until the current tween chain finishes. Each transition sets
 * animatingToState and ends in ReturnDone, which commits it, so requests made during an animation
 * are dropped rather than queued. Start records the scale, position and Y sprite before Reset.
 * Every frame Update tints the ready graphic's first two children with the player's color.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReadyUp : MonoBehaviour {

	public enum ReadyUpState { Ready, NotReady, Hidden, Animating }

	public Image buttonYImage;
	public Image buttonYBackground;
	public GameObject ready;
	public Color colorReady;
	public Sprite punched;
	public PlayerController playerController;

	private Sprite original;
	private Vector2 scaleOriginal;
	private Vector2 positionOriginal;

	private ReadyUpState state;
	private ReadyUpState animatingToState;
	private bool lastToReadyUp;

	// Use this for initialization
	void Start () {
		scaleOriginal = transform.localScale;
		positionOriginal = transform.localPosition;
		original = buttonYImage.sprite;
	
		Reset ();
	}

	void Update() {
		ready.transform.GetChild (0).GetComponent<Image> ().color = playerController.LerpToColor;
		ready.transform.GetChild (1).GetComponent<Text> ().color = playerController.LerpToColor;
	}

	public void Ready() {
		// From Hidden it shows the ready graphic and grows straight to full size; otherwise it
		// shrinks to half, swaps graphics in ReturnReady, then springs back.
		if (state != ReadyUpState.Ready && state != ReadyUpState.Animating) {
			// Stopping the move tweens ends the NotReady bobbing, and the position reset undoes
			// its offset.
			iTween.Stop (gameObject, "move");
			transform.localPosition = positionOriginal;
			Hashtable h = iTween.Hash (
				"scale", scaleOriginal * 0.5f,
				"time", 0.1f, 
				"easetype", iTween.EaseType.easeOutQuad, 
				"oncomplete", "ReturnReady");
			if (state == ReadyUpState.Hidden) {
				ready.SetActive (true);
				h = iTween.Hash (
					"scale", (Vector3)scaleOriginal,
					"time", 0.2f, 
					"easetype", iTween.EaseType.easeInExpo, 
					"oncomplete", "ReturnDone");
			}
			iTween.ScaleTo (gameObject, h);
			state = ReadyUpState.Animating;
			animatingToState = ReadyUpState.Ready;
		}
	}

	public bool Animating { get { return state == ReadyUpState.Animating; } }

	/// <summary>
	/// Halfway point of the Ready transition: it hides the Y prompt, shows the ready graphic, then
	/// springs back to full size.
	/// </summary>
	private void ReturnReady() {
		buttonYImage.enabled = false;
		buttonYBackground.enabled = false;
		ready.SetActive (true);
		iTween.ScaleTo (gameObject, iTween.Hash (
			"scale", (Vector3)scaleOriginal,
			"time", 0.2f, 
			"easetype", iTween.EaseType.spring, 
			"oncomplete", "ReturnDone"));
	}

	public void NotReady() {
		if (state != ReadyUpState.NotReady && state != ReadyUpState.Animating) {
			Hashtable h = iTween.Hash (
				"scale", scaleOriginal * 0.5f, 
				"time", 0.2f, 
				"easetype", iTween.EaseType.easeOutQuad, 
				"oncomplete", "ReturnNotReady");
			// From Hidden there is nothing to swap, so the prompt appears at once and grows
			// straight to full size.
			if (state == ReadyUpState.Hidden) {
				buttonYImage.enabled = true;
				buttonYBackground.enabled = true;
				h = iTween.Hash (
					"scale", (Vector3)scaleOriginal,
					"time", 0.1f, 
					"easetype", iTween.EaseType.easeOutQuad, 
					"oncomplete", "ReturnDone");
			}
			iTween.ScaleTo (gameObject, h);
			state = ReadyUpState.Animating;
			animatingToState = ReadyUpState.NotReady;
		}
	}

	public void Punch() {
		iTween.PunchScale (gameObject, iTween.Hash (
			"amount", Vector3.one * 0.35f, 
			"time", 0.95f));
		buttonYImage.sprite = punched;
		// The punched sprite stays for half a second while the 0.95 s punch runs.
		Invoke ("SetOriginalSprite", 0.5f);
	}

	private void SetOriginalSprite() {
		buttonYImage.sprite = original;
	}

	private void ReturnNotReady() {
		ready.SetActive (false);
		buttonYImage.enabled = true;
		buttonYBackground.enabled = true;
		iTween.ScaleTo (gameObject, iTween.Hash (
			"scale", (Vector3)scaleOriginal, 
			"time", 0.1f, 
			"easetype", iTween.EaseType.spring, 
			"oncomplete", "ReturnDone"));
	}

	/// <summary>
	/// Hide is immediate and stops any running tween, so no pending ReturnDone can overwrite the
	/// Hidden state, and the indicator is back in its place.
	/// </summary>
	public void Hide() {
		if (state != ReadyUpState.Hidden) {
			iTween.Stop (gameObject);
			transform.localPosition = positionOriginal;
			buttonYImage.enabled = false;
			buttonYBackground.enabled = false;
			ready.SetActive (false);

			state = ReadyUpState.Hidden;
		}
	}

	private void ReturnDone() {
		state = animatingToState;
		if (state == ReadyUpState.NotReady) {
			// The float tween moves the object 1 unit up and back on a 0.5 s ping-pong loop until
			// a move stop or Hide ends it.
			iTween.MoveBy (gameObject, iTween.Hash (
				"name", "float",
				"y", 1f,
				"easeType", iTween.EaseType.easeInOutQuad,
				"loopType", "pingPong",
				"time", 0.5f));
		}
	}

	public void Reset() {
		state = ReadyUpState.Ready;
		transform.localScale = scaleOriginal;
		// Takes the current position as the new rest position that Ready and Hide restore.
		positionOriginal = transform.localPosition;
		buttonYImage.enabled = false;
		buttonYBackground.enabled = false;
		ready.SetActive (false);
	}
}
