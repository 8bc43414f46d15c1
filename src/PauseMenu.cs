/*
 * Runs an in-game menu with three states: Menu (pause, win and tutorial-complete screens),
 * Controls and Closed. Start caches components from the "Game Manager" and "Settings Manager"
 * objects, hides every panel and leaves the game unpaused. Opening a menu calls Open, which pauses
 * the AudioListener and the TimeScale component. Closing reverses that at once and then hides the
 * panels after a 0.25 s real-time delay. Switching between the pause and controls panels animates
 * out, waits 0.25 s of unscaled time, and then builds the next panel. Every frame, Update moves
 * the shared background toward dark while a menu is shown, or toward clear while closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;
using Rewired.UI.ControlMapper;
using Rewired.Integration.UnityUI;

public class PauseMenu : MonoBehaviour {

    /// <summary>
    /// Menu is also the state for the win and tutorial-complete screens, because OpenPlayerWins and
    /// OpenTutorialCompleted set it too.
    /// </summary>
    public enum PauseMenuState
    {
        Menu,
        Controls,
        Closed
    }

    /// <summary>
    /// Set by ChangeScene and cleared whenever a menu opens. While it is true, DarkenBackground
    /// stops moving the background.
    /// </summary>
    private bool goToScene = false;
    private IGameplay gameplay;
    private Game game;
    private TimeScale timeScale;
    private AudioSource audioSource;
    /// <summary>
    /// Captured from pauseHeader in Start. Both the pause and the controls headers are reset to it
    /// before each punch animation.
    /// </summary>
    private Vector3 originalScale;
    
    private PauseMenuState state;

    private OptionsManager settings;


	public GameObject pauseHeader;
	public GameObject menuOptions;
    public GameObject winOptions;
    public GameObject controlsOptions;
    public GameObject controlsHeader;
    public GameObject controlsBackground;
	public GameObject background;
    public GameObject pauseMenuBackground;
    public EndGameplayAnimation completeAnimation;

    public GameObject stageAndMode;
	public GameObject setupOptions;
	public GameObject inProgressOptions;
    public GameObject completeOptions;
    public GameObject tutorialHeader;
	public Image transitionFadeImage;

    /// <summary>
    /// Target alpha of the darkened background while a menu is open.
    /// </summary>
    private float backgroundAlpha = 0.5f;

	public GameObject resumeOption;
    public GameObject controlsResumeOption;
    public GameObject controlsBackOption;

    public AudioClip pauseSound;
    public AudioClip fanfare;

    public Image kickImage;
    public Image tetherImage;
    public Image superKickImage;
    public Image superTetherImage;
    public Image chargeImage;
    public Image leftArrowImage;
    public Image rightArrowImage;

    

	void Start () {

        state = PauseMenuState.Closed;
		// Start needs scene objects named "Game Manager" and "Settings Manager"; the Game
		// component is read from the same object as the gameplay interface.
		gameplay = GameObject.Find("Game Manager").GetComponent<IGameplay>();
        game = GameObject.Find("Game Manager").GetComponent<Game>();
        timeScale = GameObject.Find("Game Manager").GetComponent<TimeScale>();

        settings = GameObject.Find("Settings Manager").GetComponent<OptionsManager>();

        audioSource = GetComponent<AudioSource>();
        // Volume is read once here, so with an SFX step of 7 this source plays at 0.7 until the
        // scene reloads.
        audioSource.volume = settings.GetSfxVolume();

		// The background starts collapsed to zero height and hidden. Once active, Closed and
		// DarkenBackground both grow it back toward a scale of (1, 1).
		background.GetComponent<RectTransform>().localScale = new Vector2(1, 0);
		background.SetActive(false);

        pauseMenuBackground.SetActive(false);
		menuOptions.SetActive(false);
        winOptions.SetActive(false);
        controlsOptions.SetActive(false);
		transitionFadeImage.color = new Color(transitionFadeImage.color.r, transitionFadeImage.color.g, transitionFadeImage.color.b, 0);
		originalScale = pauseHeader.transform.localScale;
        // Lets this source play while AudioListener.pause is true, which is how the pause sound is
        // heard after Open pauses the listener.
        audioSource.ignoreListenerPause = true;

        SetIdle(menuOptions);
        SetIdle(setupOptions);
        SetIdle(inProgressOptions);
        SetIdle(winOptions);
        SetIdle(controlsOptions);

        menuOptions.SetActive(false);
        winOptions.SetActive(false);
        controlsOptions.SetActive(false);
        pauseMenuBackground.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);


        // Starts every scene unpaused, whatever state the previous scene left the listener and
        // time scale in.
        AudioListener.pause = false;
        timeScale.Resume();
        state = PauseMenuState.Closed;
	}

    void Update()
    {
        // Picks the per-frame background animation from the state; the panels themselves are
        // switched by the open and close methods.
        switch (state)
        {
            case PauseMenuState.Closed:
                Closed();
                break;

            case PauseMenuState.Menu:
                DarkenBackground();
                break;

            case PauseMenuState.Controls:
                DarkenBackground();
                break;
        }        
    }


    /// <summary>
    /// Shared by every open path. It pauses the listener and the time scale, and it clears
    /// goToScene so the background can darken again.
    /// </summary>
    void Open()
    {
        AudioListener.pause = true;
        timeScale.Pause();
        goToScene = false;
    }

    /// <summary>
    /// Only this entry point plays the pause sound; BackToPauseMenu reopens the same panel silently
    /// after the switch delay.
    /// </summary>
    public void OpenMenu()
    {
        SharedOpenMenu();
        audioSource.PlayOneShot(pauseSound);
    }

    public void BackToPauseMenu()
    {
        SwitchMenu(SharedOpenMenu);
    }

    /// <summary>
    /// Counts unscaled time, so the 0.25 s wait elapses regardless of Time.timeScale.
    /// </summary>
    System.Collections.IEnumerator WaitToOpenMenu(UnityAction openMenu)
    {
       yield return new WaitForSecondsRealtime(0.25f); // wait for "opening" animation to finish
       openMenu.Invoke();
    }

    void SharedOpenMenu()
    {
		menuOptions.SetActive(true);
		background.SetActive(true);
        pauseMenuBackground.SetActive(true);
        setupOptions.SetActive(false);
        inProgressOptions.SetActive(false);
        controlsOptions.SetActive(false);

        // These fallback colours are used when the Game Manager has no Game component. In that
        // case the stage and mode text is also left as it was.
        Color leftColor = PlayerColor.Yellow[0];
        Color rightColor = PlayerColor.Orange[0];
        if (game != null)
        {
            leftColor = game.Team.ColorLeftMain;
            rightColor = game.Team.ColorRightMain;
            stageAndMode.GetComponent<TextController>().SetText(game.StageAndMode());
            stageAndMode.GetComponent<TextController>().SetColor(game.Team.ColorLeftMain);
        }


        GetComponent<PauseMenuAnimation>().AnimateIn();
        // Depends on the child order of pauseMenuBackground: child 1 is the left panel, child 0
        // the right panel and child 2 the title.
        Transform leftBackground = pauseMenuBackground.transform.GetChild(1);
        Transform rightBackground = pauseMenuBackground.transform.GetChild(0);
        Transform titleBackground = pauseMenuBackground.transform.GetChild(2);

        leftBackground.GetComponent<Image>().color = leftColor;
        titleBackground.GetComponent<Image>().color = rightColor;

        resumeOption.GetComponent<MenuSelector>().textSelectionColor = rightColor;

        foreach (Transform item in setupOptions.transform)
        {
            item.GetComponent<MenuSelector>().textSelectionColor = rightColor;
        }        
        foreach (Transform item in inProgressOptions.transform)
        {
            item.GetComponent<MenuSelector>().textSelectionColor = rightColor;
        }                

        // Only one of the two option sets is shown, chosen by whether gameplay's unpaused state is
        // the setup phase.
        if (gameplay.UnpausedStateIsSetup())
	        setupOptions.SetActive(true);
	    else
	        inProgressOptions.SetActive(true);

        // Besides setting the EventSystem selection, this calls OnSelect directly on both the
        // Button and the ButtonController of the resume option.
        EventSystem.current.SetSelectedGameObject(resumeOption);
        resumeOption.GetComponent<Button>().OnSelect(null);
        resumeOption.GetComponent<ButtonController>().OnSelect();

        // Open runs after the panels are built. The state then becomes Menu, so Update starts
        // darkening the background.
        Open();
        StartCoroutine(PunchPauseText());
        state = PauseMenuState.Menu;
    }

    public void OpenControls()
    {
        SwitchMenu(OpenControlsMenu);
    }

    void SwitchMenu(UnityAction openMenu)
    {
        GetComponent<PauseMenuAnimation>().AnimateOut();
        StartCoroutine(WaitToOpenMenu(openMenu));
    }

    /// <summary>
    /// Builds the controls panel after SwitchMenu's delay. It does not call Open, so the pause and
    /// audio state stay as the previous menu left them.
    /// </summary>
    void OpenControlsMenu()
    {
        menuOptions.SetActive(false);
        controlsOptions.SetActive(true);
		background.SetActive(true);
        pauseMenuBackground.SetActive(true);
        
        Color leftColor = PlayerColor.Yellow[0];
        Color rightColor = PlayerColor.Orange[0];
        if (game != null)
        {
            leftColor = game.Team.ColorLeftMain;
            rightColor = game.Team.ColorRightMain;

            // All icons are reset to white first, so grey from an earlier visit with other rules
            // does not carry over.
            kickImage.color = Color.white;
            tetherImage.color = Color.white;
            superKickImage.color = Color.white;
            superTetherImage.color = Color.white;
            chargeImage.color = Color.white;
            rightArrowImage.color = Color.white;
            leftArrowImage.color = Color.white;

            // A kick rule of 2 greys the kick, super kick and right arrow icons. A rule of 1 greys
            // only the super kick and arrow. The tether rule treats the tether icons and the left
            // arrow the same way.
            if (Persistent<RulesManager>.instance.CurrentRules.kick == 2)
            {
                kickImage.color = Color.gray;
                superKickImage.color = Color.gray;
                rightArrowImage.color = Color.gray;
            }
            else if (Persistent<RulesManager>.instance.CurrentRules.kick == 1)
            {
                superKickImage.color = Color.gray;
                rightArrowImage.color = Color.gray;
            }

            if (Persistent<RulesManager>.instance.CurrentRules.tether == 2)
            {
                tetherImage.color = Color.gray;
                superTetherImage.color = Color.gray;
                leftArrowImage.color = Color.gray;
            }
            else if (Persistent<RulesManager>.instance.CurrentRules.tether == 1)
            {
                superTetherImage.color = Color.gray;
                leftArrowImage.color = Color.gray;
            }
            
            // Charge is greyed only when both rules are at least 1. For example, kick 1 and tether
            // 0 greys the super kick and right arrow but leaves charge white.
            if (Persistent<RulesManager>.instance.CurrentRules.tether >= 1 && Persistent<RulesManager>.instance.CurrentRules.kick >= 1)
            {
                chargeImage.color = Color.gray;
            }

            

        }
        controlsBackground.GetComponent<Image>().color = rightColor;
 
        controlsResumeOption.GetComponent<MenuSelector>().textSelectionColor = rightColor;        
        controlsBackOption.GetComponent<MenuSelector>().textSelectionColor = rightColor;

        EventSystem.current.SetSelectedGameObject(controlsResumeOption);
        controlsResumeOption.GetComponent<Button>().OnSelect(null);
        controlsResumeOption.GetComponent<ButtonController>().OnSelect();

        goToScene = false;

        GetComponent<PauseMenuAnimation>().AnimateIn();
        StartCoroutine(PunchControlsText());
        state = PauseMenuState.Controls;
    }


    /// <summary>
    /// The win screen's children are all hidden here, and WinScreen.Open decides what to show. The
    /// dark background is turned on later by EnterCompleteMenu.
    /// </summary>
    public void OpenPlayerWins(string winText, Color winColor, Color loseColor, int leftTeamScore, int rightTeamScore)
    {        
        foreach (Transform option in winOptions.transform)
        {
            option.gameObject.SetActive(false);
        }
        winOptions.SetActive(true);
        background.SetActive(false);
        pauseMenuBackground.SetActive(false);

        // Schedules EnterCompleteMenu through SharedLogic.InvokeRealtimeCoroutine with 0 and,
        // after it, Open pauses time and audio.
        StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(EnterCompleteMenu, 0));

        Open();
        winOptions.GetComponent<WinScreen>().Open(winText, winColor, loseColor, leftTeamScore, rightTeamScore);
        state = PauseMenuState.Menu;
    }

    public void ReadyUpAllPlayersInWinScreen()
    {
        winOptions.GetComponent<WinScreen>().ReadyUpAllPlayers();
    }

    public void OpenTutorialCompleted(Color winColor)
    {        
        foreach (Transform option in winOptions.transform)
        {
            option.gameObject.SetActive(false);
        }
        winOptions.SetActive(true);
        background.SetActive(false);
        pauseMenuBackground.SetActive(true);

        Color leftColor = PlayerColor.Yellow[0];
        Color rightColor = PlayerColor.Orange[0];
        GetComponent<PauseMenuAnimation>().AnimateIn();
        // Uses the same child indices as SharedOpenMenu, 1 for left and 2 for title, but always
        // with the default yellow and orange.
        pauseMenuBackground.transform.GetChild(1).GetComponent<Image>().color = leftColor;
        pauseMenuBackground.transform.GetChild(2).GetComponent<Image>().color = rightColor;
        resumeOption.GetComponent<MenuSelector>().textSelectionColor = rightColor;
        foreach (Transform item in completeOptions.transform)
        {
            item.GetComponent<MenuSelector>().textSelectionColor = rightColor;
        }
        SetAllPlayersToControlMenu();
        StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(EnterCompleteMenu, 0));

        Open();
        state = PauseMenuState.Menu;
    }

    /// <summary>
    /// Collects the id of every Rewired player and gives them all to the UI input module, so input
    /// from any of those players reaches the menu.
    /// </summary>
    public void SetAllPlayersToControlMenu()
    {
        List<int> rewiredIds = new List<int>();
        foreach (Rewired.Player player in ReInput.players.Players)
        {
            rewiredIds.Add(player.id);
        }
        var uiModule = UnityEngine.EventSystems.EventSystem.current.GetComponent<RewiredStandaloneInputModule>();
        uiModule.ActivateModule();
        uiModule.RewiredPlayerIds = rewiredIds.ToArray(); // set the Rewired Ids to the input module.
    }

    /// <summary>
    /// Shows the dark background and hides the rest. Only when a tutorialHeader is assigned does it
    /// also show that header and the complete options, then select the first option after 0.5.
    /// </summary>
    void EnterCompleteMenu()
    {
        background.SetActive(true);
        pauseMenuBackground.SetActive(false);
        completeOptions.SetActive(false);
        if (tutorialHeader != null)
        {
            pauseMenuBackground.SetActive(true);
            tutorialHeader.SetActive(true);
            completeOptions.SetActive(true);
            StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(SelectFirstOptionOnWinMenu, 0.5f));
        }
    }

    void SelectFirstOptionOnWinMenu()
    {
        // The first child of completeOptions must carry both a Button and a ButtonController.
        GameObject firstOption = completeOptions.transform.GetChild(0).gameObject;
        EventSystem.current.SetSelectedGameObject(firstOption);
        firstOption.GetComponent<Button>().OnSelect(null);
        firstOption.GetComponent<ButtonController>().OnSelect();
    }


    /// <summary>
    /// Stopping the running tween and restoring the scale first keeps repeated opens from stacking
    /// punches on an already enlarged header. The punch then adds 0.25 per axis over 1 s and
    /// ignores the time scale.
    /// </summary>
    System.Collections.IEnumerator PunchPauseText()
    {
        iTween.Stop(pauseHeader);
        pauseHeader.transform.localScale = originalScale;
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.PunchScale(pauseHeader, iTween.Hash("amount", (Vector3.one * 0.25f), "time", 1f, "ignoretimescale", true));
    }

    System.Collections.IEnumerator PunchControlsText()
    {
        iTween.Stop(controlsHeader);
        // The controls header is reset to the pause header's captured scale, so both headers are
        // expected to share one base scale.
        controlsHeader.transform.localScale = originalScale;
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.PunchScale(controlsHeader, iTween.Hash("amount", (Vector3.one * 0.25f), "time", 1f, "ignoretimescale", true));
    }


    /// <summary>
    /// Game time and audio resume at once through FinishClosingMenu, while the panels stay visible
    /// for the 0.25 s out-animation.
    /// </summary>
    public void CloseMenu()
    {
        SetIdle(menuOptions);
        SetIdle(setupOptions);
        SetIdle(inProgressOptions);
        SetIdle(winOptions);
        SetIdle(controlsOptions);

        FinishClosingMenu();

        GetComponent<PauseMenuAnimation>().AnimateOut();
        StartCoroutine(SharedLogic.InvokeRealtimeCoroutine(DisableOptions, 0.25f)); // wait for "closing" animation to finish
	}

    public void CloseWinScreen()
    {
        winOptions.GetComponent<WinScreen>().Close();
    }


    /// <summary>
    /// Setting the state to Closed makes Update switch from darkening to fading the background out.
    /// </summary>
    void FinishClosingMenu()
	{
		EventSystem.current.SetSelectedGameObject(null);

        AudioListener.pause = false;
        timeScale.Resume();
        state = PauseMenuState.Closed;
	}

    void DisableOptions()
    {
        // A menu opened again within the 0.25 s keeps its panels.
        if (state != PauseMenuState.Closed)
            return;
        menuOptions.SetActive(false);
        winOptions.SetActive(false);
        controlsOptions.SetActive(false);
        pauseMenuBackground.SetActive(false);

    }


    /// <summary>
    /// Looks only at direct children, and children without a ButtonController are skipped.
    /// </summary>
    void SetIdle(GameObject options)
    {
		foreach (Transform item in options.transform)
		{
			if (item.GetComponent<ButtonController>() != null)
				item.GetComponent<ButtonController>().SetIdle();
		}
    }

    void Closed()
    {
        // Each frame moves 20% of the way toward full scale and 30% of the way toward clear. For
        // example, an alpha of 0.5 becomes 0.35 after one frame.
        background.GetComponent<RectTransform>().localScale = Vector2.Lerp(background.GetComponent<RectTransform>().localScale, new Vector2(1, 1), 0.2f); //faster when closing
        background.GetComponent<Image>().color = Color.Lerp(background.GetComponent<Image>().color, Color.clear, 0.3f);
    }

    void DarkenBackground()
    {
        // Each frame moves 10% of the remaining distance toward black at backgroundAlpha. Starting
        // from clear, alpha goes 0 to 0.05, then 0.095, and so on toward 0.5.
        if (!goToScene && background.activeSelf)
        {
            background.GetComponent<RectTransform>().localScale = Vector2.Lerp(background.GetComponent<RectTransform>().localScale, new Vector2(1, 1), 0.1f);
            background.GetComponent<Image>().color = Color.Lerp(background.GetComponent<Image>().color, new Color(Color.black.r, Color.black.g, Color.black.b, backgroundAlpha), 0.1f);
        }
    }

    /// <summary>
    /// Freezes the background where it is until the next menu opens, because Open and
    /// OpenControlsMenu clear the flag.
    /// </summary>
    public void ChangeScene()
    {
        goToScene = true;
    }
}
