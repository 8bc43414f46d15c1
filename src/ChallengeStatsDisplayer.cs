/*
 * Shows the best recorded time for the challenge button currently selected on the main menu. It
 * reads ChallengeStatsManager's record table, keyed by the selected object's name, and shows a
 * placeholder when there is no record. The text is rewritten only when it differs, and each newly
 * shown time gets a horizontal punch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ChallengeStatsDisplayer : MonoBehaviour {
    private Menu menuManager;
    private ChallengeStatsManager statsManager;
    private TextController textController;
    private Vector3 originalScale;
    // Start is called before the first frame update
    void Start() {
        menuManager = GameObject.Find("Menu Manager").GetComponent<Menu>();
        statsManager = GameObject.Find("Challenge Stats Manager").GetComponent<ChallengeStatsManager>();
        textController = GetComponent<TextController>();
        originalScale = transform.localScale;
    }


    private string TimeToString(float time) {
        // Formats as minutes:seconds:milliseconds. For example, 75.4567 gives 75/60 = 1, 75%60 =
        // 15 and 75456%1000 = 456, so "1:15:456".
        return string.Format("{0}:{1:00}:{2:000}", (int)time / 60, (int)time % 60, (int)(time * 1000) % 1000);
    }

    // Update is called once per frame
    void Update() {
        // Only runs on the main menu, which holds the challenge options, with something selected;
        // the selected object's name is the scene key.
        if (menuManager.State == Menu.MenuState.MainMenu && EventSystem.current.currentSelectedGameObject) {
            string sceneKey = string.Empty;
            sceneKey = EventSystem.current.currentSelectedGameObject.name;

            float time = 0;
            // A selection with no record shows the placeholder, without a punch.
            if (statsManager.recordTable.TryGetValue(sceneKey, out time)) {

                // Comparing first stops the punch from restarting every frame.
                if (textController.String != TimeToString(time)) {
                    textController.SetText(TimeToString(time));
                    StartCoroutine(PunchStatsText());
                }
            } else {
                if (textController.String != "-:--:---") {
                    textController.SetText("-:--:---");
                }
            }

        }
    }

    private IEnumerator PunchStatsText() {
        // Stopping the running tween and restoring the scale keeps quick selection changes from
        // stacking punches. The wait is in real time, so it passes even when the time scale is 0.
        iTween.Stop(this.gameObject);
        transform.localScale = originalScale;
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.PunchScale(this.gameObject, iTween.Hash("amount", new Vector3(0.25f, 0, 0), "time", 1f));
    }
}
