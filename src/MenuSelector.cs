/*
 * Highlights a menu entry while the EventSystem has it selected. Each frame a selected entry eases
 * its scale up by selectedSizeIncrease, widens the selector bar, and tints the label (child index
 * 1) and the icon. An unselected entry eases back to UnselectedSize and gets back the label color
 * captured in Start. Deselection by axis navigation tells the Menu on "Menu Manager" to Switch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuSelector : MonoBehaviour, IDeselectHandler {

	Menu menuManager;

	public Color textSelectionColor;
	public bool ignoreOriginalTextColor;
	public Color textUnselectedColor;
	public Color barSelectionColor;
	public Vector2 UnselectedSize { get; set; }
	public float selectedSizeIncrease;
	public Image icon;
	public Image selectorBar;

	Slider slider;
	Color originalColor;
	RectTransform rectTransform;

	// Use this for initialization
	void Start () {
		menuManager = GameObject.Find ("Menu Manager").GetComponentNullSafe<Menu> ();
		slider = GetComponent<Slider> ();
		// Captures the label color before Update first recolors it, so the second child must carry
		// a Text.
		originalColor = transform.GetChild (1).GetComponent<Text> ().color;
		UnselectedSize = Vector2.one;
		rectTransform = GetComponent <RectTransform> ();
	}

	public bool Selected {
		get {
			return EventSystem.current.currentSelectedGameObject == gameObject;
		}
	}

	public Color MenuSelectionColor {
		get {
			return menuManager.selectionColor;
		}
	}
	
	// Update is called once per frame
	void Update () {
		RectTransform selectorBarRectTransform = selectorBar.GetComponent<RectTransform> ();
		if (Selected) {
			// These lerp factors are scaled by deltaTime, but the unselected branch uses a fixed
			// 0.2 per frame, so its shrink speed depends on frame rate.
			rectTransform.localScale = Vector3.Lerp (rectTransform.localScale, Vector3.one * (1f + selectedSizeIncrease), 5f * Time.deltaTime);
			selectorBarRectTransform.localScale = Vector3.Lerp (selectorBarRectTransform.localScale, new Vector3 (1.07f, 1.05f), 15f * Time.deltaTime);
			transform.GetChild (1).GetComponent<Text> ().color = textSelectionColor;
			selectorBar.color = barSelectionColor;
			if (icon != null) {
				icon.color = textSelectionColor;
			}
		} else {
			rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, UnselectedSize, 0.2f);
			selectorBarRectTransform.GetComponent<RectTransform> ().localScale = Vector3.one;
			transform.GetChild (1).GetComponent<Text> ().color = originalColor;
			// When this is set, textUnselectedColor replaces the captured color on the label,
			// while the icon still goes back to originalColor.
			if (ignoreOriginalTextColor) {
				transform.GetChild (1).GetComponent<Text> ().color = textUnselectedColor;
			}
			selectorBar.color = Color.clear;
			if (icon != null) {
				icon.color = originalColor;
			}
		}
	}

	public void OnDeselect(BaseEventData data) {
		AxisEventData axisData = data as AxisEventData;
		
		// Only navigation moves arrive as AxisEventData, so deselection by pointer or by script
		// does not trigger a Switch.
		if(axisData != null) {
			menuManager.Switch();
		}
	
	}
}
