/*
 * Moves the goal endlessly between y -19 and 19 while keeping its x. Start takes one second to go
 * down, then Up and Down call each other through iTween's oncomplete, taking two seconds per leg.
 */
using UnityEngine;

public class MoveGoalUpAndDown : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(transform.position.x, -19), "time", 1, "oncomplete", "Up", "easetype", iTween.EaseType.easeInOutQuad));
    }

    void Up()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(transform.position.x, 19), "time", 2, "oncomplete", "Down", "easetype", iTween.EaseType.easeInOutQuad));
    }

    void Down()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(transform.position.x, -19), "time", 2, "oncomplete", "Up", "easetype", iTween.EaseType.easeInOutQuad));
    }
}
