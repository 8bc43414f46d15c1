/*
 * Updates the two team score labels, found by object name in Start, 0.8 seconds of scaled time
 * after Score is called. Reset sets both labels back to 0 immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scoreboard : MonoBehaviour {
    private TextController team1Text;
    private RectTransform team1Transform;
    private TextController team2Text;
    private RectTransform team2Transform;
    private Color originalColor;
    private Vector2 originalScale;
    private string newText;
    private Game game;
    private readonly float enlargeLerp = 0.4f;
    private readonly float shrinkLerp = 0.05f;
    private readonly Vector2 lerpToScale = new Vector2(0.5f, 2f);

    void Start () {
        team1Text = GameObject.Find("Player 1 Score").GetComponent<TextController>();
        team1Transform = GameObject.Find("Player 1 Score").GetComponent<RectTransform>();
        team2Text = GameObject.Find("Player 2 Score").GetComponent<TextController>();
        team2Transform = GameObject.Find("Player 2 Score").GetComponent<RectTransform>();
        game = gameObject.GetComponent<Game>();
	}

    public void Score(int newScore, Game.Side team) {
        StartCoroutine(WaitAndScore(newScore, team));
    }

    IEnumerator WaitAndScore(int newScore, Game.Side team) {
        // WaitForSeconds uses scaled time, so the update is held while Time.timeScale is 0 and
        // stretched under slow motion; a Reset during the wait is overwritten when the delayed
        // score lands.
        yield return new WaitForSeconds(0.8f);
        newText = System.Convert.ToString(newScore);
        // Any side other than Left updates the second label.
        if (team == Game.Side.Left) {
            team1Text.SetText(newText);
        }
        else {
            team2Text.SetText(newText);
        }
    }

    public void Reset() {
        team1Text.SetText("0");
        team2Text.SetText("0");
    }
}
