/*
 * Animates a menu scrollbar while it is the EventSystem's selected object. It scales the scrollbar
 * up slightly and tints its first child's Text toward selectedColor, then eases both back to
 * normal size and black once selection moves away. Leaving the scrollbar through directional
 * navigation also calls the menu manager's Switch.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScrollbarSelector : MonoBehaviour
{
    //Menu
    private Menu menuManager;

    RectTransform rectTransform;
    public Color selectedColor;

    public bool Selected
    {
        get { return EventSystem.current.currentSelectedGameObject == gameObject; }
    }

    // Use this for initialization
    void Start()
    {
        menuManager = GameObject.Find("Menu Manager").GetComponent<Menu>();

        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Selected)
        {
            rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, Vector3.one * 1.05f, 5f * Time.deltaTime);
            transform.GetChild(0).GetComponent<Text>().color = 
                Color.Lerp(transform.GetChild(0).GetComponent<Text>().color, selectedColor, 7 * Time.deltaTime);
        }
        else
        {
            rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, Vector3.one, 0.2f);
            transform.GetChild(0).GetComponent<Text>().color =
                Color.Lerp(transform.GetChild(0).GetComponent<Text>().color, Color.black, 7 * Time.deltaTime);
        }
    }

    public void OnSelect(BaseEventData data)
    {
        AxisEventData axisData = data as AxisEventData;
    }

    public void OnDeselect(BaseEventData data)
    {
        AxisEventData axisData = data as AxisEventData;
        // The as cast yields null for anything that is not an axis event, so only navigation away,
        // not a click, triggers the switch.
        if (axisData is object) { menuManager.Switch(); }
    }
}
