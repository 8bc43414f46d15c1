using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventSystemControl : MonoBehaviour {

	private GameObject objectSelectedBefore;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Pins the selection to the last object held before the transition, so input cannot move
		// it while a scene change is pending.
		if (SceneTransition.State == SceneTransition.SceneTransitionState.BeforeTransition) {

			EventSystem.current.SetSelectedGameObject (objectSelectedBefore);

		} else {
			objectSelectedBefore = EventSystem.current.currentSelectedGameObject;
		}
	}
}
