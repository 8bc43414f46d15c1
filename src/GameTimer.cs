/*
 * Drives the on-screen match clock each frame from the Game's remaining time, showing exactly one
 * of three display objects: the normal timer, an overtime banner or a last-chance banner. Once the
 * clock reads zero while the game is in progress, the overtime display stays on until Reset clears
 * it. Reset also stops running tweens and eases the object back to the position and scale captured
 * in Start, so Start must have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameTimer : MonoBehaviour {
    public GameObject timer, overtime, lastChance;

    private Game game;
    private TextController timerText;
    private Vector3 originalScale;
    private Vector3 originalPosition;

    private bool isOvertime = false;
    private bool almostOver = false;
    private bool timesUp = false;
    private bool isCountdown = false;
    private float time = 0f;

    void Start () {
        originalPosition = transform.position;
        originalScale = transform.localScale;
        game = GameObject.Find("Game Manager").GetComponent<Game>();
        timerText = timer.GetComponent<TextController>();
    }
	
    void Update () {
        if (game.NoTimeLimit) {
            timer.SetActive(false);
            overtime.SetActive(false);
            lastChance.SetActive(false);
        }
        else {
            // The almostOver flag selects the short, seconds-only form of the string.
            var timerString = TimeToString(game.GameTime, almostOver);

            // All three displays are hidden first so that exactly one is re-enabled below,
            // whatever was showing last frame.
            timer.SetActive(false);
            overtime.SetActive(false);
            lastChance.SetActive(false);

            if (isOvertime) {
                if (game.LastChance)
                    lastChance.SetActive(true);
                else
                    overtime.SetActive(true);
            }
            else
                timer.SetActive(true);

            timerText.SetText(timerString);

            // Once set, overtime stays on through later frames until Reset, even if GameTime
            // changes again.
            if (!isOvertime && game.GameTime == 0 && game.StateIsInProgress())
                isOvertime = true;
        }
	}

    public void Reset() {        
        // Stopping every tween on this object before restoring scale keeps a running punch or move
        // from overwriting the restored values.
        iTween.Stop(gameObject);
        transform.localScale = originalScale;
        iTween.MoveTo(gameObject, originalPosition, 1f);
        isOvertime = false;
        almostOver = false;
        timesUp = false;
        isCountdown = false;
    }

    IEnumerator MoveTimerDownABit() {
        iTween.Stop(gameObject, "Move");
        // The realtime wait separates stopping the named Move tween from starting the next one,
        // and WaitForSecondsRealtime still elapses while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, -25f), "time", 0.5f, "name", "Move"));
    }

    IEnumerator MoveTimerBackToCenter() {
        iTween.Stop(gameObject, "Move");
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 1f, "delay", 1f, "name", "Move"));
    }

    IEnumerator MoveTimerDownSlowly() {
        iTween.Stop(gameObject, "Move");
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 2f, "name", "Move"));
    }

    public void TimesUp() {        
        timesUp = true;
    }

    /// <summary>
    /// Truncates to whole seconds and formats as MM:SS, e.g. 125.7 gives 02:05, or just 5 in short
    /// form; a time of exactly -1 yields an empty string.
    /// </summary>
    public static string TimeToString(float time, bool shortForm) {
        if (time == -1)
            return string.Empty;

        string result = string.Format("{0:00}:{1:00}", (int)time / 60, (int)time % 60);

        if (shortForm)
            result = string.Format("{0}", (int)time % 60);

        return result;
    }
}
