/*
 * Rocks the stage and world canvas between plus and minus 15 degrees about z, each swing lasting
 * five seconds and its completion callback starting the opposite swing, so the rocking sustains
 * itself. Update levels both to zero once the countdown begins and, when play starts, resumes
 * rocking toward a random side; returning to setup rearms this.
 */
using UnityEngine;

public class TiltStage : MonoBehaviour {
    public GameObject stage;
    public GameObject worldCanvas;

    private Game game;
    private bool tiltingToMiddle = false;
    private float degrees = 15f;
    private float duration = 5f;

    void Start() {
        game = GetComponent<Game>();
        TiltLeft();
    }

    void Update() {
        // The flag marks that levelling has started for this countdown, so it runs once and
        // rocking resumes just once when play begins.
        if (game.StateIsSetup())
            tiltingToMiddle = false;
        else if (game.StateIsCountdown() && !tiltingToMiddle) {
            TiltMiddle();
            tiltingToMiddle = true;
        }
        else if (game.StateIsInProgress() && tiltingToMiddle) {
            // Range(0f, 1f) with a strict greater-than gives close to even odds for each
            // direction.
            bool leanRight = Random.Range(0f, 1f) > 0.5f;
            if (leanRight)
                TiltRight();
            else
                TiltLeft();

            tiltingToMiddle = false;
        }
    }

    void TiltLeft() {
        var info = iTween.Hash("rotation", new Vector3(0, 0, degrees), "time", duration,
                        "oncomplete", "TiltRight", "oncompletetarget", this.gameObject,
                        "easetype", iTween.EaseType.easeInOutCubic);
        iTween.RotateTo(stage, info);
        iTween.RotateTo(worldCanvas, info);
    }

    void TiltRight() {
        var info = iTween.Hash("rotation", new Vector3(0, 0, -degrees), "time", duration,
                        "oncomplete", "TiltLeft", "oncompletetarget", this.gameObject,
                        "easetype", iTween.EaseType.easeInOutCubic);
        iTween.RotateTo(stage, info);
        iTween.RotateTo(worldCanvas, info);
    }

    void TiltMiddle() {
        // Stopping all tweens on both objects cancels the pending swing and its completion
        // callback, so rocking doesn't restart on its own.
        iTween.Stop(stage);
        iTween.Stop(worldCanvas);
        var info = iTween.Hash("rotation", new Vector3(0, 0, 0), "time", 1f, "easetype", iTween.EaseType.easeInOutCubic);
        iTween.RotateTo(stage, info);
        iTween.RotateTo(worldCanvas, info);
    }
}
