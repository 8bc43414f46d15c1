/*
 * Menu button that acts when it is submitted while it holds the selection and no scene transition
 * is pending. It records the previous option on the persistent Menu. Then it either loads the
 * scene named by nextAction with a fade after delayTime, or passes nextAction to the Menu as an
 * action. It also plays the confirm sound. Start finds an IGameplay on the "Game Manager" object
 * if there is one, so that scene loads also call its ChangeScene. Selecting the button during
 * stage select shows its Stage's sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonController : MonoBehaviour, ISelectHandler, ISubmitHandler {

	IGameplay gameplayManager;

	public float delayTime = 0.75f;
	public string nextAction;
	public bool isScene = false;
	public AudioClip confirmSound;
	public Text targetGraphic;
	public bool ignoreNextSwitch;

	void Start() {
		if (GameObject.Find ("Game Manager") != null) {
			gameplayManager = GameObject.Find ("Game Manager").GetComponent<IGameplay> ();
		}
	}

	public void SetIdle() {
		GetComponent<RectTransform> ().localScale = Vector3.one * 1f;
	}

	public void OnSubmit(BaseEventData data) {
		// The submit is ignored when nextAction is empty or another object holds the selection.
		if (!string.IsNullOrEmpty (nextAction) && EventSystem.current.currentSelectedGameObject == this.gameObject && SceneTransition.State != SceneTransition.SceneTransitionState.BeforeTransition) {
			Persistent<Menu>.instance.SetPreviousOption ();
			if(isScene) {
				Persistent<Menu>.instance.GoToScene (nextAction, delayTime, SceneTransition.SceneTransitionType.Fade);
			} else {
				Persistent<Menu>.instance.DoAction (nextAction);
			}
			if(confirmSound != null) {
				Persistent<Menu>.instance.Confirm (confirmSound);
			} else {
				Persistent<Menu>.instance.Confirm ();
			}
		
			if (gameplayManager != null && isScene) {
				gameplayManager.ChangeScene ();
			}
		}
	}

	public void OnSelect() {
		OnSelect (null);
	}

	public void OnSelect(BaseEventData data) {
			if (Persistent<Menu> .instance != null && Persistent<Menu>.instance .State == Menu.MenuState.StageSelect && SceneTransition.State != SceneTransition .SceneTransitionState.BeforeTransition) {
				Stage stage = GetComponent<Stage>();
				if (stage != null) {
 					Persistent<Menu> .instance.LoadStageSprite (GetComponent<Stage>().stageSprite);
				}
			}
	}
}
