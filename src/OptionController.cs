/*
 * Turns a Slider into a left/right picker over the items list. The slider value is the selected
 * index, and maxValue is kept at items.Count - 1. Each frame Update writes the chosen string to
 * optionText and shows the arrows only while this object is selected. Any value change restarts a
 * small punch-scale on the text. AddItemToBeginning and RemoveItem shift the value so it follows
 * the list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class OptionController : MonoBehaviour {

	Slider slider;
	OptionSelector selector;
	Vector3 originalScale;
	public TextController optionText;
	public List<string> items;
	public GameObject leftArrow;
	public GameObject rightArrow;
	
	// Use this for initialization
	void Start () {
		selector = GetComponent<OptionSelector> ();
		slider = GetComponent<Slider> ();
		slider.onValueChanged.AddListener((a) => {
			OnValueChanged();
		});
		// Example: three items give maxValue 2, so the slider covers indices 0 to 2.
		slider.maxValue = items.Count - 1;
		originalScale = optionText.gameObject.transform.localScale;
	}

	void OnValueChanged () {
		StartCoroutine (ValueChange ());
	}

	/// <summary>
	/// Stops any running tween and restores the scale first, so repeated changes don't stack
	/// punches. It then waits 0.01 s of real time, which timeScale does not affect, before
	/// punching.
	/// </summary>
	IEnumerator ValueChange () {
		iTween.Stop (optionText.gameObject);
		optionText.gameObject.transform.localScale = originalScale;
		yield return new WaitForSecondsRealtime(0.01f);
		iTween.PunchScale (optionText.gameObject, iTween.Hash (
			"amount", Vector3.one * 0.1f, 
			"time", 1.0f));
	}
	
	// Update is called once per frame
	void Update () {
		if (slider != null) {
			// This is re-synced every frame, so a list replaced through InitializeList picks up
			// its new range here.
			slider.maxValue = items.Count - 1;
		}
		if(slider.value < items.Count && slider.value >= 0){
			string currentText = items[(int) slider.value];
			if(currentText != optionText.String) {
				optionText.SetText(items[(int) slider.value]);
			}
			if (EventSystem.current.currentSelectedGameObject == this.gameObject) {
				// The left arrow hides at index 0 and the right arrow hides at the last index.
				leftArrow.SetActive (!(slider.value == 0));
				rightArrow.SetActive (!(slider.value == slider.maxValue));
				SetArrowColor (leftArrow);
				SetArrowColor (rightArrow);
				optionText.SetColor (selector.selectionColor, 0);
			} else {
				leftArrow.SetActive (false);
				rightArrow.SetActive (false);
				optionText.SetColor(Color.white, 0);
			}
		}
	}

	void SetArrowColor(GameObject arrow) {
		arrow.transform.GetChild (0).GetComponent<Text> ().color = selector.selectionColor;
	}

	public string GetItem() {
		return items [(int)slider.value];
	}

	public void SetItem(string item) {
		slider = GetComponent<Slider> ();
		if (slider != null) {
			int index = items.FindIndex((entry) => { 
				return entry.Equals(item, System.StringComparison.InvariantCultureIgnoreCase); 
			});
			// FindIndex ignores case and returns -1 when no item matches; that value goes straight
			// to the slider.
			slider.value = index;
		}
	}

	public void AddItemToBeginning(string item){
		if (!items.Contains(item)){
			List<string> newList = new List<string>();
			newList.Add(item);
			for(int i=0;i<items.Count; i++){
				newList.Add(items[i]);
			}
			items = newList;
			slider.maxValue = items.Count - 1;
			// Adds one so the value still points at the item selected before the insert; for
			// example, index 1 becomes 2.
			slider.value += 1;
		}
	}
	
	public void AddItem(string item){
		if (!items.Contains(item)){
			items.Add(item);
			slider.maxValue = items.Count - 1;
		}
	}

	public void InitializeList(List<string> newItems) {
		items.Clear ();
		foreach (string s in newItems) {
			items.Add (s);
		}
	}
	
	/// <summary>
	/// Steps the value down one when the removed item is at or before the selected one, so an
	/// item after it leaves the selection as it was.
	/// </summary>
	public void RemoveItem(string item){
		if (items.Contains(item)){
			int index = items.IndexOf(item);
			items.Remove(item);
			if (index <= slider.value)
				slider.value -= 1;
		}
	}
	
	public int Count(){
		return items.Count;
	}
}
