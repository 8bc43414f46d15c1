/*
 * Drives the title intro and the main menu panels, and carries out the menu actions requested by
 * UI buttons. In the "Main Menu" scene, Update reads Rewired cancel, mode and options buttons for
 * the current MenuState, while UI buttons call DoAction, Confirm and Switch. Moving between the
 * main menu, stage select, rules and settings panels goes through SetupNextMenu. That call sets
 * the state to Animating, which blocks panel input; the outgoing panel is parked off screen after
 * transitionDelay, and SetMenuState later applies the target state and selection. OnSceneLoaded
 * finds the scene objects again by name on every load, and on returning to the menu scene it
 * reopens the panel recorded in state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Besides the menu flow, holds the player-to-id map and the pool of free ids, and exposes the left
/// and right colours used to tint every panel.
/// </summary>
public class Menu : Persistent<Menu> {
  /// <summary>
  /// Intro waits for any button, Animating covers the 1.5 s intro animation, and Menu allows the
  /// panel input handled in MainMenuScene.
  /// </summary>
  public enum IntroState { Intro, Menu, Animating }
  public enum MenuDirection { Left, Right }
  /// <summary>
  /// Animating is set while a panel transition runs; MainMenuScene has no case for it, so no cancel
  /// or mode input is read until SetMenuState applies nextState.
  /// </summary>
  public enum MenuState { MainMenu, StageSelect, Rules, Settings, Challenges, Animating }

  /// <summary>
  /// Seconds before an outgoing panel is moved off screen; this is shorter than the 0.75 s that
  /// SetupNextMenu waits before input resumes.
  /// </summary>
  private float transitionDelay = 0.5f;

  private float globalRotation;
  /// <summary>
  /// Name of a selectable to find and select again when coming back to a panel; several paths reset
  /// it to the Play a Match option's name once it has been used.
  /// </summary>
  private string previousOption;
  /// <summary>
  /// True while the stage select mode changer is open, which changes the buttons MainMenuScene
  /// listens for.
  /// </summary>
  private bool choosingMode;
  /// <summary>
  /// Set when cancel is pressed on the main menu, so the next Main Menu load starts from the intro
  /// again.
  /// </summary>
  private bool repeatIntro;
  private Vector2 originalPosition;
  private Vector2 mainMenuOptionsMenuPosition;
  private Vector2 logoMenuPosition;
  private Camera camera;
  private AudioSource audioSource;

  private IGameplay gameplay;
  private Game game;
  private Tutorial tutorial;
  private TimeScale timeScaleManager;
  private PauseMenu pauseMenu;

  private IntroState introState;
  /// <summary>
  /// nextState is the state that SetMenuState applies once a timed transition finishes.
  /// </summary>
  private MenuState state, nextState;
  public MenuState State { get { return state; } }
  private MainMenu mainMenu;
  private StageSelect stageSelect;
  private Options options;
  private Rules rules;
  private GameObject optionsPopup;
  private GameObject gameHeader;
  /// <summary>
  /// Selected by SetMenuState and SelectOption when their Invoke delay runs out.
  /// </summary>
  private GameObject optionToSelect;
  private GameObject logo;
  private GameObject version;
  private BackgroundArtAnimation backgroundArt;
  private MusicPlayer musicPlayer;
  #pragma warning disable 414
  private GameObject transitionStripe;
  #pragma warning restore 414

  private Color leftColor, rightColor;
  /// <summary>
  /// With the colour-blind option on, the first Red and Blue player colours replace the stored
  /// colours, which GoToScene may have set from the last match's teams.
  /// </summary>
  public Color LeftColor { get { return Persistent<OptionsManager>.instance.colorBlind ? PlayerColor.Red[0] : leftColor; } }
  public Color RightColor { get { return Persistent<OptionsManager>.instance.colorBlind ? PlayerColor.Blue[0] : rightColor; } }

  public AudioClip switchMenuOption;
  public AudioClip defaultConfirmMenuOption;
  public AudioClip intro;
  public AudioClip back;

  public Color selectionColor;

  /// <summary>
  /// audioSource is assigned in OnSceneLoaded, so that must run before this line can set it;
  /// ignoreListenerPause keeps menu sounds playing while the audio listener is paused.
  /// </summary>
  void Start() {
    introState = IntroState.Intro;
    state = MenuState.MainMenu;
    Cursor.visible = false;
    Cursor.lockState = CursorLockMode.Locked;

    audioSource.ignoreListenerPause = true;

    leftColor = PlayerColor.Yellow[0];
    rightColor = PlayerColor.Orange[0];

    Players = new Dictionary<Player, int>();
    // Ids are pushed 4, 3, 2, 1, so Pop hands out 1 first, then 2, 3 and 4.
    AvailablePlayerIds = new Stack<int>();
    AvailablePlayerIds.Push(4);
    AvailablePlayerIds.Push(3);
    AvailablePlayerIds.Push(2);
    AvailablePlayerIds.Push(1);
  }
  /// <summary>
  /// The Loader scene only forwards to Main Menu, and only the Main Menu scene gets per-frame menu
  /// handling here.
  /// </summary>
  void Update() {
    switch (SceneManager.GetActiveScene().name) {
      case "Loader":
        SceneManager.LoadScene("Main Menu");
        break;
      case "Main Menu":
        MainMenuScene();
        break;
      default:
        break;
    }
  }
  /// <summary>
  /// Every reference is looked up again by object name because a new scene holds new instances.
  /// When the scene has no Game Manager, the game, tutorial, gameplay and time scale fields keep
  /// their previous values.
  /// </summary>
  public override void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
    camera = GameObject.Find("Main Camera").GetComponentNullSafe<Camera>();
    GameObject gameManagerObject = GameObject.Find("Game Manager");
    if (gameManagerObject != null) {
      game = gameManagerObject.GetComponent<Game>();
      tutorial = gameManagerObject.GetComponent<Tutorial>();
      gameplay = gameManagerObject.GetComponent<IGameplay>();
      timeScaleManager = gameManagerObject.GetComponent<TimeScale>();
    }
    pauseMenu = GameObject.Find("Pause Canvas").GetComponentNullSafe<PauseMenu>();
    mainMenu = GameObject.Find("Main Menu").GetComponentNullSafe<MainMenu>();
    stageSelect = GameObject.Find("Stage Select").GetComponentNullSafe<StageSelect>();
    options = GameObject.Find("Options").GetComponentNullSafe<Options>();
    rules = GameObject.Find("Rules").GetComponentNullSafe<Rules>();
    logo = GameObject.Find("Logo");
    gameHeader = GameObject.Find("Rule Options Header");
    optionsPopup = GameObject.Find("Options Popup");
    version = GameObject.Find("Version");
    transitionStripe = GameObject.Find("Transition Stripe");
    backgroundArt = GameObject.Find("Background Art").GetComponentNullSafe<BackgroundArtAnimation>();
    musicPlayer = GameObject.Find("Music Player").GetComponentNullSafe<MusicPlayer>();
    if (GameObject.Find("Rotation") != null) {
      // Keeps the z angle of the Rotation object's local rotation.
      globalRotation = GameObject.Find("Rotation").GetComponentNullSafe<RectTransform>().transform.localEulerAngles.z;
    }
    audioSource = this.GetComponent<AudioSource>();
    switch (scene.name) {
      case "Main Menu":
        // Panels are recoloured on each menu load, so team colours captured in GoToScene, or the
        // colour-blind pair, show at once.
        mainMenu.Color(LeftColor, RightColor);
        options.Color(LeftColor, RightColor);
        stageSelect.Color(LeftColor, RightColor);
        rules.Color(LeftColor, RightColor);
        Time.timeScale = 1f;
        // A cancel on the main menu sets repeatIntro, so this reload resets to the intro instead
        // of reopening a panel.
        if (repeatIntro) {
          repeatIntro = false;
          state = MenuState.MainMenu;
          introState = IntroState.Intro;
        }
        if (introState == IntroState.Intro) {
          mainMenu.SetupIntro();
        } else {
          // On a return from another scene, the panel matching the saved state is shown, the
          // others are parked at x = -2000, and input resumes after 0.25 s.
          EventSystem.current.SetSelectedGameObject(null);
          switch (state) {
            case MenuState.Challenges:
            case MenuState.MainMenu:
              // Back from a challenge, its option (the one chosen before) is selected again.
              optionToSelect = state == MenuState.Challenges ? GameObject.Find(previousOption) : mainMenu.PlayAMatchOption();
              // Animating holds off input until SetMenuState applies nextState.
              state = MenuState.Animating;
              nextState = MenuState.MainMenu;
              DisplayMenu(mainMenu.gameObject);
              HideMenu(stageSelect.gameObject);
              HideMenu(rules.gameObject);
              HideMenu(options.gameObject);
              mainMenu.SetupMainMenu();
              mainMenu.AnimateLeftAndRightIn();
              Invoke("SetMenuState", 0.25f);
              Invoke("SelectOption", 0.25f);
              // This reset comes after optionToSelect has already captured the object, so later
              // returns default to Play a Match.
              previousOption = mainMenu.PlayAMatchOption().name;
              break;
            case MenuState.StageSelect:
              state = MenuState.Animating;
              nextState = MenuState.StageSelect;
              DisplayMenu(stageSelect.gameObject);
              stageSelect.AnimateLeftAndRightIn();
              HideMenu(mainMenu.gameObject);
              HideMenu(rules.gameObject);
              HideMenu(options.gameObject);
              // The option named in previousOption before the scene change is found and selected
              // again.
              optionToSelect = GameObject.Find(previousOption);
              Invoke("SetMenuState", 0.25f);
              Invoke("SelectOption", 0.25f);
              previousOption = mainMenu.PlayAMatchOption().name;
              break;
            default:
              break;
          }
        }
        break;
      default:
        break;
    }
  }
  /// <summary>
  /// Input is read only after the intro ends and once SceneTransition has left BeforeTransition;
  /// the sfx volume is reapplied every frame regardless.
  /// </summary>
  private void MainMenuScene() {
    if (introState == IntroState.Menu) {
      if (SceneTransition.State != SceneTransition.SceneTransitionState.BeforeTransition) {
        switch (state) {
          case MenuState.MainMenu:
            if (state != MenuState.Animating) {
              if (introState == IntroState.Menu) {
                // Cancel from any player fades back into Main Menu with repeatIntro set, so the
                // title intro plays again.
                foreach (Player player in ReInput.players.GetPlayers(false)) {
                  if (player.GetButtonDown("UICancel")) {
                    mainMenu.AnimateLeftAndRightOut();
                    audioSource.PlayOneShot(back);
                    state = MenuState.Animating;
                    repeatIntro = true;
                    GoToScene("Main Menu", 1f, SceneTransition.SceneTransitionType.Fade);
                  }
                }
              }
            }
            break;
          case MenuState.StageSelect:
            if (state != MenuState.Animating) {
              foreach (Player player in ReInput.players.GetPlayers(false)) {
                // Outside the mode changer, cancel returns to the main menu and the mode button
                // opens the changer. Inside it, submit or cancel closes it, and the options button
                // jumps to Rules.
                if (!choosingMode) {
                  if (player.GetButtonDown("UICancel")) {
                    SetupNextMenu(GameObject.Find(previousOption), MenuState.MainMenu);
                    stageSelect.AnimateLeftAndRightOut();
                    mainMenu.AnimateLeftAndRightIn();
                    DisplayMenu(mainMenu.gameObject);
                    StartCoroutine(PutMenuOffScreen(transitionDelay, stageSelect.gameObject));
                    audioSource.PlayOneShot(back);
                    // The preview stage is destroyed after 0.75 s, giving the slide-out time to
                    // run first.
                    Invoke("DestroyStage", 0.75f);
                    stageSelect.StopStagePreviewAnimation();
                  } else if (player.GetButtonDown("UIMode")) {
                    // The current selection is remembered so that closing the changer can select
                    // it again.
                    previousOption = EventSystem.current.currentSelectedGameObject.name;
                    GameObject option = GameObject.Find("Mode Option");
                    EventSystem.current.SetSelectedGameObject(option);
                    choosingMode = true;
                    stageSelect.ShowModeChanger();
                    audioSource.PlayOneShot(defaultConfirmMenuOption);
                  }
                }  else {
                  if (player.GetButtonDown("UISubmit") || player.GetButtonDown("UICancel")) {
                    GameObject option = GameObject.Find(previousOption);
                    // After the saved name is used it is reset to the Play a Match option.
                    previousOption = mainMenu.PlayAMatchOption().name;
                    EventSystem.current.SetSelectedGameObject(option);
                    choosingMode = false;
                    if (player.GetButtonDown("UISubmit")) {
                      // The mode is accepted or cancelled with an argument of 0 here, whereas
                      // leaving for Rules passes transitionDelay.
                      stageSelect.AcceptNewMode(0f);
                    } else if (player.GetButtonDown("UICancel")) {
                      stageSelect.CancelNewMode(0f);
                    }
                    audioSource.PlayOneShot(defaultConfirmMenuOption);
                  } else if (player.GetButtonDown("UIOptions")) {
                    previousOption = EventSystem.current.currentSelectedGameObject.name;
                    GameObject option = GameObject.Find("Preset Option");
                    rules.SnapScroll();
                    SetupNextMenu(option, MenuState.Rules);
                    rules.AnimateLeftAndRightIn();
                    stageSelect.AnimateLeftAndRightOut();
                    DisplayMenu(rules.gameObject);
                    StartCoroutine(PutMenuOffScreen(transitionDelay, stageSelect.gameObject));
                    audioSource.PlayOneShot(defaultConfirmMenuOption);
                    Invoke("DestroyStage", 0.75f);
                    // Opening Rules from the changer also accepts the chosen mode.
                    stageSelect.AcceptNewMode(transitionDelay);
                    choosingMode = false;
                    stageSelect.StopStagePreviewAnimation();
                  }
                }
              }
            }
            break;
          case MenuState.Rules:
            if (state != MenuState.Animating) {
              foreach (Player player in ReInput.players.GetPlayers(false)) {
                if (player.GetButtonDown("UICancel")) {
                  // Returns to stage select with the Standard option selected; rule changes are
                  // saved on the way out.
                  GameObject option = GameObject.Find("Standard");
                  SetupNextMenu(option, MenuState.StageSelect);
                  previousOption = mainMenu.PlayAMatchOption().name;
                  stageSelect.AnimateLeftAndRightIn();
                  rules.AnimateLeftAndRightOut();
                  Persistent<RulesManager>.instance.Save();
                  DisplayMenu(stageSelect.gameObject);
                  StartCoroutine(PutMenuOffScreen(transitionDelay, rules.gameObject));
                  audioSource.PlayOneShot(back);
                }
              }
            }
            break;
          case MenuState.Settings:
            if (state != MenuState.Animating) {
              // Colours are reapplied every frame in Settings, so a colour-blind toggle shows at
              // once through LeftColor and RightColor.
              mainMenu.Color(LeftColor, RightColor);
              options.Color(LeftColor, RightColor);
              stageSelect.Color(LeftColor, RightColor);
              rules.Color(LeftColor, RightColor);
              // Unlike the other panels, this passes true to GetPlayers, which includes Rewired's
              // system player; options are saved on leaving.
              foreach (Player player in ReInput.players.GetPlayers(true)) {
                if (player.GetButtonDown("UICancel")) {
                  SetupNextMenu(GameObject.Find(previousOption), MenuState.MainMenu);
                  mainMenu.AnimateLeftAndRightIn();
                  options.AnimateLeftAndRightOut();
                  Persistent<OptionsManager>.instance.Save();
                  DisplayMenu(mainMenu.gameObject);
                  StartCoroutine(PutMenuOffScreen(transitionDelay, options.gameObject));
                  audioSource.PlayOneShot(back);
                }
              }
            }
            break;
          default:
            break;
        }
      }
    } else if (introState == IntroState.Intro) {
      // Nothing stays selected during the intro. Any button from any player starts the intro
      // animation, and 1.5 s later Play a Match is selected and the state becomes Menu.
      EventSystem.current.SetSelectedGameObjectNullSafe(null);
      foreach (Player player in ReInput.players.GetPlayers(false)) {
        if (player.GetAnyButton()) {
          introState = IntroState.Animating;
          mainMenu.AnimateIntro();
          optionToSelect = mainMenu.PlayAMatchOption();
          Invoke("SelectOption", 1.5f);
          Invoke("EndIntro", 1.5f);
        }
      }
    }
    audioSource.volume = Persistent<OptionsManager>.instance.GetSfxVolume();
  }

  public Dictionary<Player, int> Players { get; set; }
  public Stack<int> AvailablePlayerIds { get; set; }
  public void LoadStageSprite(GameObject sprite) {
    stageSelect.LoadStageSprite(sprite);
  }
  private void DestroyStage() {
    stageSelect.DestroyStage();
  }
  /// <summary>
  /// Completes a timed transition started by SetupNextMenu or OnSceneLoaded by applying nextState
  /// and selecting optionToSelect.
  /// </summary>
  private void SetMenuState() {
    state = nextState;
    EventSystem.current.SetSelectedGameObject(optionToSelect);
  }
  /// <summary>
  /// Selects optionToSelect without touching state, as after the intro, where EndIntro changes
  /// introState separately.
  /// </summary>
  private void SelectOption() {
    EventSystem.current.SetSelectedGameObject(optionToSelect);
  }
  private void EndIntro() {
    introState = IntroState.Menu;
  }
  public void Confirm() {
    Confirm(defaultConfirmMenuOption);
  }
  public void Confirm(AudioClip confirm) {
    audioSource.PlayOneShot(confirm);
  }
  /// <summary>
  /// The switch sound plays only when the menu can take input: past the intro, not mid-transition,
  /// and not before a scene transition.
  /// </summary>
  public void Switch() {
    if (introState != IntroState.Intro && state != MenuState.Animating &&
        SceneTransition.State != SceneTransition.SceneTransitionState.BeforeTransition) {
      audioSource.PlayOneShot(switchMenuOption);
    }
  }
  /// <summary>
  /// Runs a UI action by name; the name is uppercased, so matching ignores case. Actions are
  /// ignored during the intro or a transition, and unknown names log an error. Stage select and
  /// settings open only from the main menu state.
  /// </summary>
  public void DoAction(string nextAction) {
    if (introState == IntroState.Menu && state != MenuState.Animating) {
      switch (nextAction.ToUpper()) {
        case "STAGE SELECT":
          if (state == MenuState.MainMenu) {
            GameObject option = GameObject.Find("Standard");
            SetupNextMenu(option, MenuState.StageSelect);
            stageSelect.AnimateLeftAndRightIn();
            mainMenu.AnimateLeftAndRightOut();
            DisplayMenu(stageSelect.gameObject);
            StartCoroutine(PutMenuOffScreen(transitionDelay, mainMenu.gameObject));
          }
          break;
        case "SETTINGS":
          if (state == MenuState.MainMenu) {
            // The settings panel opens with the second child of Options Options selected.
            GameObject option = GameObject.Find("Options Options").transform.GetChild(1).gameObject;
            SetupNextMenu(option, MenuState.Settings);
            options.AnimateLeftAndRightIn();
            mainMenu.AnimateLeftAndRightOut();
            DisplayMenu(options.gameObject);
            StartCoroutine(PutMenuOffScreen(transitionDelay, mainMenu.gameObject));
          }
          break;
        case "QUIT":
          Application.Quit();
          break;
        case "RESUME":
          if (gameplay != null) {
            gameplay.Resume();
            gameplay.SuppressJump();
          }
          break;
        case "RESTART":
          if (gameplay != null) {
            EventSystem.current.SetSelectedGameObject(null);
            // Both branches hand Restart to SharedLogic.InvokeRealtimeCoroutine with 0f; only the
            // non-tutorial branch closes the win screen.
            if (tutorial == null) {
              StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(Restart, 0f));
              pauseMenu.CloseWinScreen();
            } else {
              StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(Restart, 0f));
            }
          }
          break;
        case "REMATCH":
          if (gameplay != null) {
            EventSystem.current.SetSelectedGameObject(null);
            // Outside the tutorial, the rematch is passed 1f and the win screen closes; in the
            // tutorial, the pause menu closes and 0f is passed.
            if (tutorial == null) {
              StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(Rematch, 1f));
              pauseMenu.CloseWinScreen();
            } else {
              pauseMenu.CloseMenu();
              StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(Rematch, 0f));
            }
          }
          break;
        case "CONTROLS":
          if (pauseMenu != null) {
            pauseMenu.OpenControls();
          }
          break;
        case "BACK":
          if (pauseMenu != null) {
            pauseMenu.BackToPauseMenu();
          }
          break;
        case "DROP PLAYERS":
          if (gameplay != null) {
            gameplay.Resume();
            gameplay.SuppressJump();
            gameplay.DropAllPlayers();
          }
          break;
        default:
          Debug.LogError("DoAction() could not be resolved.");
          break;
      }
    }
  }
  /// <summary>
  /// Both helpers resume play and suppress a jump first; Rematch then goes through Game, while
  /// Restart goes through IGameplay.
  /// </summary>
  private void Rematch() {
    gameplay.Resume();
    gameplay.SuppressJump();
    game.Rematch();
  }
  private void Restart() {
    gameplay.Resume();
    gameplay.SuppressJump();
    gameplay.Restart();
  }
  /// <summary>
  /// Unless colour-blind mode is on, the current match's main team colours become the menu colours
  /// for the next Main Menu load. nextAction is lowercased for the switch: "tutorial" slides the
  /// main menu out, "main menu" slides nothing, and any other value slides stage select out.
  /// </summary>
  public void GoToScene(string nextAction, float delayTime, SceneTransition.SceneTransitionType transitionType) {
    if (game != null && !Persistent<OptionsManager>.instance.colorBlind) {
      leftColor = game.Team.ColorLeftMain;
      rightColor = game.Team.ColorRightMain;
    }
    musicPlayer.FadeGoToScene();
    switch (nextAction.ToLower()) {
      case "tutorial":
        mainMenu.AnimateLeftAndRightOut();
        break;
      case "main menu":
        break;
      default:
        stageSelect.AnimateLeftAndRightOut();
        break;
    }
    SceneTransition.TransitionToNewScene(nextAction, delayTime, transitionType);
  }
  /// <summary>
  /// Records the selected option's name only in the Main Menu scene, for OnSceneLoaded to select
  /// again on return.
  /// </summary>
  public void SetPreviousOption() {
    if (SceneManager.GetActiveScene().name == "Main Menu") {
      previousOption = EventSystem.current.currentSelectedGameObject.name;
    }
  }
  /// <summary>
  /// Panels are shown and hidden by moving them between the world origin and x = -2000, not by
  /// deactivating them.
  /// </summary>
  private void DisplayMenu(GameObject menu) {
    menu.transform.position = Vector3.zero;
  }
  private void HideMenu(GameObject menu) {
    menu.transform.position = new Vector3(-2000f, 0f);
  }
  /// <summary>
  /// Slides the stripe from local x 2900 to -2900 over one second with quartic in-out easing.
  /// </summary>
  private void AnimateTransitionStripe() {
    transitionStripe.transform.localPosition = new Vector3(2900f, 0f);
    iTween.MoveTo(transitionStripe, iTween.Hash("position", new Vector3(-2900f, 0f), "time", 1f,
                                                "easetype", iTween.EaseType.easeInOutQuart, "islocal", true));
  }
  /// <summary>
  /// Both coroutines wait in unscaled time, so a zero timeScale does not stall them.
  /// </summary>
  private IEnumerator PutMenuOnScreen(float delay, GameObject menu) {
    yield return new WaitForSecondsRealtime(delay);
    DisplayMenu(menu);
  }
  private IEnumerator PutMenuOffScreen(float delay, GameObject menu) {
    yield return new WaitForSecondsRealtime(delay);
    HideMenu(menu);
  }
  /// <summary>
  /// Sets Animating to lock input, clears the selection, and after 0.75 s SetMenuState applies the
  /// given state and selects option. For example, leaving stage select at t = 0 hides that panel at
  /// 0.5 s, and main menu input resumes at 0.75 s.
  /// </summary>
  private void SetupNextMenu(GameObject option, MenuState state) {
    optionToSelect = option;
    this.state = MenuState.Animating;
    nextState = state;
    EventSystem.current.SetSelectedGameObject(null);
    Invoke("SetMenuState", 0.75f);
  }
  /// <summary>
  /// Outside the Main Menu scene, sets the state directly, so the next menu load reopens that
  /// panel.
  /// </summary>
  public void SetMenu(MenuState menuState) {
    if (SceneManager.GetActiveScene().name != "Main Menu") {
      state = menuState;
    }
  }
}
