/*
 * Counts scaled time while running and writes it as m:ss:mmm into the Text of every child.
 * ChallengeManager starts it when GO shows, stops it on completion and then reads time for the
 * record, and calls Reset on restart.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeTimer : MonoBehaviour {
    public float time;
    private Vector2 originalPosition;
    private Vector3 originalScale;
    private bool inProgress = false;
    // Start is called before the first frame update
    void Start() {
        originalPosition = transform.position;
        originalScale = transform.localScale;
    }

    // Update is called once per frame
    void Update() {
        if (inProgress) {
            // Uses scaled time, so slow motion also slows the clock.
            time += Time.deltaTime;
            //Display text time.
            SetText(TimeToString(time));
        }
    }

    public void StartTimer() {
        inProgress = true;
    }

    public void StopTimer() {
        inProgress = false;
    }

    /// <summary>
    /// Restores the position and scale captured in Start, undoing the move and enlargement
    /// ChallengeManager applies on completion.
    /// </summary>
    public void Reset() {
        inProgress = false;
        time = 0;
        transform.position = originalPosition;
        transform.localScale = originalScale;
        SetText(TimeToString(time));
    }

    private string TimeToString(float time) {
        return string.Format("{0}:{1:00}:{2:000}", (int)time / 60, (int)time % 60, (int)(time * 1000) % 1000);
    }

    private void SetText(string text) {
        // Every child must carry a Text component.
        foreach (Transform child in transform) {
            child.GetComponent<Text>().text = text;
        }
    }
}
