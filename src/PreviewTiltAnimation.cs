/*
 * Rocks this object back and forth around its local z axis between +10 and -10 degrees, taking 3 s
 * per leg with linear easing. TiltLeft and TiltRight start each other through iTween's oncomplete
 * names, so the loop runs from Start with no end.
 */
using UnityEngine;

public class PreviewTiltAnimation : MonoBehaviour
{
    private float degrees = 10f;
    private float duration = 3f;

    // Use this for initialization
    void Start ()
    {
        TiltLeft();
    }

    void TiltLeft()
    {
        iTween.RotateTo(gameObject, iTween.Hash(
                "rotation", new Vector3(0, 0, degrees),
                "time", duration,
                "oncomplete", "TiltRight",
                "oncompletetarget", gameObject,
                "easetype", iTween.EaseType.linear,
                "islocal", true
            )
        );
    }

    void TiltRight()
    {
        iTween.RotateTo(gameObject, iTween.Hash(
                "rotation", new Vector3(0, 0, -degrees),
                "time", duration,
                "oncomplete", "TiltLeft",
                "oncompletetarget", gameObject,
                "easetype", iTween.EaseType.linear,
                "islocal", true
            )
        );
    }
}
