/*
 * Fades a full-screen "Transition Fade" image to black, loads the requested scene, then fades the
 * image back to clear. A state machine held in static fields drives this, so the static
 * TransitionToNewScene can start it. Update runs the current state's step, and OnSceneLoaded finds
 * the new scene's fade image and moves BeforeTransition on to AfterTransition. The first scene
 * opens with IntroTransition, and both fade-outs end in Idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTransition : Persistent<SceneTransition>
{
	public enum SceneTransitionState
	{
		IntroTransition,
		BeforeTransition,
		AfterTransition,
		Idle
	}

	public enum SceneTransitionType
	{
		None,
		Fade
	}

	private Image transitionFade;

	/// <summary>
	/// Static, so the state outlives a scene load and every caller sees the same transition.
	/// </summary>
	private static SceneTransitionState state = SceneTransitionState.IntroTransition;
	public static SceneTransitionState State
	{
		get
		{
			return state;
		}
	}

	private static SceneTransitionType type;
	private static string nextScene;
	private static IEnumerator transition;

	public float introLerp = .1f;
	private static float delayTimer;

	private float originalScaleFactor;
	public float beforeLerp = .1f;
	public float afterLerp = .1f;

	public static SceneTransitionType Type
	{
		get
		{
			return type;
		}
	}

	private void Start()
	{
		state = SceneTransitionState.IntroTransition;
		type = SceneTransitionType.None;
	}

	private void Update()
	{
		switch (state)
		{
			case SceneTransitionState.IntroTransition:
				IntroTransition();
				break;
			case SceneTransitionState.Idle:
				break;
			case SceneTransitionState.BeforeTransition:
				BeforeTransition();
				break;
			case SceneTransitionState.AfterTransition:
				AfterTransition();
				break;
		}

		// Unscaled time lets the wait run while timeScale is 0; the timer keeps falling in every
		// state and is reset by each accepted request.
		delayTimer -= Time.unscaledDeltaTime;
	}

	public static void TransitionToNewScene(string sceneName)
	{
		TransitionToNewScene(sceneName, 0, SceneTransitionType.Fade);
	}

	public static void TransitionToNewScene(string sceneName, float waitTime)
	{
		TransitionToNewScene(sceneName, waitTime, SceneTransitionType.Fade);
	}

	public static void TransitionToNewScene(string sceneName, float waitTime, SceneTransitionType nextType)
	{
		// Requests made while already fading out are dropped, so the first target scene wins.
		if (state != SceneTransitionState.BeforeTransition)
		{
			delayTimer = waitTime;
			type = nextType;
			nextScene = sceneName;
			state = SceneTransitionState.BeforeTransition;
		}
	}

	/// <summary>
	/// Only Fade has steps; with type None these switches do nothing.
	/// </summary>
	private void BeforeTransition()
	{
		switch (type)
		{
			case SceneTransitionType.Fade:
				FadeBefore();
				break;
		}
	}

	private void AfterTransition()
	{
		switch (type)
		{
			case SceneTransitionType.Fade:
				FadeAfter();
				break;
		}
	}

	private void FadeBefore()
	{
		if (delayTimer <= 0)
		{
			// A scene without a fade object switches at once.
			if (transitionFade == null)
			{
				SceneManager.LoadScene(nextScene);
				return;
			}
			transitionFade.color = Color.Lerp(transitionFade.color,  Color.black, beforeLerp);
			// With beforeLerp 0.1 from clear, alpha after n frames is 1 − 0.9^n, which passes 0.99
			// at frame 44; the image is then snapped to black and the scene loads.
			if (transitionFade.GetComponent<Image>().color.a >= 0.99)
			{
				transitionFade.GetComponent<Image>().color = Color.black; //snap to solid
				SceneManager.LoadScene(nextScene); //switch to new scene
			}
		}
	}

	private void FadeAfter()
	{
		if (transitionFade != null)
		{
			transitionFade.color = Color.Lerp(transitionFade.color,  Color.clear, afterLerp);
			if (transitionFade.GetComponent<Image>().color.a <= 0.01)
			{
				transitionFade.GetComponent<Image>().color = Color.clear; //snap to transparent
				state = SceneTransitionState.Idle;
			}
		}
	}

	public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// GetComponentNullSafe handles a scene without a "Transition Fade" object; the image then
		// stays null and the fades are skipped.
		transitionFade = GameObject.Find("Transition Fade").GetComponentNullSafe<Image>();

		if (transitionFade != null)
		{
			// Starts black so IntroTransition, still active on the first scene, fades in from
			// black.
			transitionFade.color = Color.black;
		}

		if (state == SceneTransitionState.BeforeTransition)
		{
			state = SceneTransitionState.AfterTransition;
			if (transitionFade != null)
				transitionFade.color = Color.black; //snap to solid
		}
		else if (transitionFade != null && state == SceneTransitionState.Idle)
		{
			// A scene loaded while Idle, not through TransitionToNewScene, shows clear at once.
			transitionFade.color = Color.clear; //snap to transparent
		}
	}

	/// <summary>
	/// For when opening the game.
	/// </summary>
	private void IntroTransition()
	{
		if (transitionFade != null)
		{
			transitionFade.color = Color.Lerp(transitionFade.color,  Color.clear, introLerp);
			if (transitionFade.GetComponent<Image>().color.a <= 0.01)
			{
				transitionFade.GetComponent<Image>().color = Color.clear; //snap to transparent
				state = SceneTransitionState.Idle;
			}
		}
	}
}
