/*
 * Slides the pause screen's parts in from the screen edges and back out using iTween: top items
 * move up, bottom items move down and left items move to the left. Awake merges the three
 * inspector lists into all and records each item's resting local position, and both coroutines
 * offset from those positions. AnimateIn and AnimateOut set the shared state to Animating and
 * start a coroutine that stops running tweens, waits briefly in real time and starts new ones.
 * AnimationFinished puts the state back to Idle when tweens complete. All timing ignores time
 * scale, so it runs while the game is paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class PauseMenuAnimation : MonoBehaviour
{
    [Serializable]
    public class AnimationInfo
    {
        public GameObject gameObject;
        public Vector3 originalPosition { get; set; }
    }

    /// <summary>
    /// Inspector lists grouped by the edge each item leaves through; Awake reads them, so they must
    /// be filled before it runs.
    /// </summary>
    public List<AnimationInfo> top, bottom, left;

    private List<AnimationInfo> all;

    /// <summary>
    /// Offsets in local units from each item's recorded position; an item resting at (50, 20)
    /// starts at (50, 320) if top, (50, -280) if bottom or (-650, 20) if left.
    /// </summary>
    private float distanceTop = 300;
    private float distanceBottom = 300;
    private float distanceLeft = 700;

    /// <summary>
    /// Tween durations in real seconds; timeOut also times the fallback in AnimateOut, while the
    /// left items' exit uses its own 0.15.
    /// </summary>
    private float timeIn = 0.25f;
    private float timeOut = 0.25f;

    public enum AnimationState
    {
        Animating,
        Idle
    }

    private AnimationState state;
    /// <summary>
    /// Records the direction of the latest call, so the delayed fallback in AnimateOut can tell
    /// whether AnimateIn has run since.
    /// </summary>
    private bool animatingIn;
    public bool Animating { get { return state == AnimationState.Animating; } }

    void Awake()
    {
        // Combine all the individual lists into one main list for easier logic down the road.
        all = new List<AnimationInfo>();
        all.AddRange(top);
        all.AddRange(bottom);
        all.AddRange(left);

        state = AnimationState.Idle;
        foreach (AnimationInfo info in all)
        {
            // Read only once here, so the resting layout must be in place at Awake; every entrance
            // tween returns items to these positions.
            info.originalPosition = info.gameObject.transform.localPosition;
        }
    }

    public void AnimateIn()
    {
        state = AnimationState.Animating;
        animatingIn = true;
        StartCoroutine(AnimatePauseScreenIn());
    }

    public void AnimateOut()
    {
        state = AnimationState.Animating;
        animatingIn = false;
        StartCoroutine(AnimatePauseScreenOut());
        // Realtime fallback that sets Idle after timeOut (0.25s), even if the left tweens (0.15s)
        // have already done so, but not once the screen is animating in again.
        StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(() => { if (!animatingIn) AnimationFinished(); }, timeOut));
    }

    /// <summary>
    /// iTween reaches this through the oncomplete strings by name, so renaming it cuts the tween
    /// callbacks off from the state.
    /// </summary>
    private void AnimationFinished()
    {
        state = AnimationState.Idle;
    }

    private IEnumerator AnimatePauseScreenIn()
    {
        // Stop all iTweens.
        foreach (AnimationInfo info in all)
        {
            // Stopping every item first keeps an unfinished exit tween from competing with the
            // entrance tweens started below.
            iTween.Stop(info.gameObject);
        }
        
        // Move the pause screen off the screen. We don't need to change the x position for the center components,
        // since they will be handled in the left & right lists.
        foreach (AnimationInfo info in top)
        {
            info.gameObject.transform.localPosition =
                new Vector3(info.originalPosition.x, info.originalPosition.y + distanceTop);
        }
        foreach (AnimationInfo info in bottom)
        {
            info.gameObject.transform.localPosition =
                new Vector3(info.originalPosition.x, info.originalPosition.y - distanceBottom);
        }
        foreach (AnimationInfo info in left)
        {
            info.gameObject.transform.localPosition =
                new Vector3(info.originalPosition.x - distanceLeft, info.originalPosition.y);
        }

        // The pause is measured in real time, so it still passes when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.01f);

        // Animate the pause screen back onto the screen.
        foreach (AnimationInfo info in all)
        {
            // Every item carries the callback, so the state turns Idle as soon as the first tween
            // completes; they all share timeIn, so they end together.
            iTween.MoveTo(info.gameObject,
                        iTween.Hash(
                            "position", info.originalPosition,
                            "time", timeIn,
                            "islocal", true,
                            "ignoretimescale", true,
                            "oncompletetarget", gameObject,
                            "oncomplete", "AnimationFinished" 
                        )
            );
        }
    }

    private IEnumerator AnimatePauseScreenOut()
    {
        // Stop all iTweens.
        foreach (AnimationInfo info in all)
        {
            iTween.Stop(info.gameObject);
        }

        yield return new WaitForSecondsRealtime(0.01f);

        // Animate the pause screen off the screen.
        foreach (AnimationInfo info in top)
        {
            iTween.MoveTo(info.gameObject,
                            iTween.Hash(
                                "position", new Vector3(info.originalPosition.x, info.originalPosition.y + distanceTop),
                                "time", timeOut,
                                "islocal", true,
                                "ignoretimescale", true,
                                "easetype", iTween.EaseType.easeOutQuad
                            )
            );
        }
        foreach (AnimationInfo info in bottom)
        {
            iTween.MoveTo(info.gameObject,
                iTween.Hash(
                    "position", new Vector3(info.originalPosition.x, info.originalPosition.y - distanceBottom),
                    "time", timeOut,
                    "islocal", true,
                    "ignoretimescale", true,
                    "easetype", iTween.EaseType.easeOutQuad
                )
            );
        }
        foreach (AnimationInfo info in left)
        {
            // Only these exit tweens carry the callback; if left is empty, only the fallback
            // started in AnimateOut returns the state to Idle.
            iTween.MoveTo(info.gameObject,
                iTween.Hash(
                    "position", new Vector3(info.originalPosition.x - distanceLeft, info.originalPosition.y),
                    "time", 0.15,
                    "islocal", true,
                    "ignoretimescale", true,
                    "oncompletetarget", gameObject,
                    "oncomplete", "AnimationFinished",
                    "easetype", iTween.EaseType.easeOutQuad
                )
            );
        }
    }
}
