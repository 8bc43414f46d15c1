/*
 * Plays a two-image match point banner: the images slide in from opposite sides, hold, slide out
 * and then hide themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchPointAnimation : MonoBehaviour
{
    public Image match, point;
    float rotation = 8;

    void Start()
    {
        match.enabled = false;
        point.enabled = false;
    }

    public void Play(Color leftColor, Color rightColor)
    {
        match.enabled = true;
        match.color = leftColor;

        point.enabled = true;
        point.color = rightColor;

        // Both the start positions and the exit targets go through Rotate2D with the same rotation
        // of 8, and each image enters from one side and leaves by the other.
        match.transform.position = new Vector3(200, 10).Rotate2D(rotation);
        point.transform.position = new Vector3(-200, -10).Rotate2D(rotation);

        iTween.MoveTo(match.gameObject, iTween.Hash("position", new Vector3(0, 10), "time", .5f, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(point.gameObject, iTween.Hash("position", new Vector3(0, -10), "time", .5f, "easetype", iTween.EaseType.easeOutBack));

        // The exits start after a one-second delay, half a second after the slide-in ends. Only
        // the match image's move calls SetInactive on this object when it finishes, and that hides
        // both images.
        iTween.MoveTo(match.gameObject, iTween.Hash("position", new Vector3(-300, 10).Rotate2D(rotation), "time", .3f, "easetype", iTween.EaseType.linear, "delay", 1f, "oncompletetarget", gameObject, "oncomplete", "SetInactive"));
        iTween.MoveTo(point.gameObject, iTween.Hash("position", new Vector3(300, -10).Rotate2D(rotation), "time", .3f, "easetype", iTween.EaseType.linear, "delay", 1f));
    }

    void SetInactive()
    {
        match.enabled = false;
        point.enabled = false;
    }
}
