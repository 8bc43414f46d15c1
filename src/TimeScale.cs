/*
 * Controls Time.timeScale for slow motion and pausing, keeping Time.fixedDeltaTime at 0.02 times
 * the scale so physics steps follow. SlowDown drops the scale to a fraction of the normal scale;
 * once its duration in unscaled seconds has passed, Update raises the scale by 5% per frame until
 * it is clamped back to normal. Pause records the current scale so Resume can restore it.
 */
using UnityEngine;

public class TimeScale : MonoBehaviour {
    private float normalScale = 1.0f;
    private float minimumSlowmo = 0.01f;
    private float slowmoRecovery = 1.05f;
    private float slowDownTimer;
    private float previousTimeScale;
    private bool pausing;

    void Start() {
        previousTimeScale = 1;
        Time.timeScale = 1.0f;
    }

    void Update() {
        float normalFixedDeltaTime = normalScale * 0.02f;

        // Recovery is multiplicative per frame: from 0.01 it takes about 95 frames to reach 1.0,
        // since 1.05^95 is about 103; a scale of 0 is never raised here.
        if (slowDownTimer < 0 && Time.timeScale < normalScale && Time.timeScale > 0) {
            Time.timeScale = Time.timeScale * slowmoRecovery;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
        }

        // Clamps recovery overshoot and also brings down any scale set above normal.
        if (Time.timeScale >= normalScale) {
            Time.timeScale = normalScale;
            Time.fixedDeltaTime = normalFixedDeltaTime;
        }

        DecrementTimers();
    }

    public void SetNormalScale(float scale) {
        normalScale = scale;
    }

    public void SlowDown() {
        SlowDown(minimumSlowmo);
    }

    public void SlowDown(float timeScale) {
        SlowDown(timeScale, 0);
    }

    public void SlowDown(float timeScale, float duration) {
        // The requested scale is relative: SlowDown(0.5) with a normal scale of 1.5 gives 0.75.
        Time.timeScale = timeScale * normalScale;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        // Counted down in unscaled time, so the hold lasts real seconds however slow the game
        // runs; with 0, recovery starts one Update later, after DecrementTimers pushes it below
        // zero.
        slowDownTimer = duration;
    }

    public void Resume() {
        Time.timeScale = previousTimeScale;
    }

    public void Pause() {
        // Skips recording when already paused, so a repeated Pause doesn't overwrite the saved
        // scale with 0.
        if (Time.timeScale != 0)
            previousTimeScale = Time.timeScale;
    }

    public void Paused(bool goToSceneFromPause) {
        // Passing true restores the normal scale rather than the scale saved by Pause.
        if (!goToSceneFromPause)
            Time.timeScale = 0f;
        else
            Time.timeScale = normalScale;
    }

    public void FullSpeed() {
        Time.timeScale = normalScale;
    }

    void DecrementTimers() {
        slowDownTimer -= Time.unscaledDeltaTime;
    }
}
