/*
 * Keeps the instruction panel on the opposite side of the screen from the tutorial's player, and
 * refreshes the step name and an n/total counter each frame. Start finds Tutorial and
 * TutorialSteps on the Game Manager object and saves the panel's starting position. The moving
 * flag blocks new tweens until iTween calls SetMovingToFalse when a move finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialInstructions : MonoBehaviour {

    private Tutorial tutorial;
    private TutorialSteps tutorialSteps;

    /// <summary>
    /// Null until a Tutorial is found and a player has joined; otherwise the first player's
    /// transform.
    /// </summary>
    private Transform PlayerTransform {
        get {
            Transform playerTransform = null;
            if (tutorial != null && tutorial.Players().Count > 0) {
                playerTransform = tutorial.Players()[0].transform;
            }
            return playerTransform;
        }
    }

    private Vector3 originalPosition;
    private bool moving;

    public GameObject progressCircle;
    public GameObject tutorialProgress;
    public GameObject nameOfStep;

    // Use this for initialization
    void Start () {
        tutorial = GameObject.Find("Game Manager").GetComponent<Tutorial>();
        tutorialSteps = GameObject.Find("Game Manager").GetComponent<TutorialSteps>();
        originalPosition = transform.position;
    }
	
	// Update is called once per frame
	void Update () {
        nameOfStep.GetComponent<Text>().text = tutorialSteps.NameOfCurrentStep();
        if (!moving && PlayerTransform != null) {
            float xPosition = gameObject.transform.position.x;
            // A player left of a panel that sits on the left half moves the panel to its original
            // position. For example, with an original x of 6, a panel at -6 and a player at -8
            // sends the panel to x 6.
            if (PlayerTransform.position.x < xPosition && xPosition < 0) {
                if (transform.position.x < 0) {
                    iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(originalPosition.x, originalPosition.y),
                                                            "time", 1f,
                                                            "oncomplete", "SetMovingToFalse"));
                    moving = true;
                }
            } else if (PlayerTransform.position.x > xPosition && xPosition > 0) {
                if (transform.position.x >= 0) {
                    // A player right of a panel on the right half sends it to the mirrored x,
                    // keeping the original y; z becomes 0.
                    iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-originalPosition.x, originalPosition.y),
                                                            "time", 1f,
                                                            "oncomplete", "SetMovingToFalse"));
                    moving = true;
                }
            }
        }

        // CurrentStep counts from zero, so step index 2 of 7 displays as "3/7".
        tutorialProgress.GetComponent<Text>().text = string.Format("{0}/{1}", tutorialSteps.CurrentStep+1, tutorialSteps.TotalSteps);

    }

    /// <summary>
    /// Called by name as the tween's oncomplete callback, which frees Update to start the next
    /// move.
    /// </summary>
    private void SetMovingToFalse() {
        moving = false;
    }

}
