/*
 * Keeps per-player match statistics. Gameplay code calls the event methods to bump counters or add
 * durations, the read-only properties expose the totals, and Reset zeroes them. Save, Goal and
 * Sandwich also show commentary through the PlayerController on the same object. Save only counts
 * while the IGameplay on "Game Manager" reports a game in progress. The Show methods turn the
 * player's kick and tether abilities into which icons to display.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour {

	private PlayerController player;
	private IGameplay gameplay;

	/// <summary>
	/// Sandwich sets this and the next Goal consumes it, so that goal shows no "GOAL!" text after
	/// the longer "SANDWICH!" one.
	/// </summary>
	private bool sandwiched;

	private int saves;
	private int goals;
	private int kicks;
	private int superKicks;
	private int counters;
	private float tetherTime;
	private int superTethers;
	private int shieldBreaks;
	private int sandwiches;
	private int ballClashes;
	private float airTime;
	private float wallTime;

	public int Saves { get { return saves; } }
	public int Goals { get { return goals; } }
	public int Kicks { get { return kicks; } }
	public int SuperKicks { get { return superKicks; } }
	public int Counters { get { return counters; } }
	public float TetherTime { get { return tetherTime; } }
	public int SuperTethers { get { return superTethers; } }
	public int ShieldBreaks { get { return shieldBreaks; } }
	public int Sandwiches { get { return sandwiches; } }
	public int BallClashes { get { return ballClashes; } }
	public float AirTime { get { return airTime; } }
	public float WallTime { get { return wallTime; } }

	// Use this for initialization
	void Start () {
		player = GetComponent<PlayerController> ();
		gameplay = GameObject.Find ("Game Manager").GetComponent<IGameplay> ();
	}

	public void Save() {
		if (gameplay.StateIsInProgress ()) {
			saves++;
			player.DrawCommentaryMedium ("SAVE!");
		}
	}

	public void Goal() {
		if (!sandwiched) {
			player.DrawCommentaryMedium ("GOAL!");
		} else {
			sandwiched = false;
		}
		// The goal counts whether or not commentary was shown.
		goals++;
	}

	public bool ShowNormalKick() {
		// Super implies Normal: a Super ability shows both kick icons, and Normal shows only the
		// normal one.
		return player.KickAbility == PlayerController.Ability.Normal || player.KickAbility == PlayerController.Ability.Super;
	}

	public bool ShowSuperKick() {
		return player.KickAbility == PlayerController.Ability.Super;
	}

	public bool ShowNormalTether() {
		return player.TetherAbility == PlayerController.Ability.Normal || player.TetherAbility == PlayerController.Ability.Super;
	}

	public bool ShowSuperTether() {
		return player.TetherAbility == PlayerController.Ability.Super;
	}

	public void Kick() {
		kicks++;
	}

	public void SuperKick() {
		superKicks++;
	}

	public void Counter() {
		counters++;
	}

	public void AddTetherTime (float timeTethered) {
		tetherTime += timeTethered;
	}

	public void SuperTether() {
		superTethers++;
	}

	public void ShieldBreak() {
		shieldBreaks++;
	}

	public void Sandwich() {
		sandwiches++;
		sandwiched = true;
		player.DrawCommentaryLong ("SANDWICH!");
	}

	public void BallClash() {
		ballClashes++;
	}

	public void AddAirTime(float timeInAir) {
		airTime += timeInAir;
	}

	public void AddWallTime(float timeOnWall) {
		wallTime += timeOnWall;
	}

	/// <summary>
	/// Leaves the sandwiched flag as it is.
	/// </summary>
	public void Reset() {
		goals = 0;
		saves = 0;
		kicks = 0;
		superKicks = 0;
		counters = 0;
		tetherTime = 0f;
		superTethers = 0;
		shieldBreaks = 0;
		sandwiches = 0;
		ballClashes = 0;
		airTime = 0f;
		wallTime = 0f;
	}
}
