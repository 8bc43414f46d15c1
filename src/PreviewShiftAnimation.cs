/*
 * Moves the goals object up and down in a linear iTween loop until Stop is called. Start records
 * the rest position. ShiftDown and ShiftUp each name the other as their oncomplete, so the legs
 * chain themselves.
 */
using UnityEngine;

public class PreviewShiftAnimation : MonoBehaviour
{
    public GameObject goals;
    private Vector3 originalPosition;
    private float distance = 195;
    private float duration = 2f;

    // Use this for initialization
    void Start ()
    {
        originalPosition = goals.transform.localPosition;
        ShiftDown();
    }

    /// <summary>
    /// The first leg covers 195 units in 2 s; later legs run from -195 to +195, twice as far in the
    /// same time.
    /// </summary>
    void ShiftDown()
    {
        iTween.MoveTo(goals, iTween.Hash(
                "position", new Vector3(originalPosition.x, originalPosition.y - distance),
                "time", duration,
                "oncomplete", "ShiftUp",
                "oncompletetarget", gameObject,
                "easetype", iTween.EaseType.linear,
                "islocal", true
            )
        );
    }

    void ShiftUp()
    {
        iTween.MoveTo(goals, iTween.Hash(
                "position", new Vector3(originalPosition.x, originalPosition.y + distance),
                "time", duration,
                "oncomplete", "ShiftDown",
                "oncompletetarget", gameObject,
                "easetype", iTween.EaseType.linear,
                "islocal", true
            )
        );
    }

    public void Stop()
    {
        // Removing the tween also drops its pending oncomplete, which ends the chain.
        iTween.Stop(goals);
    }
}
