/*
 * Shows a help line for the currently selected menu control. Each frame, if something is selected,
 * its object name is lowercased and looked up in a fixed table of rule descriptions. Names not in
 * the table clear the text. When nothing is selected, the previous text stays. Start clears the
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToolTip : MonoBehaviour {

	public TextController summaryText;

	// Use this for initialization
	void Start () {
		summaryText.SetText (string.Empty);
	}
	
	// Update is called once per frame
	void Update () {
		if (EventSystem.current.currentSelectedGameObject != null) {
			summaryText.SetText (GetSummary(EventSystem.current.currentSelectedGameObject.name));
		}
	}

	string GetSummary(string rule) {
		// Lowercasing makes the match ignore case in object names, so every case label must be
		// written in lowercase; for example, an object named "Gravity Option" matches "gravity
		// option".
		switch (rule.ToLower()) {
		case "preset option": return "Play with a premade set of rules.";
		case "win score option": return "Set the number of goals needed to win.";
		case "game time option": return "Change the length of a match.";
		case "win by 2 option": return "Players must reach the target number of goals and have two more points than their opponents to win.";
		case "confined option": return "Players can't leave their side of the pitch while the game is in progress.";
		case "anon mode option": return "Remove player colors to make teams anonymous while the game is in progress.";
		case "shield option": return "Choose how long the shields take to recharge or turn them off completely.";
		case "gravity option": return "Make gravity heavier or lighter.";
		case "time speed option": return "Speed up or slow down time.";
		case "camera angle option": return "Change the angle of the camera.";
		case "ball size option": return "Grow or shrink the ball.";
		case "ball speed option": return "Speed up or slow down the ball.";
		case "ball type option": return "Choose a different behavior for the ball.";
		case "ball count option": return "Set the number of balls on the pitch.";
		case "player size option": return "Grow or shrink the players.";
		case "player speed option": return "Speed up or slow down the players.";
		case "kick option": return "Disable the super kick or kicking altogether.";
		case "tether option": return "Disable the super tether or tethering altogether.";
		// Any other selected control, such as a plain button, gets an empty tooltip.
		default: return string.Empty;
		}
	}
}
