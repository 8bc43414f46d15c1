/*
 * Runs one match of a team ball game as a per-frame state machine. Awake copies the current rules
 * into fields and spawns up to three balls, and Start wires audio, goal shields and time scale.
 * Update reads pause and join input, dispatches on gameState and then decrements the shared
 * timers. Setup lets players join until both teams are filled and everyone is ready, then
 * StartGame goes through FirstCountdown into InProgress, where goals arrive through ScoreGoal and
 * the win, overtime and last-chance rules are checked each frame. A win waits on waitTimer before
 * switching to Paused with the win screen, from which Restart returns to Setup and Rematch replays
 * with the same players.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game : MonoBehaviour, IGameplay, IHasGoal {
	public MatchPointAnimation matchPointAnimation;
	public GameAnimation gameAnimation;

	/// <summary>
	/// Paused keeps the state to return to in unpauseState. Player1Wins belongs to the left team
	/// and Player2Wins to the right, as their handlers read the left and right colors and teams.
	/// </summary>
	public enum GameState { InProgress, Paused, Player1Wins, Player2Wins, Countdown, FirstCountdown, Setup }
	public enum Gravity { Light, Normal, Heavy }
	public enum Side { Left, Right }

	/// <summary>
	/// -1 means no last-chance score has been recorded. Once time runs out with a leader it holds
	/// the leader's score, and a later goal that lifts the top score past it ends the match.
	/// </summary>
	private int lastChanceScore = -1;
	/// <summary>
	/// Cleared after the first frame of last chance, so the ball floor flags are reset and the flag
	/// animation opens only once per match. Restart and Rematch set it back to true.
	/// </summary>
	private bool firstTimeForLastChance = true;

	private int leftScore, rightScore;

	/// <summary>
	/// All three fall by Time.deltaTime every frame in DecrementTimers, in every state. waitTimer
	/// delays the win screen, delayTimer delays the reset after a goal, and countdownTimer drives
	/// the countdown text and sounds.
	/// </summary>
	private float waitTimer, delayTimer, countdownTimer;
	private readonly float startDelay = 0.5f;
	/// <summary>
	/// Countdown shows 3, 2, 1 and GO! as the timer falls from this value. Reset and Rematch may
	/// add rematchMatchPointDuration, so the timer starts at 6 and the first two seconds play the
	/// match point or rematch animation.
	/// </summary>
	private readonly float countdownStartTime = 4f;
	private readonly float resetTime = 3f;
	private readonly float ballSpawnHeight = 20f;
	private readonly float rematchMatchPointDuration = 2f;
	/// <summary>
	/// Each flag lets one countdown cue fire once as the timer passes its range.
	/// ResetCountdownFlags clears all five before each countdown.
	/// </summary>
	private bool played3, played2, played1, playedGo, playedRematchMatchPoint;
    /// <summary>
    /// Scores are clamped to this value, and reaching it ends the match unless winScore is -1
    /// without winBy2.
    /// </summary>
    private readonly int maxScore = 99;
	private bool isResetting, showPlayerWinsScreen;
    
	/// <summary>
	/// A winScore of 0 skips the score-target check and never counts as match point. A
	/// gameTimeLimit of -1 means no time limit. Both are overwritten from the rules in Awake.
	/// </summary>
	private float winScore = 5, gameTimeLimit = -1;
	private Gravity gravity = Gravity.Normal;
	/// <summary>
	/// Passed to both goals as the shield duration; a value of -1 turns the shields off through
	/// ShieldEnabled.
	/// </summary>
	private float shields = 6;

	// Public elements
	public Transform ceiling, wallLeft, wallRight, floor;
	public GameObject flagPrefab;
	public List<SpriteRenderer> suddenDeathWalls;
	public GameObject playerPrefab;
	public AudioClip goal, ballExplosion, countdown321, countdown0, countdownGo, enterTeam, leaveTeam, join, shieldRegenerate;
	public GameObject normalBall, block, rugby, superStar, spike, wobble, magnet;

	// Computed variables
	private bool samePlayerPressingPause, starting, pressingPause, releasingReset, confined;
	/// <summary>
	/// Holds one entry per Rewired player. SharedLogic.GetJoinInput fills it each frame, and Setup
	/// reads it to find who joins.
	/// </summary>
	private bool[] pressingJoin;
    private string presetName, stageName;
	private PauseMenu pauseMenu;
	private Scoreboard scoreboard;
	private GameTimer gameTimer;
	private TimeScale timeScale;
	private Team team;
	private GameState gameState, unpauseState;
	private Camera camera;
	/// <summary>
	/// Captured in Awake so Restart can tween the join and side-choice UI back after StartGame
	/// moved it off screen.
	/// </summary>
	private Vector2 chooseSideOriginalPosition, joinOriginalPosition;
	private GameCamera cameraManager;
	private List<PlayerController> players;
	private List<BallController> balls;
	private AudioSource audioSource;
	private GameObject instructionsObject, countdownObject, chooseSideObject, joinObject;
	private Image transitionFade;
	private Text winScoreText;
	/// <summary>
	/// Holds the last ball that went into a goal. InProgress holds it while resetting, and Paused
	/// hides it after a win.
	/// </summary>
	private BallController scoredBall;
	private Vector3 countdownOriginalPosition;
    private OptionsManager settings;
	/// <summary>
	/// ignoreNextJoin is set through SuppressJump and passed by reference to
	/// SharedLogic.GetPlayerIdsToAdd. goToSceneFromPause is cleared on pausing and set through
	/// ChangeScene.
	/// </summary>
	private bool ignoreNextJoin, inLastChance, goToSceneFromPause;
	private Goal goalLeft, goalRight;
	private FlagAnimation flag;
    private readonly float spawnHeight = 4;

    // Ability Options
    private PlayerController.Ability kick = PlayerController.Ability.Normal;
    private PlayerController.Ability tether = PlayerController.Ability.Normal;

    /// <summary>
    /// overtime starts when time runs out on a tie, and lastChance when it runs out with a leader.
    /// Starting overtime clears lastChance, so the two never hold together.
    /// </summary>
    private bool overtime, lastChance, winBy2;
    private BallController.BallType ballType = BallController.BallType.Normal;
    private float ballSize = 1;
    private PlayerController.Size playerSize = PlayerController.Size.Normal;
	private float gameTime = -1;
    private PlayerController.Speed ballSpeed = PlayerController.Speed.Normal;
    private PlayerController.Speed playerSpeed = PlayerController.Speed.Normal;
    private float timeSpeed = 1.35f;
	private int ballCount = 1;
    private float cameraAngle = 0;
    bool anonMode;


    public GameState State {
		get { return gameState; }
	}

	public GameState UnpauseState {
		get { return unpauseState; }
	}

	/// <summary>
	/// Counts joined players, so zero or one player also reads as two-player.
	/// </summary>
	public bool IsTwoPlayer {
		get { return players.Count <= 2; }
	}

	public bool IsFourPlayer {
		get { return players.Count > 2; }
	}

	public bool Confined {
		get { return confined; }
	}

	public float GameTime {
		get { return gameTime; }
	}

	/// <summary>
	/// -1 is the no-limit value from the rules. In that case gameTime also stays -1 and is never
	/// decremented.
	/// </summary>
	public bool NoTimeLimit {
		get { return gameTimeLimit == -1; }
	}

	public bool ShieldEnabled {
		get { return !(shields == -1); }
	}

	public Team Team {
		get { return team; }
	}

	public float TimeSpeed {
		get { return timeSpeed; }
	}

	public bool LastChance {
		get { return lastChance; }
	}

	public bool GoToSceneFromPause() {
		return goToSceneFromPause;
	}

	public List<PlayerController> Players() {
		return players;
	}

	public List<BallController> Balls() {
		return balls;
	}

	/// <summary>
	/// Finds scene objects by name, so each named object must exist or the following GetComponent
	/// call throws. Rule values are copied into fields here, before Start reads them. A ballCount
	/// of 1 spawns a ball at x 0, 2 spawns balls at -10 and 10, and 3 spawns them at -15, 0 and 15;
	/// any other count spawns none.
	/// </summary>
	void Awake() {
		goalLeft = GameObject.Find("Goal Left").GetComponent<Goal>();
		goalRight = GameObject.Find("Goal Right").GetComponent < Goal>();

		camera = GameObject.Find("Game Camera").GetComponent<Camera>();
		cameraManager = GameObject.Find("Game Camera").GetComponent<GameCamera>();
		
		countdownObject = GameObject.Find("Countdown");
		instructionsObject = GameObject.Find("Instructions");
		chooseSideObject = GameObject.Find("Choose Side");
		chooseSideOriginalPosition = chooseSideObject.transform.position;
		joinObject = GameObject.Find("Join Leave");
		joinOriginalPosition = joinObject.transform.position;
		transitionFade = GameObject.Find("Transition Fade").GetComponent<Image>();

		pauseMenu = GameObject.Find("Pause Canvas").GetComponent<PauseMenu>();
		scoreboard = GetComponent<Scoreboard>();
		team = GetComponent<Team>();
		gameTimer = GameObject.Find("Game Timer").GetComponent<GameTimer>();
		timeScale = GetComponent<TimeScale>();

		settings = GameObject.Find("Settings Manager").GetComponent<OptionsManager>();

		RulesManager rulesManager = RulesManager.instance;
		this.winScore = rulesManager.CurrentRules.winScore;
		this.gameTimeLimit = rulesManager.CurrentRules.gameTime;
		this.gameTime = rulesManager.CurrentRules.gameTime;
		this.gravity = (Game.Gravity)rulesManager.CurrentRules.gravity;
		this.shields = rulesManager.CurrentRules.shields;
		this.confined = rulesManager.CurrentRules.confined;
		this.playerSize = (PlayerController.Size)rulesManager.CurrentRules.playerSize;
		this.ballSize = rulesManager.CurrentRules.ballSize;
		this.kick = (PlayerController.Ability)rulesManager.CurrentRules.kick;
		this.tether = (PlayerController.Ability)rulesManager.CurrentRules.tether;
		this.winBy2 = rulesManager.CurrentRules.winBy2;
		this.ballSpeed = (PlayerController.Speed)rulesManager.CurrentRules.ballSpeed;
		this.playerSpeed = (PlayerController.Speed)rulesManager.CurrentRules.playerSpeed;
		this.ballType = (BallController.BallType)rulesManager.CurrentRules.ballType;
		this.timeSpeed = rulesManager.CurrentRules.timeSpeed;
		this.ballCount = rulesManager.CurrentRules.ballCount;
        this.cameraAngle = rulesManager.CurrentRules.cameraAngle;
        this.anonMode = rulesManager.CurrentRules.anonMode;

		balls = new List<BallController>();

		if (ballCount == 1) {
			balls.Add(SpawnBall(0));
		} else if (ballCount == 2) {
			balls.Add(SpawnBall(-10));
			balls.Add(SpawnBall(10));
		} else if (ballCount == 3) {
			balls.Add(SpawnBall(-15));
			balls.Add(SpawnBall(0));
			balls.Add(SpawnBall(15));
		}

		this.presetName = rulesManager.CurrentRules.presetName + " MODE";
		this.stageName = SceneManager.GetActiveScene().name + " STAGE";


		camera.backgroundColor = Color.black;
		// Starts the camera high above the field; Start hands the rule's camera angle to
		// GameCamera to lerp to.
		camera.transform.position = new Vector3(0, 250);

		flag = Object.Instantiate(flagPrefab).GetComponent<FlagAnimation>();
		flag.GetComponent<Canvas>().worldCamera = camera;
	}

	/// <summary>
	/// Runs after Awake, so the balls already exist here; each is scaled by the ballSize rule and
	/// given the gravity rule. The match begins in Setup with the countdown at its start value. The
	/// players list is created here, so AddPlayer depends on Start having run.
	/// </summary>
	void Start() {
		audioSource = GetComponent<AudioSource>();
		audioSource.volume = settings.GetSfxVolume();

		gameState = GameState.Setup;
		countdownTimer = countdownStartTime;

		pressingJoin = new bool[Rewired.ReInput.players.playerCount];
		players = new List<PlayerController>();

		foreach(BallController ball in balls) {
			ball.transform.localScale *= ballSize;
			ball.SetGravity(gravity);
		}

		// Both goals get the same on/off switch and the same duration from the shields rule.
		goalLeft.playWithShield = ShieldEnabled;
		goalLeft.ShieldDuration = shields;
		goalRight.playWithShield = ShieldEnabled;
		goalRight.ShieldDuration = shields;

		countdownOriginalPosition = countdownObject.transform.position;
		timeScale.SetNormalScale(timeSpeed);

		ResetCountdownFlags ();

		cameraManager.lerpToAngle = this.cameraAngle;
	}

	/// <summary>
	/// Pause and join input are read before the state switch, so the handlers see this frame's
	/// presses. The win states never call PressingPause, so pausing is not possible from them.
	/// Timers are decremented last, after the state handler has read them.
	/// </summary>
	void Update() {
		SharedLogic.GetPauseInput(ref pressingPause, ref samePlayerPressingPause, gameState == GameState.Paused);

		SharedLogic.GetJoinInput(ref pressingJoin);

		switch(gameState) {
			case GameState.Setup:
				Setup();
				PressingPause();
				break;

			case GameState.InProgress:
				InProgress();
				PressingPause();
				break;

			case GameState.Countdown:
			case GameState.FirstCountdown:
				Countdown();
				PressingPause();
				break;

			case GameState.Paused:
				Paused();
				break;

			case GameState.Player1Wins:
				Player1Wins();
				break;

			case GameState.Player2Wins:
				Player2Wins();
				break;
		}

		DecrementTimers();
	}

	/// <summary>
	/// Paints the sudden-death walls red while lastChance holds and clear otherwise. It runs every
	/// frame from Setup, Countdown and InProgress. inLastChance stays true after the first red
	/// frame until Restart clears it.
	/// </summary>
	void SetLastChanceColor() {
		Color wallColor = Color.clear;
		if(lastChance) {
			wallColor = Color.red;
			if(!inLastChance) {
				inLastChance = true;
			}
		}

		foreach(SpriteRenderer wall in suddenDeathWalls) {
			wall.color = wallColor;
		}
	}

	/// <summary>
	/// Clears the walls without touching inLastChance.
	/// </summary>
	void SetLastChanceColorToClear() {
		foreach(SpriteRenderer wall in suddenDeathWalls) {
			wall.color = Color.clear;
		}
	}

	/// <summary>
	/// Runs every frame while players join. Balls are reactivated and both shields kept full, and
	/// players are added from this frame's join presses.
	/// </summary>
	void Setup() {
		foreach (BallController ball in balls) {
			if(!ball.gameObject.activeSelf) {
				ball.gameObject.SetActive(true);
			}
		}

		countdownObject.GetComponent<TextController>().SetText(string.Empty);
		countdownObject.transform.position = countdownOriginalPosition;
		goalLeft.ResetShield();
		goalRight.ResetShield();

		// GetPlayerIdsToAdd receives the current players, a cap of four players and ignoreNextJoin
		// by reference.
		foreach(int playerId in SharedLogic.GetPlayerIdsToAdd(pressingJoin, ref ignoreNextJoin, players, 4)) {
			AddPlayer(playerId, true);
		}

		// Check team positions are all filled and all players are ready
		if(players != null && players.Count >= 2) {
			bool ready = VerifyReady();
			// starting blocks a second Invoke on later frames. DestroyPlayer and StartGame clear
			// it, and StartGame checks readiness again after the half-second delay.
			if(ready && !starting) {
				// Begins the game
				Invoke("StartGame", startDelay);
				starting = true;
			}
		}

		SetLastChanceColor();
	}

	/// <summary>
	/// Returns true for every position.
	/// </summary>
	public bool CheckInBoundaries(Vector2 position) {
		return true;
	}

	public void AddDummyPlayer() {
		// A Rewired player with no controller, so every controller can still join. Its input is set
		// (and stays empty): the jersey numbers are keyed by Rewired player, and a null key throws.
		foreach (Rewired.Player player in Rewired.ReInput.players.Players) {
			// Picks the first Rewired player that has no joystick and no PlayerController yet, and
			// adds at most one player per call.
			if (player.controllers.joystickCount == 0 && players.Find(p => p.PlayerId() == player.id) == null) {
				AddPlayer(player.id, true);
				return;
			}
		}
	}

	/// <summary>
	/// Spawns the player just off centre on the side Team.ChooseSide reports, where a negative
	/// value means left; a return of -1 places it at x -1.25 on the left team. It is launched
	/// upward with an impulse of 300, its first child scales in elastically over 1.5 seconds, and
	/// it gets every ability and speed rule before joining the players list.
	/// </summary>
	private void AddPlayer(int playerId, bool setInput) {
        GameObject player = Object.Instantiate(playerPrefab);
        player.transform.position = new Vector2(team.ChooseSide() * 1.25f, spawnHeight);
		Side side = team.ChooseSide() < 0 ? Side.Left : Side.Right;
		team.AssignTeam(player, side);
        player.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 300, ForceMode2D.Impulse);

        iTween.ScaleFrom(player.transform.GetChild(0).gameObject, iTween.Hash("scale", Vector3.zero, "time", 1.5f, "easeType", iTween.EaseType.easeOutElastic));

		PlayerController playerController = player.GetComponent<PlayerController>();
		playerController.SetConfiguration(playerId, setInput, gravity, playerSize, kick, tether, ballSpeed, playerSpeed, anonMode);
		players.Add(playerController);

		audioSource.PlayOneShot(join);
	}

	/// <summary>
	/// Fades the player to clear over half a second, after which iTween calls DestroyPlayer on this
	/// object with the player as its argument. The player stays in the lists until the fade ends.
	/// </summary>
	public void Remove(GameObject player) {
		iTween.ColorTo(player, iTween.Hash("color", Color.clear, "time", 0.5f, "oncomplete", "DestroyPlayer", "oncompletetarget", gameObject, "oncompleteparams", player));
	}

	/// <summary>
	/// Undoes AddPlayer. The player leaves the players list and whichever team holds it, its jersey
	/// number goes back on the menu's stack of free numbers, and its Rewired player leaves the
	/// menu's list. Clearing starting lets Setup schedule a new start once the remaining players
	/// are ready.
	/// </summary>
	public void DestroyPlayer(object playerObject) {
		GameObject playerGameObject = (GameObject)playerObject;
		PlayerController playerController = playerGameObject.GetComponent<PlayerController>();

		players.Remove(playerController);

		// If player is on left team
		if (team.LeftTeam.Contains(playerGameObject)) {
			team.LeftTeam.Remove(playerGameObject);
		}
		// If player is on right team
		if (team.RightTeam.Contains(playerGameObject)) {
			team.RightTeam.Remove(playerGameObject);
		}

		Menu menu = Menu.instance;

		menu.AvailablePlayerIds.Push(playerController.JerseyNumber);
		menu.Players.Remove(playerController.Player);
		Destroy(playerGameObject);
		starting = false;
	}

	/// <summary>
	/// Goals count in every state except Setup, and except Paused when unpausing would return to
	/// Setup; pausing from InProgress, for example, gives true.
	/// </summary>
	public bool GoalActive() {
		// As long as were not in setup mode and
		// we aren't trying to unpause into setup mode
		return !(StateIsSetup() || (UnpausedStateIsSetup() && StateIsPaused()));
	}

	/// <summary>
	/// Checks every player instead of stopping at the first failure. It returns true only when both
	/// teams are non-empty, every player is on one of them, and every player has readied up.
	/// </summary>
	bool VerifyReady() {
		bool status = true;

		// Verify teams are non-empty
		if (team.LeftTeam.Count == 0 || team.RightTeam.Count == 0) {
			status = false;
		}

		// Check that all the players on the game are ready to play
		foreach (PlayerController player in players) {
			// Make sure player is on a team
            if(!team.LeftTeam.Contains(player.gameObject) && !team.RightTeam.Contains(player.gameObject)) {
                status = false;
            }

            if(!player.GetComponent<PlayerController>().ReadiedUp) {
                    status = false;
            }
        }
			
		return status;
	}

	/// <summary>
	/// Called by Invoke half a second after Setup finds everyone ready. On success it fixes team
	/// positions, slides the join and side UI off screen over four seconds and resets the players.
	/// It then calls Reset, which sets Countdown, before the state is overwritten with
	/// FirstCountdown.
	/// </summary>
	void StartGame() {
		// In case we start game, then a user immediately leaves
		if (VerifyReady() && starting) {
			team.AssignPositions();
			iTween.MoveTo(joinObject, iTween.Hash("position", new Vector3(0, 200, 1), "time", 4f, "easetype", iTween.EaseType.easeInCubic));
			iTween.MoveTo(chooseSideObject, iTween.Hash("position", new Vector3(0, -200, 1), "time", 4f, "easetype", iTween.EaseType.easeInCubic));
			ResetPlayers();
			Reset();
			gameState = GameState.FirstCountdown;
		}
		// Cleared on both paths, so a failed start lets Setup try again.
		starting = false;
	}

	void ResetPlayers() {
		foreach (PlayerController player in players) {
			player.gameObject.GetComponent<PlayerController>().Reset();
		}
	}

	void RestartPlayers() {
		foreach (PlayerController player in players) {
			player.gameObject.GetComponent<PlayerController>().Restart();
		}
	}

	/// <summary>
	/// Sets each player's startPosition to zero; Restart is the only caller.
	/// </summary>
	void ClearStartPositions() {
		foreach (PlayerController player in players) {
			player.gameObject.GetComponent<PlayerController>().startPosition = Vector2.zero;
		}
	}

	/// <summary>
	/// Runs each frame of play in a fixed order. It clears the GO! text once the countdown is
	/// spent, finishes a pending goal reset, applies the score cap, checks the win rules, handles
	/// time running out, and then ticks the game clock.
	/// </summary>
	void InProgress() {
		if (countdownTimer <= 0f) {
			countdownObject.GetComponent<TextController>().SetText(string.Empty);
		}

		// While a goal reset is pending, the shields stay full and the scored ball is held. This
		// lasts until delayTimer, set to resetTime by AfterGoal, drops below zero.
		if (isResetting) {
			goalLeft.ResetShield();
			goalRight.ResetShield();
			scoredBall.Hold();
			if (delayTimer < 0f) {
				Reset();
				isResetting = false;
			}
		}

        // There's a discrepency here when both hit max score at the same time and somebody wins by 2 and when both hit max score at the same time and there's no winBy2
        if(leftScore == this.maxScore) {
			if((winScore != -1 || winScore == -1 && winBy2)) {
				PlayerWon(GameState.Player1Wins, team.ColorLeftMain);
			}
        }
        // The clamp comes after the win check, so a score of 100 is first cut to 99 and then wins
        // on the next frame.
        if(leftScore > this.maxScore) {
            leftScore = this.maxScore;
        }
        if(rightScore == this.maxScore) {
			if((winScore != -1 || winScore == -1 && winBy2)) {
                PlayerWon(GameState.Player2Wins, team.ColorRightMain);
			}
        }
        if(rightScore > this.maxScore) {
            rightScore = this.maxScore;
        }

        // The normal target check. With winScore 5 and winBy2, 5 to 4 does not win because 5 is
        // not above 4 + 1, while 6 to 4 does; without winBy2, 5 to 4 wins.
        if(winScore != 0 && !lastChance && !overtime) {
			if(leftScore >= winScore && (!winBy2 || leftScore > rightScore + 1)) {
				PlayerWon(GameState.Player1Wins, team.ColorLeftMain);
			} else if(rightScore >= winScore && (!winBy2 || rightScore > leftScore + 1)) {
				PlayerWon(GameState.Player2Wins, team.ColorRightMain);
			}
		} else if(overtime && leftScore != rightScore) {
			if(leftScore > rightScore && (!winBy2 || leftScore > rightScore + 1)) {
				PlayerWon(GameState.Player1Wins, team.ColorLeftMain);
			} else if (rightScore > leftScore && (!winBy2 || rightScore > leftScore + 1)) {
				PlayerWon(GameState.Player2Wins, team.ColorRightMain);
			}
		} else if(lastChanceScore != -1 && Mathf.Max(leftScore, rightScore) > lastChanceScore) {
			if(leftScore > rightScore) {
				PlayerWon(GameState.Player1Wins, team.ColorLeftMain);
			} else {
				PlayerWon(GameState.Player2Wins, team.ColorRightMain);
			}
		}
        
		// Time has run out on a timed match that is not yet in overtime. A leader enters last
		// chance, and a tie enters overtime.
		if(gameTimeLimit != -1 && gameTime <= 0 && !overtime) {
			if(leftScore != rightScore && (!winBy2 || Mathf.Abs(leftScore - rightScore) > 0) ) {
				// Runs once per match. Floor contacts from before time ran out are forgotten, so
				// only a touch from now on ends the game, and the current top score is recorded.
				if(firstTimeForLastChance) {
					foreach (BallController ball in balls) {
						ball.CollidedWithFloor = false;
					}
					
					firstTimeForLastChance = false;
					lastChanceScore = Mathf.Max(leftScore, rightScore);
					flag.LastChanceOpen();
				}
				
				if(!lastChance) {
					lastChance = true;
				}
				
				// Any ball touching the floor during last chance blows up every ball and gives the
				// match to the team ahead.
				bool blowUp = false;
				foreach(BallController ball in balls) {
					if (ball.CollidedWithFloor) {
						blowUp = true;
					}
				}
				
				if(blowUp) {
					BlowUpBalls();
					if(leftScore > rightScore) {
						PlayerWon(GameState.Player1Wins, team.ColorLeftMain);
					} else {
						PlayerWon(GameState.Player2Wins, team.ColorRightMain);
					}
				}
			} else {
				// Overtime clears lastChance, so the overtime branch above takes over and this
				// block is skipped from then on.
				overtime = true;
				lastChance = false;
				flag.OvertimeOpen();
			}
		}

		// The clock ticks only while no goal reset is pending and stops at zero. Because it ticks
		// after the checks, time running out is acted on in the next frame.
		if(gameTimeLimit != -1 && !isResetting) {
			gameTime -= Time.deltaTime;
			if(gameTime < 0) {
				gameTime = 0;
			}
		}

		SetLastChanceColor();
	}

	/// <summary>
	/// Used for the last-chance floor touch. The game timer shows time up, time slows, and every
	/// ball blows up under one explosion sound.
	/// </summary>
	private void BlowUpBalls() {
		gameTimer.TimesUp();
		timeScale.SlowDown();
		audioSource.PlayOneShot(ballExplosion);
		foreach(BallController ball in balls) {
			ball.BlowUp();
		}
	}

	/// <summary>
	/// Switches to a win state and starts a two-second waitTimer. The Player1Wins or Player2Wins
	/// handler opens the win screen once the timer runs out.
	/// </summary>
	private void PlayerWon(GameState newGameState, Color teamColor ) {
		flag.Clear();
		flag.GameOpen();
		waitTimer = 2f;
		gameState = newGameState;
	}

	/// <summary>
	/// Each frame the balls are active and held, and time runs at full speed. countdownTimer is
	/// truncated for the digit: at 3.4 the text is "3", below 1 it is "GO!", and above
	/// countdownStartTime it is empty. Once GO! fires, the state becomes InProgress in the same
	/// frame.
	/// </summary>
	void Countdown() {
		foreach (BallController ball in balls) {
			ball.gameObject.SetActive(true);
		}
		timeScale.FullSpeed();
		
		int countdownNumber = (int)countdownTimer;
		string countdownText = string.Empty;
		TextController countdownTextController = countdownObject.GetComponent<TextController>();

		if (countdownTimer >= 1f) {		// Number between 1 and 4
			if (countdownTimer > countdownStartTime) {	// Number between 4 and 5
				countdownText = string.Empty;
			} else {
				countdownText = System.Convert.ToString(countdownNumber);
			}
		} else {						// Below 1
			countdownText = "GO!";
		}

		// between first and second second during countdown
		// Timer is coutning down
		// Text is counting down
		// Moving from 5 to 4 second
		if (countdownTimer < countdownStartTime + rematchMatchPointDuration && countdownTimer > countdownStartTime && !playedRematchMatchPoint) {
			if(MatchPoint()) {
				flag.MatchPointPlay(Team.ColorLeftMain, Team.ColorRightMain);
			} else {
				flag.RematchPlay(Team.ColorLeftMain, Team.ColorRightMain);
			}
			playedRematchMatchPoint = true;

		} else if (countdownTimer < 4 && countdownTimer > 3 && !played3) {
			audioSource.PlayOneShot(countdown321);
			flag.CountdownOpen(countdownText, team.ColorLeftMain, team.ColorRightMain);
			played3 = true;
		} else if (countdownTimer <= 3 && countdownTimer > 2 && !played2) {
			audioSource.PlayOneShot(countdown321);
			flag.CountdownPulse(countdownText);
			played2 = true;
		} else if (countdownTimer <= 2 && countdownTimer > 1 && !played1) {
			audioSource.PlayOneShot(countdown321);
			flag.CountdownPulse(countdownText);
			played1 = true;
		} else if (countdownTimer <= 1 && !playedGo) {
			audioSource.PlayOneShot(countdown0);
			flag.CountdownClose(countdownText);
			cameraManager.ShakeCamera(4);
			playedGo = true;
			foreach (BallController ball in balls) {
				ball.SetColor(Color.white);
			}
			goalLeft.shield.GetComponent<Shield>().RegenerateShield();
			goalRight.shield.GetComponent<Shield>().RegenerateShield();
		}


		// Balls are held on every countdown frame, including the frame that switches to
		// InProgress.
		HoldBall();
		if (countdownTimer <= 1 && playedGo) {
			gameState = GameState.InProgress;
		}

		SetLastChanceColor();
	}
	
	/// <summary>
	/// Passes goToSceneFromPause as an out argument, so SharedLogic sets it when leaving for stage
	/// select.
	/// </summary>
	public void ChangeScene() {
		SharedLogic.ChangeScene(Menu.instance, pauseMenu, Menu.MenuState.StageSelect, out goToSceneFromPause);
	}

	/// <summary>
	/// SharedLogic sets ignoreNextJoin here, and Setup then passes it to GetPlayerIdsToAdd.
	/// </summary>
	public void SuppressJump() {
		SharedLogic.SuppressJump(players, out ignoreNextJoin);
	}

	/// <summary>
	/// Runs every frame of a win state. Balls stay hidden, the countdown text stays empty, and
	/// HandleRestarting opens the win screen once waitTimer is spent.
	/// </summary>
	void PlayerWins(string winText, Color winColor, Color loseColor) {
		foreach (BallController ball in balls) {
			ball.gameObject.SetActive(false);
		}
		countdownObject.GetComponent<TextController>().SetText(string.Empty);
		HandleRestarting(winText, winColor, loseColor);
	}

	/// <summary>
	/// Pausing stores the current state in unpauseState for Resume. A press is ignored while the
	/// pause menu is animating.
	/// </summary>
	void PressingPause() {
		if(pressingPause && gameState != GameState.Paused && !pauseMenu.GetComponent<PauseMenuAnimation>().Animating) {
			goToSceneFromPause = false;
			unpauseState = gameState;
			gameState = GameState.Paused;
			pauseMenu.OpenMenu();
		}
	}

	// Should only be when you win normally, not via menu
	void Player1Wins() {
		unpauseState = GameState.Player1Wins;
		Color winColor = team.ColorLeftMain;
		Color loseColor = team.ColorRightMain;
		string winText = string.Format("{0}", PlayerColor.GetColorName(winColor).ToUpper());

		VibrateControllersOfWinners(team.LeftTeam);

		PlayerWins(winText, winColor, loseColor);
	}

	// Should only be when you win normally, not via menu
	void Player2Wins() {
		unpauseState = GameState.Player2Wins;
		Color winColor = team.ColorRightMain;
		Color loseColor = team.ColorLeftMain;
		string winText = string.Format("{0}", PlayerColor.GetColorName(winColor).ToUpper());

		VibrateControllersOfWinners(team.RightTeam);

		PlayerWins(winText, winColor, loseColor);
	}

	void VibrateControllersOfWinners(List<GameObject> players) {
		// Called every frame until the win screen opens, so the rumble lasts as long as the banner.
		foreach (GameObject player in players) {
			player.GetComponent<PlayerController>().VibrateController(1f, 1f, 0.25f, 0.25f);
		}
	}
	
	/// <summary>
	/// Returns the match to Setup with the same joined players. Scores, clock, countdown,
	/// last-chance and overtime state, shields, flag, scoreboard and game timer all go back to
	/// their starting values. iTween.Stop cancels any running tween on the side UI before its new
	/// move, which calls StartMove on it when done.
	/// </summary>
	public void Restart() {
		RestartPlayers();
		ClearStartPositions();
		goalLeft.ResetShield();
		goalRight.ResetShield();
		foreach(BallController ball in balls) {
			ball.MoveToCenter();
		}
		leftScore = 0;
		rightScore = 0;
		showPlayerWinsScreen = false;
		gameState = GameState.Setup;
        countdownTimer = countdownStartTime;
		gameTime = gameTimeLimit;

		flag.Clear();
		isResetting = false;
		cameraManager.Restart();

		firstTimeForLastChance = true;

		iTween.MoveTo(joinObject, iTween.Hash("position", new Vector3(0, joinOriginalPosition.y, 1), "time", 2f, "easetype", iTween.EaseType.easeOutCubic));
		iTween.Stop(chooseSideObject);
		iTween.MoveTo(chooseSideObject, iTween.Hash("position", new Vector3(-5, chooseSideOriginalPosition.y, 1), 
													"time", 2f, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "StartMove"));
		ResetCountdownFlags();

		overtime = false;
		lastChanceScore = -1;
		lastChance = false;
		inLastChance = false;

		scoreboard.Reset();
		gameTimer.Reset();
	}

	/// <summary>
	/// Prepares the next countdown, after a goal or from StartGame. Balls go to centre, and the
	/// countdown starts at 4, or at 6 when MatchPoint holds, such as 4 to 3 with winScore 5 and no
	/// winBy2.
	/// </summary>
	public void Reset() {
		countdownObject.transform.localScale = Vector3.one;
		foreach(BallController ball in balls) {
			ball.MoveToCenter();
		}
		gameState = GameState.Countdown;
		float startCountdown = countdownStartTime;
		if(MatchPoint()) {
			startCountdown += rematchMatchPointDuration;
		}
		countdownTimer = startCountdown;
		ResetCountdownFlags();
	}
	
	/// <summary>
	/// Replays with the same teams from FirstCountdown. Unlike Restart, the countdown always starts
	/// at 4 + 2 = 6, so the rematch animation plays. At 0 to 0 MatchPoint is false for any winScore
	/// above 1.
	/// </summary>
	public void Rematch() {
		RestartPlayers();
		countdownObject.transform.localScale = Vector3.one;
		foreach(BallController ball in balls) {
			ball.MoveToCenter();
		}
		leftScore = 0;
		rightScore = 0;
		gameState = GameState.FirstCountdown;
		ResetCountdownFlags();
		flag.Clear();
		
		overtime = false;
		lastChanceScore = -1;
		lastChance = false;
		isResetting = false;
		firstTimeForLastChance = true;

		float startCountdown = countdownStartTime;
			startCountdown += rematchMatchPointDuration;
		countdownTimer = startCountdown;
		gameTime = gameTimeLimit;

		scoreboard.Reset();
		gameTimer.Reset();
	}

	/// <summary>
	/// waitTimer was set to two seconds by PlayerWon, so the win screen opens two seconds after the
	/// winning check and shows the final scores.
	/// </summary>
	void HandleRestarting(string winText, Color winColor, Color loseColor) {
		if(waitTimer <= 0) {
			gameState = GameState.Paused;
			pauseMenu.OpenPlayerWins(winText, winColor, loseColor, leftScore, rightScore);
		}
	}

	void HoldBall() {
		foreach (BallController ball in balls) {
			ball.Hold();
		}
	}

	/// <summary>
	/// Runs each pause frame. Balls stay held when the pause interrupted a Countdown, shields stay
	/// full when returning to Setup, and the camera and time scale get their pause calls. The game
	/// resumes only when the same player pressed pause, the menu is not animating, and the pause
	/// did not come from a win.
	/// </summary>
	void Paused() {
		if (unpauseState == GameState.Countdown) {
			HoldBall();
		}
		cameraManager.Pause();

		// If unpausing to next state is setup, keep shields full so you can add players
		if(unpauseState == GameState.Setup) {
			goalLeft.ResetShield();
			goalRight.ResetShield();
		}

		timeScale.Paused(false);
		if(pressingPause && samePlayerPressingPause) {
			if(unpauseState != GameState.Player1Wins && unpauseState != GameState.Player2Wins && !pauseMenu.GetComponent<PauseMenuAnimation>().Animating) {
				Resume();
			}
		}

		// After a win, the scored ball is kept inactive while the win screen is open.
		if(gameState == GameState.Paused) {
			if (unpauseState == GameState.Player1Wins || unpauseState == GameState.Player2Wins) {
				scoredBall.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns to the stored state only when SharedLogic.ResumeGame reports true for the pause
	/// menu.
	/// </summary>
	public void Resume() {
		if (SharedLogic.ResumeGame(pauseMenu)) {
			gameState = unpauseState;
		}
	}

	/// <summary>
	/// Only the first goal of a reset counts. While isResetting, the goal, ball and stats calls are
	/// skipped, and Player1Score or Player2Score also returns early. The scoring side comes from
	/// where the ball is, not from the goal passed in: a ball at x -30 is in the left half and
	/// calls Player2Score.
	/// </summary>
	public void ScoreGoal(GameObject ballObject, Goal goal) {
        if(!isResetting) {
            goal.ScoreGoal();

            scoredBall = ballObject.GetComponent<BallController>();
            ballObject.GetComponent<BallController>().BlowUp();
            ballObject.GetComponent<BallStats>().Goal();
            ballObject.SetActive(false);
        }

		if (ballObject.transform.position.x < 0) {
			Player2Score();
		} else {
			Player1Score();
		}
	}

	/// <summary>
	/// Ignored during a goal reset or after a win. Otherwise the left score rises by one, the
	/// scoreboard updates, and AfterGoal starts the reset.
	/// </summary>
	public void Player1Score() {
		if(!isResetting) {
			if(gameState != GameState.Player1Wins && gameState != GameState.Player2Wins) {
				leftScore++;
				scoreboard.Score(leftScore, Side.Left);
				AfterGoal(Side.Left);
			}
        }
	}

	/// <summary>
	/// Runs after the state handler every frame and in every state, so the timers keep falling
	/// below zero. Each is set again by assignment where it is next used.
	/// </summary>
	private void DecrementTimers() {
		waitTimer -= Time.deltaTime;
		countdownTimer -= Time.deltaTime;
		delayTimer -= Time.deltaTime;
	}

	public void Player2Score() {
		if(!isResetting) {
			if (gameState != GameState.Player1Wins && gameState != GameState.Player2Wins) {
				rightScore++;
				scoreboard.Score(rightScore, Side.Right);
				AfterGoal(Side.Right);
			}
		}
	}

	/// <summary>
	/// Every goal plays sounds, shakes the camera, slows time and moves the camera to the ball. The
	/// goal banner and the three-second reset start only in InProgress or Countdown, or always when
	/// winScore is 0; a goal in any other state leaves isResetting unset.
	/// </summary>
	void AfterGoal(Side winner) {
		audioSource.PlayOneShot(goal);
		audioSource.PlayOneShot(ballExplosion);
		cameraManager.ShakeCamera(15, 2, true);
		goalLeft.ResetShield();
		goalRight.ResetShield();
		timeScale.SlowDown();
		cameraManager.GoalOnBall();
		
		if(winScore == 0 || gameState == GameState.InProgress || gameState == GameState.Countdown) {
			flag.GoalOpen(leftScore, rightScore, winner);
			isResetting = true;
			delayTimer = resetTime;
		}
	}
	//States
	public bool StateIsSetup() {
		return gameState == GameState.Setup;
	}

	public bool StateIsInProgress() {
		return gameState == GameState.InProgress;
	}

	public bool StateIsPaused() {
		return gameState == GameState.Paused;
	}

	public bool UnpausedStateIsSetup() {
		return unpauseState == GameState.Setup;
	}

	/// <summary>
	/// Both countdown states count.
	/// </summary>
	public bool StateIsCountdown() {
		return (gameState == GameState.Countdown || gameState == GameState.FirstCountdown);
	}

	public bool UnpausedStateIsInProgress() {
		return unpauseState == GameState.InProgress;
	}

	public bool StateIsComplete() {
		return (gameState == GameState.Player1Wins || gameState == GameState.Player2Wins);
	}

	public bool UnpausedStateIsComplete() {
		return (unpauseState == GameState.Player1Wins || unpauseState == GameState.Player2Wins);
	}

	public void GiveMenuToAllPlayers() {
		pauseMenu.SetAllPlayersToControlMenu();
	}

	/// <summary>
	/// Instantiates the prefab matching the ballType rule at height 20 and the given x, names it
	/// Ball and passes the type on.
	/// </summary>
	BallController SpawnBall(float xPosition) {
		BallController ballController = null;
		if(ballType == BallController.BallType.Normal) {
			ballController = (Instantiate(normalBall)).GetComponent<BallController>();
		} else if(ballType == BallController.BallType.Block) {
			ballController = (Instantiate(block)).GetComponent<BallController>();
		} else if(ballType == BallController.BallType.Rugby) {
			ballController = (Instantiate(rugby)).GetComponent<BallController>();
		} else if(ballType == BallController.BallType.SuperStar) {
			ballController = (Instantiate(superStar)).GetComponent<BallController>();
		} else if(ballType == BallController.BallType.Spike) {
			ballController = (Instantiate(spike)).GetComponent<BallController>();
		} else if(ballType == BallController.BallType.Wobble) {
			ballController = (Instantiate(wobble)).GetComponent<BallController>();
		} else if(ballType == BallController.BallType.Magnet) {
			ballController = (Instantiate(magnet)).GetComponent<BallController>();
		}

		ballController.transform.position = new Vector3(xPosition, ballSpawnHeight);
		ballController.transform.name = "Ball";
		ballController.SetBallType(ballType);
		
		return ballController;
	}

	/// <summary>
	/// A winScore of 0 never counts as match point. With winBy2, a side must be within one goal of
	/// the target and the score unequal: with target 5, 4 to 3 is match point and 4 to 4 is not.
	/// Without winBy2, either side at target minus one counts, so 4 to 0 is match point.
	/// </summary>
	bool MatchPoint() {
		if(winScore == 0) {
			return false;
		}
		
		if(winBy2) {
			bool winnableGame = false;
			if((leftScore > winScore - 2 || rightScore > winScore - 2) && (leftScore != rightScore)) {
				winnableGame = true;
			}
			return winnableGame;
		} else {
			return (leftScore >= winScore - 1 || rightScore >= winScore - 1);
		}
	}

	/// <summary>
	/// Called before each countdown, so every cue can fire again.
	/// </summary>
	void ResetCountdownFlags() {
		played3 = false;
		played2 = false;
		played1 = false;
		playedGo = false;
		playedRematchMatchPoint = false;
	}

	/// <summary>
	/// Credits a shield break to the last player of the opposite team who touched the ball: a break
	/// on the Left side goes to the last right-team player. In every other case, including Left
	/// with no right-team player, the last left-team player is credited if there is one.
	/// </summary>
	public void BreakShield(GameObject ball, Side side) {
		BallController ballController = ball.GetComponent<BallController>();
		ballController.ResetTimeSinceLastShieldBreak();

		if(side == Side.Left && ballController.LastPlayerToInteractWithBallOnRightTeam != null) {
			ballController.LastPlayerToInteractWithBallOnRightTeam.GetComponent<PlayerStats>().ShieldBreak();
		} else if(ballController.LastPlayerToInteractWithBallOnLeftTeam != null) {
			ballController.LastPlayerToInteractWithBallOnLeftTeam.GetComponent<PlayerStats>().ShieldBreak();
		}
	}

    /// <summary>
    /// For a scene named Beach with preset Classic this reads "Beach STAGE - Classic MODE".
    /// </summary>
    public string StageAndMode() {
        return stageName + " - " + presetName;
    }

	public bool UnpausedStateIsCountdown() {
		return (unpauseState == GameState.Countdown || unpauseState == GameState.FirstCountdown);
	}

	public GameObject GetGameObject() {
		return gameObject;
	}

	public void DropAllPlayers() {
		// A start pending from before the drop is cancelled; starting stays set while the dropped
		// players fade, so none is scheduled for them, and DestroyPlayer clears it.
		CancelInvoke("StartGame");
		SharedLogic.DropAllPlayers(players, gameObject);
	}

	public bool Starting() {
		return starting;
	}

    public void ShieldRegenerate() {
		audioSource.PlayOneShot(shieldRegenerate);
	}

	/// <summary>
	/// Splits the field at x 0: positive x is Right, and zero or negative x is Left.
	/// </summary>
	public static Side DetermineSide(Vector3 position) {
		if (position.x > 0) {
			return Side.Right;
		} else {
			return Side.Left;
		}
	}
}
