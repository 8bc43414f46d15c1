/*
 * Highlights an option row while it is the EventSystem's selection. The label grows toward 1 +
 * selectedSizeIncrease, and its first child's Text and the icon take selectionColor. Otherwise
 * they ease back to UnselectedSize and to the color captured in Start. The lerp factors are fixed
 * per frame and not scaled by deltaTime. Deselection through axis navigation calls Switch on the
 * Menu on "Menu Manager".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionSelector : MonoBehaviour, IDeselectHandler {

	Menu menuManager;
	Slider slider;
	Color originalColor;
	public GameObject label;
	/// <summary>
	/// OptionController also reads this to color its text and arrows.
	/// </summary>
	public Color selectionColor;
	public Vector2 UnselectedSize { get; set; }
	public float selectedSizeIncrease;
	public Image icon;

	// Use this for initialization
	void Start () {
		menuManager = GameObject.Find ("Menu Manager").GetComponentNullSafe<Menu> ();
		slider = GetComponent<Slider> ();
		originalColor = label.transform.GetChild (0).GetComponent<Text> ().color;
		UnselectedSize = Vector2.one;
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
		if (Selected) {
			label.GetComponent<RectTransform> ().localScale = Vector3.Lerp (label.GetComponent<RectTransform> ().localScale, Vector3.one * (1f + selectedSizeIncrease), 0.1f);
			Color color = selectionColor;
			label.transform.GetChild (0).GetComponent<Text> ().color = color;
			if (icon != null) {
				icon.color = color;
			}
		} else {
			label.GetComponent<RectTransform> ().localScale = Vector3.Lerp(label.GetComponent<RectTransform> ().localScale, UnselectedSize, 0.2f);
			label.transform.GetChild (0).GetComponent<Text> ().color = originalColor;
			if (icon != null) {
				icon.color = originalColor;
			}
		}
	}

	public void OnDeselect(BaseEventData data) {
		AxisEventData axisData = data as AxisEventData;

		if(axisData != null) {
			menuManager.Switch();
		}
	}
}
