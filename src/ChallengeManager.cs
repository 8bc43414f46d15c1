/*
 * Runs a one-player target challenge as a state machine driven by Update. In Setup it waits for
 * Join on any input slot, spawns a single player and, after startDelay, moves to Countdown, which
 * shows READY then GO and starts the ChallengeTimer. InProgress watches the children of the
 * Targets object; once none is active, it stops the timer, checks the time against the per-scene
 * record in ChallengeStatsManager and schedules a return to the main menu. Pause can be entered
 * from Setup, Countdown or InProgress and remembers that state for Resume. Time.timeScale is
 * shared with Target, which calls SlowDown on each hit, and Slomo eases it back toward 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.SceneManagement;


/// <summary>
/// Many IGameplay and IHasGoal members here are empty or return constants. Completion comes from
/// the targets, not from goals or shields.
/// </summary>
public class ChallengeManager : MonoBehaviour, IGameplay, IHasGoal {
    public enum GameState {
        InProgress,
        Paused,
        Complete,
        Countdown,
        Setup
    }

    //bool
    private bool ballRendering;
    private bool starting;
    /// <summary>
    /// One flag per Rewired input slot, sized in Start. GetInput fills it only while no player
    /// exists.
    /// </summary>
    private bool[] pressingJoin;
    private bool pressingPause;
    private bool releasingReset;
    /// <summary>
    /// Set by SuppressJump, and by Restart when there is no player. The next Join press seen in
    /// AddPlayers clears it instead of spawning a player.
    /// </summary>
    private bool ignoreNextJoin;
    /// <summary>
    /// True after ChangeScene. Paused then lerps the time scale back toward 1 instead of toward 0.
    /// </summary>
    private bool goToSceneFromPause;

    //float
    private float gameStartTimer;
    private float waitTimer;
    private float delayTimer;


    //GameState
    private GameState gameState;
    /// <summary>
    /// The state that was active when pause was pressed. Resume restores it.
    /// </summary>
    private GameState unpauseState;

    //Countdown sound effects
    private bool played3;
    private bool played2;
    private bool playedReady;
    private bool playedGo;
    private bool playedFanfare;
    private bool textBounced;

    //Audio
    private AudioSource audioSource;
    public AudioClip goal;
    public AudioClip ballExplosion;
    public AudioClip countdown321;
    public AudioClip countdown0;
    public AudioClip countdownGo;

    //Objects
    private GameObject ball;
    private GameObject goalLeft;
    private GameObject goalRight;

    //Scripts
    private GameCamera cameraManager;
    private PauseMenu pauseMenu;
    private Menu menuManager;
    private ChallengeStatsManager statsManager;

    private Scoreboard scoreboard;
    private ChallengeTimer timer;

    //UI Objects
    private GameObject instructionsObject;
    private GameObject countdown;
    private GameObject complete;
    private Image transitionFade;

    //Join/Leave
    private Vector2 joinOriginalPosition;
    private GameObject joinObject;

    //Join and leave audio
    public AudioClip fanfare;
    public AudioClip enterTeam;
    public AudioClip leaveTeam;
    public AudioClip join;

    //Confetti
    public ParticleSystem confettiRight;
    public ParticleSystem confettiLeft;
    //Goal Specific Chances
    private float gameStartTime = 1.99f;
    private float goalScreenShake = 0.25f;
    private float minimumSlowmo = 0.01f;
    /// <summary>
    /// Multiplier applied to the time scale on each frame of recovery. Starting from the 0.15 a
    /// target hit sets, 0.15 × 1.05^n reaches 1 after about 39 frames.
    /// </summary>
    private float slowmoRecovery = 1.05f;
    /// <summary>
    /// Counts down in unscaled time. Slomo starts recovering only once this is below zero.
    /// </summary>
    private float slowDownTimer;

    //Targets
    private GameObject targets;
    //Adjustments (ADD FOR NEW RATIO)
    public float winScore = 5;

    //Players
    public Transform spawn;
    //Per Player Array
    private int numberOfInputs = 5;
    /// <summary>
    /// The only player. It is null until someone joins, and null again after DestroyPlayer.
    /// </summary>
    private GameObject player;
    public Color startingColor;
    public GameObject playerPrefab;

    public bool Starting() {
        return starting;
    }

    /// <summary>
    /// Returns an empty list when no one has joined, otherwise a list with that one player.
    /// </summary>
    public List<PlayerController> Players() {
        List<PlayerController> result = new List<PlayerController>();
        if (player == null) {
            return result;
        } else {
            result.Add(player.GetComponent<PlayerController>());
            return result;
        }
    }

    public List<BallController> Balls() {
        // Looks the ball up by name on every call, not through the cached field.
        return new List<BallController> { GameObject.Find("Ball").GetComponent<BallController>() };
    }

    public bool GoToSceneFromPause() {
        return goToSceneFromPause;
    }

    // Start is called before the first frame update
    void Start() {
        // Load has to run before anything else, because the handlers called from Update use the
        // references it caches.
        Load();

        //Load GameObjects/scripts
        audioSource = GetComponent<AudioSource>();
        gameState = GameState.Setup;
        gameStartTimer = gameStartTime;

        //Set controls
        pressingJoin = new bool[numberOfInputs];

        player = null;

        //Countdown sound
        played3 = false;
        played2 = false;
        playedReady = false;
        playedGo = false;

        //Target references
        targets = GameObject.Find("Targets");
    }

    // Update is called once per frame
    void Update() {
        // Input is read once, before dispatch, so the state handler and PressingPause see the same
        // Start press.
        GetInput();
        switch (gameState) {
            case GameState.Setup:
                Setup();
                PressingPause();
                break;
            case GameState.InProgress:
                InProgress();
                PressingPause();
                break;
            case GameState.Countdown:
                Countdown();
                PressingPause();
                break;
            // Complete and Paused skip PressingPause. In Paused, the same Start press is handled
            // as resume instead of pausing again.
            case GameState.Complete:
                Complete();
                break;
            case GameState.Paused:
                Paused();
                break;
        }
        // Runs in every state, so during pause its recovery step works against Paused's lerp
        // toward 0.
        Slomo();

        // Skipped in Setup. Once the ball sprite is first seen by a camera the flag stays set.
        if (gameState != GameState.Setup && !ballRendering && ball.GetComponent<BallController>().sprite.GetComponent<Renderer>().isVisible) {
            ballRendering = true;
        }
        // Runs last, so this frame's handlers read the timers' previous-frame values.
        DecrementTimers();
    }

    /// <summary>
    /// Finds scene objects by exact name, so renaming any of them in the scene breaks these
    /// lookups.
    /// </summary>
    private void Load() {
        //challenge manager
        goalLeft = GameObject.Find("Goal Left");
        goalRight = GameObject.Find("Goal Right");

        ball = GameObject.Find("Ball");
        cameraManager = GameObject.Find("Game Camera").GetComponent<GameCamera>();
        countdown = GameObject.Find("Countdown");
        timer = GameObject.Find("Timer").GetComponent<ChallengeTimer>();
        complete = GameObject.Find("Complete");
        instructionsObject = GameObject.Find("Instructions");

        joinObject = GameObject.Find("Join Leave");
        joinOriginalPosition = joinObject.transform.position;

        menuManager = GameObject.Find("Menu Manager").GetComponent<Menu>();
        statsManager = GameObject.Find("Challenge Stats Manager").GetComponent<ChallengeStatsManager>();

        transitionFade = GameObject.Find("Transition Fade").GetComponent<Image>();
        pauseMenu = GameObject.Find("Pause Canvas").GetComponent<PauseMenu>();
    }

    private void GetInput() {
        //Get Pause input
        pressingPause = false;
        // Pause is pressed if any Rewired player pressed Start this frame.
        foreach (Player input in ReInput.players.Players) {
            if (input.GetButtonDown("Start")) {
                pressingPause = true;
            }
        }

        //Get join/leave input
        if (pressingJoin != null) {
            // Polled only while there is no player, so after a join the array keeps the values
            // from the joining frame.
            if (player == null) {
                for (int i = 0; i < numberOfInputs; i++) {
                    pressingJoin[i] = ReInput.players.GetPlayer(i).GetButtonDown("Join");
                }
            }
        }
    }

    /// <summary>
    /// Runs every Setup frame. It clears the countdown text, hides the completion label, keeps the
    /// ball held and visible, tries to add a player and schedules the start.
    /// </summary>
    private void Setup() {
        countdown.GetComponent<TextController>().SetText(string.Empty);
        complete.SetActive(false);

        HoldBall();

        ball.SetActive(true);

        AddPlayers();

        ReadyToStart();
    }

    public void BreakShield() {

    }

    /// <summary>
    /// The first slot pressing Join spawns the player. Later slots in the same loop find player
    /// already set and do nothing. While ignoreNextJoin is set, the first pressing slot only clears
    /// it.
    /// </summary>
    private void AddPlayers() {
        for (int i = 0; i < numberOfInputs; i++) {
            if (pressingJoin[i] && ignoreNextJoin) {
                ignoreNextJoin = false;
            } else if (pressingJoin[i] == true && player == null) {
                // Spawns at the spawn point's x and y, tinted startingColor and bound to slot i.
                // It gets an upward impulse of 300, and its first child scales in from zero over
                // 1.5 seconds.
                GameObject newPlayer = Instantiate(playerPrefab);
                newPlayer.transform.position = new Vector2(spawn.position.x, spawn.position.y);
                PlayerController playerController = newPlayer.GetComponent<PlayerController>();

                playerController.SetColor(startingColor);
                playerController.SetPlayerInput(i, true);

                newPlayer.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 300, ForceMode2D.Impulse);

                iTween.ScaleFrom(newPlayer.transform.GetChild(0).gameObject, iTween.Hash("scale", Vector3.zero, "time", 1.5f, "easeType", iTween.EaseType.easeOutElastic));

                player = newPlayer;
                audioSource.PlayOneShot(join);

            }
        }
    }

    /// <summary>
    /// Every position counts as inside.
    /// </summary>
    public bool CheckInBoundaries(Vector2 position) {
        return true;
    }

    /// <summary>
    /// fixedDeltaTime scales with the time scale from the 0.02 base, keeping physics steps per real
    /// second constant. For example, 0.15 gives 0.003. The duration is in real seconds; with
    /// Target's 0, recovery begins once DecrementTimers takes the timer below zero.
    /// </summary>
    public void SlowDown(float timeScale, float duration) {
        Time.timeScale = timeScale;
        Time.fixedDeltaTime = timeScale * 0.02f;
        slowDownTimer = duration;
    }

    public void Remove(GameObject player) {
        // Fades the player to clear over 0.5 seconds. iTween then calls DestroyPlayer on this
        // object, passing the player object as the parameter.
        iTween.ColorTo(player, iTween.Hash("color", Color.clear, "time", 0.5f, "oncomplete", "DestroyPlayer", "oncompletetarget", gameObject, "oncompleteparams", player));
    }

    public void DestroyPlayer(object playerObject) {
        GameObject destroyPlayer = (GameObject)playerObject;
        // Clearing the reference first lets GetInput resume polling Join on the next frame.
        player = null;
        Destroy(destroyPlayer);
    }

    private void ReadyToStart() {
        // The starting flag stops StartGame from being scheduled again on every Setup frame while
        // the delay runs. A player that is Leaving does not trigger a start.
        if (player != null && !player.GetComponent<PlayerController>().Leaving && !starting) {
            Invoke("StartGame", startDelay);
            starting = true;
        }
    }

    private bool VerifyReady() {
        return true;
    }

    public float startDelay = 0f;
    /// <summary>
    /// Called through Invoke after startDelay. It enters Countdown with a fresh gameStartTimer and
    /// squashes the join prompt to zero height. starting is cleared either way, so Setup can
    /// schedule again.
    /// </summary>
    private void StartGame() {
        if (VerifyReady()) {
            gameState = GameState.Countdown;
            gameStartTimer = gameStartTime;

            iTween.ScaleTo(joinObject, iTween.Hash("scale", new Vector3(1, 0), "time", 1f, "easetype", iTween.EaseType.easeInBack));
        }

        starting = false;
    }

    private void Slomo() {
        // Recovers only when the slow-down has expired and the scale is strictly between 0 and 1,
        // so a scale of exactly 0 is left alone.
        if (slowDownTimer < 0 && Time.timeScale < 1 && Time.timeScale > 0) {
            Time.timeScale *= slowmoRecovery;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
        }
        // Overshoot from the multiplier is clamped back to 1, and the base fixed step is restored.
        if (Time.timeScale >= 1) {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
        }
    }

    private void InProgress() {
        // GO stays on screen after the handover until gameStartTimer reaches 0.
        if (gameStartTimer <= 0f) {
            countdown.GetComponent<TextController>().SetText(string.Empty);
        }

        // Check if still have targets.
        bool completed = true;
        // With no children at all, the challenge completes on the first InProgress frame.
        foreach (Transform target in targets.transform) {
            if (target.gameObject.activeSelf) {
                completed = false;
            }
        }
        if (completed) {

            countdown.GetComponent<TextController>().SetText(string.Empty);
            timer.StopTimer();
            // The timer moves down 200 units and doubles in size. ignoretimescale lets both tweens
            // play at full speed even if the final hit left time slowed.
            iTween.MoveTo(timer.gameObject, iTween.Hash("position", new Vector3(timer.transform.position.x, timer.transform.position.y - 200), "time", 0.5f, "ignoretimescale", true));
            iTween.ScaleTo(timer.gameObject, iTween.Hash("scale", Vector3.one * 2, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true));
            // Invoke delays use scaled time, so slow motion left from the last hit stretches them.
            Invoke("ShowComplete", 0.5f);
            Invoke("ReturnToChallengeMenu", 3f);

            //check for record:
            string completionMessage = "COMPLETE";
            // Records are keyed by scene name, and lower is better. For example, with a record of
            // 12.5, finishing in 11.2 replaces it and shows NEW RECORD, while 13 or exactly 12.5
            // shows COMPLETE. A first finish always sets the record.
            string sceneKey = SceneManager.GetActiveScene().name;
            if (statsManager.recordTable.ContainsKey(sceneKey)) {
                if (statsManager.recordTable[sceneKey] > timer.time) {
                    statsManager.recordTable[sceneKey] = timer.time;
                    completionMessage = "NEW RECORD";
                }
            } else {
                statsManager.recordTable.Add(sceneKey, timer.time);
                completionMessage = "NEW RECORD";
            }

            complete.GetComponent<TextController>().SetText(completionMessage);
            // Changing state in the same frame makes this block run only once.
            gameState = GameState.Complete;
        }
    }

    private void ShowComplete() {
        complete.SetActive(true);
        iTween.PunchScale(timer.gameObject, iTween.Hash("amount", Vector3.one * 1, "time", 1f, "ignoretimescale", true));
        iTween.PunchScale(complete, iTween.Hash("amount", Vector3.one * 1, "time", 1f, "ignoretimescale", true));
    }

    private void ReturnToChallengeMenu() {
        // Sets the menu to Challenges and notifies the pause menu, then fades to the "Main Menu"
        // scene with no delay.
        ChangeScene();
        SceneTransition.TransitionToNewScene("Main Menu", 0f, SceneTransition.SceneTransitionType.Fade);
    }

    private void Countdown() {
        // Forces normal speed on every countdown frame, overriding any slow motion.
        Time.timeScale = 1;
        HandleCountdown();

        HoldBall();

        // HandleCountdown sets playedGo in the same frame gameStartTimer reaches 1. The handover
        // to InProgress therefore happens on the GO frame, and the timer starts then.
        if (gameStartTimer <= 1f && playedGo) {
            timer.StartTimer();
            gameState = GameState.InProgress;
            ball.SetActive(true);
            ball.GetComponent<BallController>().Hold();
        }
    }

    private void HoldBall() {
        ball.GetComponent<BallController>().Hold();
    }

    public void ChangeScene() {
        goToSceneFromPause = true;
        menuManager.SetMenu(Menu.MenuState.Challenges);
        pauseMenu.ChangeScene();
    }

    public void SuppressJump() {
        if (player != null) {
            player.GetComponent<PlayerController>().IgnoreNextJump = true;
        }
        ignoreNextJoin = true;
    }

    private void PressingPause() {
        // Remembers the current state and clears goToSceneFromPause, so the time scale winds down
        // toward 0.
        if (pressingPause && gameState != GameState.Paused) {
            goToSceneFromPause = false;
            unpauseState = gameState;
            gameState = GameState.Paused;
            pauseMenu.OpenMenu();
        }
    }

    private void Paused() {

        // Keeps the ball held if play had not yet started.
        if (unpauseState == GameState.Setup || unpauseState == GameState.Countdown) {
            HoldBall();
        }
        cameraManager.Pause();

        if (!goToSceneFromPause) {
            // Lerping 30% toward 0, followed by Slomo's × 1.05 once slowDownTimer has expired,
            // gives a net factor of 0.735 per frame: 1 → 0.735 → 0.54. The scale never reaches
            // exactly 0.
            Time.timeScale = Mathf.Lerp(Time.timeScale, 0, 0.3f);
        } else {
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 0.3f);
        }

        // Dims the countdown's second child to 0.7 alpha while paused. Resume sets it back to 1.
        countdown.transform.GetChild(1).GetComponent<Text>().color = new Color(countdown.transform.GetChild(1).GetComponent<Text>().color.r, countdown.transform.GetChild(1).GetComponent<Text>().color.g, countdown.transform.GetChild(1).GetComponent<Text>().color.b, 0.7f);
        if (pressingPause) {
            Resume();
        }
    }

    /// <summary>
    /// Also callable from outside, for example by the pause menu. It snaps the time scale to 1
    /// instead of easing back.
    /// </summary>
    public void Resume() {
        Time.timeScale = 1;
        gameState = unpauseState;
        pauseMenu.CloseMenu();
        // If resuming into Countdown, HandleCountdown rewrites the text on the next frame.
        countdown.GetComponent<TextController>().SetText(string.Empty);
        countdown.transform.GetChild(1).GetComponent<Text>().color = new Color(countdown.transform.GetChild(1).GetComponent<Text>().color.r, countdown.transform.GetChild(1).GetComponent<Text>().color.g, countdown.transform.GetChild(1).GetComponent<Text>().color.b, 1);
    }

    private void Complete() {
    }

    public void Restart() {
        if (player != null) {
            // Destroys the player immediately, without Remove's fade.
            DestroyPlayer(player);
        } else {
            ignoreNextJoin = true;
        }
        // Grows the join prompt back to full size. When the tween ends it sends "Restart" to the
        // join object.
        iTween.ScaleTo(joinObject, iTween.Hash("scale", new Vector3(1, 1), "time", 1f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "Restart", "oncompletetarget", joinObject));
        timer.Reset();
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 1f;

        // The ball is hidden here, and Setup reactivates it on the next frame.
        complete.SetActive(false);
        ball.SetActive(false);

        foreach (Transform target in targets.transform) {
            target.GetComponent<Target>().Reset();
        }

        // Clearing these lets the READY and GO sounds play again on the next countdown. StartGame
        // rearms gameStartTimer.
        playedReady = false;
        playedGo = false;

        gameState = GameState.Setup;
    }

    void DecrementTimers() {
        // The timers are never clamped and keep going negative. Only slowDownTimer uses unscaled
        // time.
        waitTimer -= Time.deltaTime;
        gameStartTimer -= Time.deltaTime;
        delayTimer -= Time.deltaTime;
        slowDownTimer -= Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Trace from 1.99: the first frame shows READY, plays countdown321 and punches to 1.25. About
    /// 0.99 seconds later the value is at most 1, so it shows GO!, plays countdown0, punches to 2
    /// and shakes the camera by 4. The played flags keep each effect to one frame.
    /// </summary>
    void HandleCountdown() {

        if (gameStartTimer >= 1)
            countdown.GetComponent<TextController>().SetText("READY");
        else
            countdown.GetComponent<TextController>().SetText("GO!");

        if (gameStartTimer <= 2 && gameStartTimer > 1 && !playedReady) {
            audioSource.PlayOneShot(countdown321);
            iTween.PunchScale(countdown.gameObject, iTween.Hash("x", 1.25f, "y", 1.25f, "time", 0.75f));
            playedReady = true;
        } else if (gameStartTimer <= 1 && !playedGo) {
            audioSource.PlayOneShot(countdown0);
            iTween.PunchScale(countdown.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 1f));
            cameraManager.ShakeCamera(4);
            playedGo = true;
        }
    }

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

    public void ScoreGoal(GameObject ballObject, Goal goalObject) {

    }

    public bool StateIsCountdown() {
        return gameState == GameState.Countdown;
    }

    public bool UnpausedStateIsInProgress() {
        return unpauseState == GameState.InProgress;
    }

    public bool UseReady() {
        return false;
    }

    public bool GoalOn() {
        return false;
    }

    public bool GoalActive() {
        return GoalOn();
    }

    /// <summary>
    /// Forwards to the parameterless BreakShield, which does nothing.
    /// </summary>
    public void BreakShield(GameObject ball, Game.Side side) {
        BreakShield();
    }

    public void ShieldRegenerate() {

    }

    public bool StateIsComplete() {
        return gameState == GameState.Complete;
    }

    public bool UnpausedStateIsComplete() {
        return unpauseState == GameState.Complete;
    }




    public void GiveMenuToAllPlayers() {
        pauseMenu.SetAllPlayersToControlMenu();
    }

    public void Rematch() {
    }

    public bool UnpausedStateIsCountdown() {
        return unpauseState == GameState.Countdown;
    }

    /// <summary>
    /// Explicit interface implementation, reachable only through an IGameplay reference.
    /// </summary>
    GameObject IGameplay.GetGameObject() {
        return this.gameObject;
    }

    public void DropAllPlayers() {
    }


}
