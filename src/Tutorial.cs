/*
 * Runs the single-player tutorial scene as a state machine over Setup, InProgress, Paused and
 * Complete. Awake resolves scene objects by name and Start initializes the state, and then Update
 * reads input, enables goal shields for the shield steps and dispatches to the handler for the
 * current state. Setup spawns one player on join, colors that player by field side and schedules
 * StartGame after ready-up. InProgress waits for TutorialSteps to reach End, and Complete then
 * opens the flag and later the completion menu. Pausing saves the current state in unpauseState so
 * that Resume can restore it.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour, IGameplay, IHasGoal {

    public enum GameState {
        InProgress,
        Paused,
        Setup,
        Complete
    }

    private Menu menuManager;
    private PauseMenu pauseMenu;
    private GameState gameState;
    /// <summary>
    /// State to return to on Resume; Restart and the UnpausedStateIs methods also read it.
    /// </summary>
    private GameState unpauseState;
    private AudioSource audioSource;

    public GameObject playerPrefab;

    public Color leftTeamColor;
    public Color rightTeamColor;

    private Goal goalLeft;
    private Goal goalRight;

    public Transform spawn;

    public AudioClip join;

    public GameObject joinText;

    private List<PlayerController> players;

    private GameCamera cameraManager;

    private GameObject chooseSideObject;
    private GameObject joinObject;
    private Vector3 chooseSideOriginalPosition;
    private Vector3 joinOriginalPosition;

    public AudioClip goal;
    public AudioClip ballExplosion;

    private BallController ball;
    private TutorialSteps tutorialSteps;
    private TimeScale timeScale;

    private bool shieldBroken;

    private OptionsManager settings;

    public AudioClip shieldRegenerate;

    private Camera camera;

    public GameObject flagPrefab;
    private FlagAnimation flag;

    /// <summary>
    /// Arms a single ResetShield call on both goals when the Goal or Shield step is reached;
    /// Restart and Reset rearm it.
    /// </summary>
    private bool resetShield = true;

    private bool pressingPause;
    private bool pressingSkipBackward;
    private bool pressingSkipForward;
    private bool releasingReset;

    /// <summary>
    /// Seconds between the player readying up and StartGame running through Invoke.
    /// </summary>
    private float startDelay = 1;

    /// <summary>
    /// One entry per Rewired player, sized in Start and filled each frame by
    /// SharedLogic.GetJoinInput.
    /// </summary>
    private bool[] pressingJoin;

    /// <summary>
    /// Passed by ref to GetPlayerIdsToAdd and set by SuppressJump; Restart clears it.
    /// </summary>
    private bool ignoreNextJoin = false;

    private bool goToSceneFromPause = false;

    private bool samePlayerPressingPause = false;

    /// <summary>
    /// True while a StartGame invoke is pending, so Setup schedules it only once; StartGame,
    /// Restart and DropAllPlayers clear it.
    /// </summary>
    private bool starting = false;

    private bool goalScored = false;
    /// <summary>
    /// Makes Completed open the flag and schedule the completion menu once per run; Restart clears
    /// it.
    /// </summary>
    private bool openedGameFlags = false;

    public List<PlayerController> Players() {
        return players;
    }

    /// <summary>
    /// Builds a new one-element list around the scene's single ball on each call.
    /// </summary>
    public List<BallController> Balls() {
        List<BallController> balls = new List<BallController>();
        balls.Add(ball);
        return balls;
    }

    /// <summary>
    /// Read-once flag: the getter returns the value and clears it, so after ScoreGoal the first
    /// read gives true and any later read gives false.
    /// </summary>
    public bool GoalScored {
        get {
            bool value = goalScored;
            goalScored = false;
            return value;
        }
        set {
            goalScored = value;
        }
    }

    /// <summary>
    /// Read-once flag like GoalScored; BreakShield sets it.
    /// </summary>
    public bool ShieldBroken {
        get {
            bool value = shieldBroken;
            shieldBroken = false;
            return value;
        }
        set {
            shieldBroken = value;
        }
    }

    /// <summary>
    /// Each named object must exist in the scene, since GetComponent is called straight on the
    /// result of Find. Resolving them in Awake makes them available before any Start runs.
    /// </summary>
    private void Awake() {
        menuManager = GameObject.Find("Menu Manager").GetComponent<Menu>();
        settings = GameObject.Find("Settings Manager").GetComponent<OptionsManager>();
        pauseMenu = GameObject.Find("Pause Canvas").GetComponent<PauseMenu>();
        goalLeft = GameObject.Find("Goal Left").GetComponent<Goal>();
        goalRight = GameObject.Find("Goal Right").GetComponent<Goal>();
        cameraManager = GameObject.Find("Game Camera").GetComponent<GameCamera>();
        chooseSideObject = GameObject.Find("Choose Side");
        chooseSideOriginalPosition = chooseSideObject.transform.position;
        joinObject = GameObject.Find("Join and Ready Up");
        joinOriginalPosition = joinObject.transform.position;
        ball = GameObject.Find("Ball").GetComponent<BallController>();
        tutorialSteps = GetComponent<TutorialSteps>();
        timeScale = GetComponent<TimeScale>();

        camera = GameObject.Find("Game Camera").GetComponent<Camera>();
        flag = Instantiate(flagPrefab).GetComponent<FlagAnimation>();
        // The instantiated flag's canvas renders through the game camera.
        flag.GetComponent<Canvas>().worldCamera = camera;
        // The two-argument constructor leaves z at 0.
        camera.transform.position = new Vector3(0, 250);
    }

    public FlagAnimation Flag() {
        return flag;
    }

    // Use this for initialization
    void Start () {
        audioSource = GetComponent<AudioSource>();
        audioSource.volume = settings.GetSfxVolume();
        gameState = GameState.Setup;
        // Sized from the Rewired player count so that every controller has a join slot.
        pressingJoin = new bool[ReInput.players.playerCount];
        players = new List<PlayerController>();
        // Enlarges the ball by 35 percent once, when this component starts.
        ball.transform.localScale = ball.transform.localScale * 1.35f;
        joinText.SetActive(true);
        chooseSideObject.SetActive(false);
        goalLeft.Color = leftTeamColor;
        goalRight.Color = rightTeamColor;
    }
	
	// Update is called once per frame
	void Update () {
        // Receives whether the game is paused and fills samePlayerPressingPause, which Paused uses
        // to let only the pausing player resume.
        SharedLogic.GetPauseInput(ref pressingPause, ref samePlayerPressingPause, gameState == GameState.Paused);
        SharedLogic.GetJoinInput(ref pressingJoin);
        // Cleared each frame and then set if any joined player pressed the button this frame.
        pressingSkipBackward = false;
        pressingSkipForward = false;
        if (players.Count > 0) {
            foreach (PlayerController player in players) {
                PlayerController playerController = player.GetComponent<PlayerController>();
                if (playerController.Player.GetButtonDown("Skip Backward")) {
                    pressingSkipBackward = true;
                }
                if (playerController.Player.GetButtonDown("Skip Forward")) {
                    pressingSkipForward = true;
                }
            }
        }



        // Shields are enabled on both goals only during the Shield and Goal steps.
        goalLeft.playWithShield = (tutorialSteps.CurrentState == TutorialSteps.InstructionState.Shield || tutorialSteps.CurrentState == TutorialSteps.InstructionState.Goal);
        goalRight.playWithShield = (tutorialSteps.CurrentState == TutorialSteps.InstructionState.Shield || tutorialSteps.CurrentState == TutorialSteps.InstructionState.Goal);

        // PressingPause runs only in Setup and InProgress, so the pause button cannot open the
        // menu from Complete; Paused handles resuming itself.
        switch (gameState) {
            case GameState.Setup:
                Setup();
                PressingPause();
                break;
            case GameState.InProgress:
                InProgress();
                PressingPause();
                break;
            case GameState.Paused:
                Paused();
                break;
            case GameState.Complete:
                Completed();
                break;
        }
    }

    private void Setup() {
        // Ids of controllers that should spawn a player this frame.
        int[] ids = SharedLogic.GetPlayerIdsToAdd(pressingJoin, ref ignoreNextJoin, players, 1);

        foreach (int id in ids) {
            // add player
            GameObject playerToInstantiate = Instantiate(playerPrefab);
            // The player spawns at the spawn's x with y 0, gets an upward impulse, and its first
            // child scales up from zero over 1.5 seconds.
            playerToInstantiate.transform.position = new Vector2(spawn.position.x, 0);
            PlayerController playerController = playerToInstantiate.GetComponent<PlayerController>();
            playerController.LerpToColor = leftTeamColor;
            playerController.SetPlayerInput(id, true);
            playerToInstantiate.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 300, ForceMode2D.Impulse);
            iTween.ScaleFrom(playerToInstantiate.transform.GetChild(0).gameObject, iTween.Hash("scale", Vector3.zero, "time", 1.5f, "easeType", iTween.EaseType.easeOutSine));
            players.Add(playerController);
            playerController.SetSize(PlayerController.Size.Normal);
            audioSource.PlayOneShot(join);
        }

        // check if player is added and ready
        if (players.Count > 0) {
            joinText.SetActive(false);
            chooseSideObject.SetActive(false);
            // Only the first joined player drives side choice and ready-up.
            PlayerController playerController = players[0].GetComponent<PlayerController>();
            if (!playerController.ReadiedUp) {
                // has not readied up
                if (playerController.transform.position.x < 0) {
                    // The color is set only when it differs, so the change is not reissued every
                    // frame.
                    if (!playerController.LerpToColor.Equals(leftTeamColor)) {
                        playerController.SetColor(leftTeamColor);
                    }
                    playerController.startPosition = spawn.position;
                } else {
                    if (!playerController.LerpToColor.Equals(rightTeamColor)) {
                        playerController.SetColor(rightTeamColor);
                    }
                    playerController.startPosition = new Vector2(-spawn.position.x, spawn.position.y);
                }
            } else {
                // has readied up
                if (!starting) {
                    // The starting flag keeps this from queuing a new invoke every frame while the
                    // player stays ready.
                    Invoke("StartGame", startDelay);
                    starting = true;
                }
            }

        } else {
            // The punch runs only when the join text goes from hidden to shown, that is, when the
            // last player has left.
            if (!joinText.activeSelf) {
                iTween.PunchScale(joinText, iTween.Hash("amount", Vector3.one * 0.25f,
                                                    "time", 0.75f));
            }
            joinText.SetActive(true);
            // Keeps the ball held while nobody has joined.
            ball.Hold();
        }
    }

    /// <summary>
    /// Checks again that a player is still present, since the player may have been removed during
    /// the delay. It then starts the tutorial and slides the join and choose-side panels away.
    /// </summary>
    private void StartGame() {
        if (starting && players.Count > 0) {
            gameState = GameState.InProgress;
            iTween.MoveTo(joinObject, iTween.Hash("position", new Vector3(0, 100, 1),
                                                   "time", 2f,
                                                   "easetype", iTween.EaseType.easeInOutCubic));
            iTween.MoveTo(chooseSideObject, iTween.Hash("position", new Vector3(0, -100, 1),
                                                   "time", 2f,
                                                   "easetype", iTween.EaseType.easeInOutCubic));
        }
        // Cleared in every case so that Setup can schedule StartGame again.
        starting = false;
    }

    private void InProgress() {

        // The rest of this method still runs on the frame the state becomes Complete.
        if (tutorialSteps.CurrentState == TutorialSteps.InstructionState.End) {
            gameState = GameState.Complete;

        }




        // Step skipping works only when running in the Unity editor.
        if (pressingSkipForward && Application.isEditor) {
            tutorialSteps.SkipForward();
        }

        if (pressingSkipBackward && Application.isEditor) {
            tutorialSteps.SkipBackward();
        }

        if (tutorialSteps.CurrentState == TutorialSteps.InstructionState.Goal || tutorialSteps.CurrentState == TutorialSteps.InstructionState.Shield) {
            // resetShield stays false until Restart or Reset, so moving between the Goal and
            // Shield steps does not reset the shields again.
            if (resetShield) {
                goalLeft.GetComponent<Goal>().ResetShield();
                goalRight.GetComponent<Goal>().ResetShield();
                resetShield = false;
            }

        }
    }

    private void Completed() {
        // Cleared every frame while the state is Complete.
        goToSceneFromPause = false;

        if (!openedGameFlags) {
            flag.GameOpen();
            // The completion menu opens 3 seconds later, through
            // SharedLogic.InvokeRealtimeCoroutine.
            StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(OpenTutorialCompleted, 3f));
            openedGameFlags = true;
        }
        

    }

    private void OpenTutorialCompleted() {
        // Saving Complete as the unpause state makes Resume return to Complete and lets Restart
        // run with no players.
        unpauseState = gameState;
        gameState = GameState.Paused;
        // Expects the first player to still be present, and uses that player's color for the
        // completion menu.
        PlayerController player = players[0].GetComponent<PlayerController>();
        pauseMenu.OpenTutorialCompleted(player.LerpToColor);
    }

    /// <summary>
    /// Called every frame while paused; only the player whose pause press was recorded by
    /// GetPauseInput can resume.
    /// </summary>
    private void Paused() {
        cameraManager.Pause();
        timeScale.Paused(false);

        if (pressingPause && samePlayerPressingPause) {
            Resume();
        }
    }

    private void PressingPause() {
        // Ignored while the pause menu is still animating, so the menu is not reopened
        // mid-animation.
        if (pressingPause && gameState != GameState.Paused && !pauseMenu.GetComponent<PauseMenuAnimation>().Animating) {
            goToSceneFromPause = false;
            unpauseState = gameState;
            gameState = GameState.Paused;
            pauseMenu.OpenMenu();
        }
    }

    public bool GoalActive() {
        return tutorialSteps.CurrentState == TutorialSteps.InstructionState.Goal;
    }

    /// <summary>
    /// Ignores its arguments and only sets the read-once ShieldBroken flag.
    /// </summary>
    public void BreakShield(GameObject ball, Game.Side side) {
        shieldBroken = true;
    }

    public void ChangeScene() {
        SharedLogic.ChangeScene(menuManager, pauseMenu, Menu.MenuState.MainMenu, out goToSceneFromPause);
    }

    /// <summary>
    /// The tutorial has no boundary limit, so every position is accepted.
    /// </summary>
    public bool CheckInBoundaries(Vector2 position) {
        return true;
    }

    /// <summary>
    /// Sets the read-once goal flag, plays both sounds, shakes the camera, slows time, scores on
    /// the goal, blows up the ball and hides the ball object that was passed in.
    /// </summary>
    public void ScoreGoal(GameObject ballObject, Goal goalObject) {
        goalScored = true;
        audioSource.PlayOneShot(goal);
        audioSource.PlayOneShot(ballExplosion);
        cameraManager.ShakeCamera(15, 2, true);
        timeScale.SlowDown();
        goalObject.GetComponent<Goal>().ScoreGoal();
        ball.BlowUp();
        ballObject.SetActive(false);
    }

    public bool GoToSceneFromPause() {
        return goToSceneFromPause;
    }

    public void Remove(GameObject player) {
        SharedLogic.RemovePlayer(player, gameObject);
    }

    /// <summary>
    /// The argument must be a GameObject for the cast to succeed. The player is removed from the
    /// list before Destroy, which Unity completes at the end of the frame.
    /// </summary>
    public void DestroyPlayer(object playerObject) {
        GameObject player = (GameObject)playerObject;
        players.Remove(player.GetComponent<PlayerController>());
        Destroy(player);
    }

    public void Restart() {
        // Runs when a player exists or when paused from Complete, even if the player has since
        // left.
        if (players.Count > 0 || unpauseState == GameState.Complete) {
            goalScored = false;
            shieldBroken = false;
            resetShield = true;

            if (players.Count > 0) {
                DestroyPlayer(players[0].gameObject);
            }

            ignoreNextJoin = false;

            // The ball is deactivated while it is recentred, then reactivated.
            ball.gameObject.SetActive(false);
            ball.MoveToCenter();
            ball.gameObject.SetActive(true);
            flag.Clear();
            gameState = GameState.Setup;
            // Cancels any pending StartGame so a ready-up from the previous run cannot start the
            // new one.
            CancelInvoke("StartGame");
            starting = false;

            tutorialSteps.Restart();
            cameraManager.Restart();

            openedGameFlags = false;

            iTween.MoveTo(joinObject, iTween.Hash("position", new Vector3(0, joinOriginalPosition.y, 1),
                                                  "time", 2f,
                                                  "easetype", iTween.EaseType.easeOutCubic));
            // Stops any running tween on the panel before the new move; iTween sends StartMove to
            // the panel when the move finishes.
            iTween.Stop(chooseSideObject);
            iTween.MoveTo(chooseSideObject, iTween.Hash("position", new Vector3(-5, chooseSideOriginalPosition.y, 1),
                                                   "time", 2f,
                                                   "easetype", iTween.EaseType.easeOutCubic,
                                                   "oncomplete", "StartMove"));
        }

    }

    /// <summary>
    /// Rearms the shield reset and clears both read-once flags without touching players or state.
    /// </summary>
    public void Reset() {
        goalScored = false;
        shieldBroken = false;
        resetShield = true;
    }

    public void Resume() {
        // The saved state is restored only when SharedLogic.ResumeGame reports success.
        if (SharedLogic.ResumeGame(pauseMenu)) {
            timeScale.Resume();
            gameState = unpauseState;
        }
    }

    /// <summary>
    /// The tutorial has no countdown, so this and StateIsCountdown always return false.
    /// </summary>
    public bool Starting() {
        return false;
    }

    public bool StateIsCountdown() {
        return false;
        
    }

    public bool StateIsInProgress() {
        return gameState == GameState.InProgress;
    }

    public bool StateIsPaused() {
        return gameState == GameState.Paused;
    }

    public bool StateIsSetup() {
        return gameState == GameState.Setup;
    }

    public void SuppressJump() {
        // Also sets ignoreNextJoin through its out argument.
        SharedLogic.SuppressJump(players, out ignoreNextJoin);
    }

    public bool UnpausedStateIsInProgress() {
        return unpauseState == GameState.InProgress;
    }

    public bool UnpausedStateIsSetup() {
        return unpauseState == GameState.Setup;
    }

    public bool StateIsComplete()
    {
        return gameState == GameState.Complete;
    }

    public bool UnpausedStateIsComplete()
    {
        return unpauseState == GameState.Complete;
    }

    public void GiveMenuToAllPlayers() {
        pauseMenu.SetAllPlayersToControlMenu();
    }


    public GameObject GetGameObject() {
        return gameObject;
    }

    public void DropAllPlayers() {
        // Cancels the pending start before players are dropped, so StartGame does not fire for a
        // run that has no player.
        CancelInvoke("StartGame");
        starting = false;
        SharedLogic.DropAllPlayers(players, gameObject);
    }

    public void ShieldRegenerate() {
        audioSource.PlayOneShot(shieldRegenerate);
    }
}
