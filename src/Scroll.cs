using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A scrolling list whose children are its rows, laid out downward from the list's top. The list
/// moves up so that the selected row stays within the visible height, easing there each frame;
/// with no row selected it returns to the top.
/// </summary>
public class Scroll : MonoBehaviour
{
    public float visibleHeight = 600f;
    public float speed = 12f;

    private Vector3 top;

    void Awake()
    {
        top = transform.localPosition;
    }

    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, Target(), speed * Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Puts the list where it should be at once, with no easing.
    /// </summary>
    public void Snap()
    {
        transform.localPosition = Target();
    }

    private Vector3 Target()
    {
        GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        if (selected == null || selected.transform.parent != transform)
        {
            return top;
        }
        // How far the list is already moved up, and how far below the list's top the row stands.
        float offset = transform.localPosition.y - top.y;
        float depth = -selected.transform.localPosition.y;
        if (depth - offset > visibleHeight)
        {
            offset = depth - visibleHeight;
        }
        else if (depth < offset)
        {
            offset = depth;
        }
        return new Vector3(top.x, top.y + offset, top.z);
    }
}
