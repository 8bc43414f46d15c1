/*
 * Shows a text popup with a scale punch: Start hides the object, Play shows it and sets the text,
 * and PunchText runs the tween, whose completion callback hides the object again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NextStepAnimation : MonoBehaviour {

    public TextController textController;

    // Use this for initialization
    void Start() {
        gameObject.SetActive(false);
    }

    public void Play(string text) {
        // Activated before StartCoroutine, because Unity cannot start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        textController.SetText(text);
        StartCoroutine(PunchText());
    }

    private void Complete() {
        gameObject.SetActive(false);
    }

    private IEnumerator PunchText() {
        iTween.Stop(gameObject);
        transform.localScale = Vector3.one;
        yield return new WaitForSecondsRealtime(.01f);
        iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 0.4f,
                                              "time", 2.25f,
                                              "ignoretimescale", true,
                                              "oncomplete", "Complete"));
    }

}
