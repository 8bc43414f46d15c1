/*
 * Runs the end-of-match results screen. Open stores scores and colors, recolors the option
 * buttons, resets both stats panels and starts a coroutine. The coroutine slides in the flags and
 * time text, drops and bounces a crown on the winner, closes the flags and raises the stats
 * panels. Update waits until both panels are ready, then slides in the options and hands the
 * players to the menu; Close tweens everything off screen. Every tween ignores time scale and
 * every wait is realtime, so the sequence runs while the game is paused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour {
    public Text leftTeamMenuScore;
    public Text leftTeamName;
    public Text rightTeamMenuScore;
    public Text rightTeamName;
    public StatsDisplay leftTeamStats;
    public StatsDisplay rightTeamStats;
    public Image leftCrown;
    public Image rightCrown;
    public GameObject score;
    public GameObject timeExpired;
    public GameObject leftFlag;
    public GameObject rightFlag;
    public GameObject completeOptions;
    public PauseMenu pauseMenu;
    private int leftTeamScore;
    private int rightTeamScore;
    /// <summary>
    /// Latches the options reveal in Update so it happens once per Open; Open clears it.
    /// </summary>
    private bool isReady;
    private Color winColor;
    private Color loseColor;
    private Game game;
    /// <summary>
    /// These layout positions are captured in Awake, before any tween moves the objects, and the
    /// slide-ins return to them.
    /// </summary>
    private Vector3 leftFlagOriginalPosition;
    private Vector3 rightFlagOriginalPosition;
    private Vector3 timeOriginalPosition;
    private Vector3 leftTeamStatsOriginalPosition;
    private Vector3 rightTeamStatsOriginalPosition;
    private Vector3 completeOptionsOriginalPosition;
    /// <summary>
    /// Only leftCrown's height is stored, and it is used for whichever crown wins.
    /// </summary>
    private float crownOriginalYPosition;

    void Awake() {
        completeOptions.SetActive(false);
        // The Game is looked up by object name "Game Manager".
        game = GameObject.Find("Game Manager").GetComponent<Game>();
        leftFlagOriginalPosition = leftFlag.transform.localPosition;
        rightFlagOriginalPosition = rightFlag.transform.localPosition;
        timeOriginalPosition = timeExpired.transform.localPosition;
        leftTeamStatsOriginalPosition = leftTeamStats.transform.localPosition;
        rightTeamStatsOriginalPosition = rightTeamStats.transform.localPosition;
        completeOptionsOriginalPosition = completeOptions.transform.localPosition;
        crownOriginalYPosition = leftCrown.transform.localPosition.y;
    }

    void Update()
    {
        // Fires on the first frame after Open on which both stats panels report ready.
        if(leftTeamStats.IsReady() && rightTeamStats.IsReady() && !isReady)
        {
            completeOptions.SetActive(true);
            // Drops the options 1000 units below their layout spot so the tween slides them up;
            // the new Vector3 has z 0.
            completeOptions.transform.localPosition = new Vector3(completeOptions.transform.localPosition.x, completeOptions.transform.localPosition.y - 1000);
            iTween.MoveTo(completeOptions, iTween.Hash(
                "position", completeOptionsOriginalPosition,
                "time", 0.5f,
                "ignoretimescale", true,
                "islocal", true));
            // The first child button is selected through the EventSystem, through its Button's
            // OnSelect with null event data, and through ButtonController.OnSelect.
            GameObject button = completeOptions.transform.GetChild(0).gameObject;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(button);
            button.GetComponent<Button>().OnSelect(null);
            button.GetComponent<ButtonController>().OnSelect();
            pauseMenu.SetAllPlayersToControlMenu();
            isReady = true;
        }
    }

    public void Open(string winText, Color winColor, Color loseColor, int leftTeamScore, int rightTeamScore) {
        this.winColor = winColor;
        this.loseColor = loseColor;
        this.leftTeamScore = leftTeamScore;
        this.rightTeamScore = rightTeamScore;

        // Every child of completeOptions must carry a MenuSelector. Bars and unselected text take
        // the winner's color; selected text is black.
        foreach (Transform child in completeOptions.transform) {
            child.GetComponent<MenuSelector>().textSelectionColor = Color.black;
            child.GetComponent<MenuSelector>().barSelectionColor = winColor;
            child.GetComponent<MenuSelector>().textUnselectedColor = winColor;
        }
        

        leftTeamStats.Reset();
        rightTeamStats.Reset();
        // Re-arms the reveal in Update for this Open.
        isReady = false;

        SetupScreen();
    }

    public void ReadyUpAllPlayers() {
        leftTeamStats.ReadyUp();
        rightTeamStats.ReadyUp();
    }

    private void SetupScreen() {
        completeOptions.SetActive(false);
        // completeOptions stays hidden until Update reveals it.
        StartCoroutine(SetupScreenHack());
    }

    private IEnumerator SetupScreenHack() {
        //this hack helps time close flags not doing anything
        //It stops any tweening on the missing objects
        iTween.Stop(leftTeamMenuScore.gameObject);
        iTween.Stop(rightTeamMenuScore.gameObject);
        iTween.Stop(score);
        iTween.Stop(timeExpired);
        iTween.Stop(leftCrown.gameObject);
        iTween.Stop(rightCrown.gameObject);
        iTween.Stop(leftFlag.gameObject);
        iTween.Stop(rightFlag.gameObject);
        yield return new WaitForSecondsRealtime(0.01f);

        //set up game objects

        leftTeamMenuScore.gameObject.SetActive(true);
        rightTeamMenuScore.gameObject.SetActive(true);
        score.gameObject.SetActive(true);
        timeExpired.SetActive(true);

        leftCrown.gameObject.SetActive(false);
        rightCrown.gameObject.SetActive(false);

        leftFlag.SetActive(true);
        rightFlag.SetActive(true);

        //team colors and names
        if (rightTeamScore > leftTeamScore) {
            // Child 1 of each flag holds the image that is tinted.
            leftFlag.transform.GetChild(1).GetComponent<Image>().color = loseColor;
            rightFlag.transform.GetChild(1).GetComponent<Image>().color = winColor;
            rightTeamName.text = PlayerColor.GetColorName(winColor);
            leftTeamName.text = PlayerColor.GetColorName(loseColor);
        }
        else {
            leftFlag.transform.GetChild(1).GetComponent<Image>().color = winColor;
            rightFlag.transform.GetChild(1).GetComponent<Image>().color = loseColor;
            rightTeamName.text = PlayerColor.GetColorName(loseColor);
            leftTeamName.text = PlayerColor.GetColorName(winColor);
        }

        //scores
        leftTeamMenuScore.text = leftTeamScore.ToString();
        rightTeamMenuScore.text = rightTeamScore.ToString();

        // When there is no time limit, only the formatted game time is shown; otherwise " LEFT" is
        // appended.
        string timeLeftSuffix = game.NoTimeLimit ? string.Empty : " LEFT";
        timeExpired.GetComponent<TextController>().SetText(GameTimer.TimeToString(game.GameTime, false) + timeLeftSuffix);

        //put them off screen for use
        leftFlag.transform.localPosition = new Vector3(-1000, 0);
        rightFlag.transform.localPosition = new Vector3(1000, 0);
        timeExpired.transform.localPosition = new Vector3(0, -1000);

        //move them back onto the screen
        iTween.MoveTo(leftFlag, iTween.Hash(
            "position", new Vector3(leftFlagOriginalPosition.x, 0f),
            "time", 0.5f,
            "ignoretimescale", true,
            "islocal", true));

        iTween.MoveTo(rightFlag, iTween.Hash(
            "position", new Vector3(rightFlagOriginalPosition.x, 0f),
            "time", 0.5f,
            "ignoretimescale", true,
            "islocal",true));

        // Flags return to their stored x but y 0, and the time text to y -112.5; the closing
        // tweens later use the full stored positions.
        iTween.MoveTo(timeExpired, iTween.Hash(
            "position", new Vector3(timeOriginalPosition.x, -112.5f),
            "time", 0.5f,
            "ignoretimescale", true,
            "islocal", true));

        // The slide-ins take 0.5 s, so the remaining 0.75 s holds the open flags before the crown
        // appears.
        yield return new WaitForSecondsRealtime(1.25f);

        //activate only the crown and crown score we need
        GameObject activatedCrown = null;
        GameObject winnerScore = null;
        // Same tie rule as the colors: on equal scores the left crown and score are used.
        if (rightTeamScore > leftTeamScore) {
            rightCrown.gameObject.SetActive(true);
            activatedCrown = rightCrown.gameObject;

            winnerScore = rightTeamMenuScore.gameObject;
        }
        else {
            leftCrown.gameObject.SetActive(true);
            activatedCrown = leftCrown.gameObject;
            winnerScore = leftTeamMenuScore.gameObject;
        }

        //color the crown
        iTween.Stop(activatedCrown);
        activatedCrown.GetComponent<Image>().color = winColor;

        // Rest position uses the crown's current x and the y stored in Awake, so a crown left
        // mid-bob still lands at the right height.
        Vector3 crownOriginalPosition = new Vector3(activatedCrown.transform.localPosition.x, crownOriginalYPosition);
        Vector3 scoreOriginalPosition = winnerScore.transform.localPosition;
        // The crown starts 200 units above its rest position, and easeInQuint makes it speed up as
        // it falls.
        activatedCrown.transform.localPosition = new Vector3(activatedCrown.transform.localPosition.x, activatedCrown.transform.localPosition.y + 200);

        iTween.MoveTo(activatedCrown, iTween.Hash(
            "position", crownOriginalPosition,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeInQuint,
            "ignoretimescale", true,
            "islocal", true));

        yield return new WaitForSecondsRealtime(0.5f);

        // Impact bounce: the score dips 12 units and the crown 18 over 0.25 s, and both go back in
        // the step after the 0.3 s wait.
        iTween.MoveTo(winnerScore, iTween.Hash(
            "position", new Vector3(scoreOriginalPosition.x, scoreOriginalPosition.y - 12),
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutBack,
            "ignoretimescale", true,
            "islocal", true));

        iTween.MoveTo(activatedCrown, iTween.Hash(
            "position", new Vector3(crownOriginalPosition.x,  crownOriginalPosition.y - 18),
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutBack,
            "ignoretimescale", true,
            "islocal", true));

        yield return new WaitForSecondsRealtime(0.3f);

        iTween.MoveTo(winnerScore, iTween.Hash(
            "position", scoreOriginalPosition,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInQuint,
            "ignoretimescale", true,
            "islocal", true));

        iTween.MoveTo(activatedCrown, iTween.Hash(
            "position", crownOriginalPosition,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInQuint,
            "ignoretimescale", true,
            "islocal", true));

        // Holds the crowned result for 1.5 s before closing the flags.
        yield return new WaitForSecondsRealtime(1.5f);

        //close the flags
        iTween.MoveTo(leftFlag.gameObject, iTween.Hash(
            "position", leftFlagOriginalPosition,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuint,
            "ignoretimescale", true,
            "islocal", true));

        iTween.MoveTo(rightFlag.gameObject, iTween.Hash(
            "position", rightFlagOriginalPosition,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuint,
            "ignoretimescale", true,
            "islocal", true));

        // The time text returns to its Awake position rather than the -112.5 row.
        iTween.MoveTo(timeExpired, iTween.Hash(
            "position", timeOriginalPosition,
            "time", 0.5f,
            "ignoretimescale", true,
            "islocal", true));

        // Stats panels are activated, dropped 1000 units, and tweened up; UpdateStats runs as soon
        // as the tweens start.
        leftTeamStats.gameObject.SetActive(true);
        rightTeamStats.gameObject.SetActive(true);

        leftTeamStats.transform.localPosition = new Vector3(leftTeamStats.transform.localPosition.x, leftTeamStats.transform.localPosition.y - 1000);
        rightTeamStats.transform.localPosition = new Vector3(rightTeamStats.transform.localPosition.x, rightTeamStats.transform.localPosition.y - 1000);

        iTween.MoveTo(leftTeamStats.gameObject, iTween.Hash(
            "position", leftTeamStatsOriginalPosition,
            "time", 0.5f,
            "ignoretimescale", true,
            "islocal", true));

        iTween.MoveTo(rightTeamStats.gameObject, iTween.Hash(
            "position", rightTeamStatsOriginalPosition,
            "time", 0.5f,
            "ignoretimescale", true,
            "islocal", true));

        leftTeamStats.UpdateStats();
        rightTeamStats.UpdateStats();

        yield return new WaitForSecondsRealtime(0.5f);

        // An endless ping-pong of 1.25 units every 0.5 s on the winner's crown; it runs until
        // iTween.Stop is called on the crown, which the next Open does.
        iTween.MoveBy(activatedCrown, iTween.Hash(
            "y", 1.25f, "easeType", iTween.EaseType.easeInOutQuad, "loopType", "pingPong", "time", 0.5f,
            "ignoretimescale", true,
            "islocal", true));
    }

    /// <summary>
    /// Slides the flags, time text, stats panels and options 1000 units out from where they are
    /// now, over 0.75 s. Nothing is deactivated, and the crowns and scores get no tween here.
    /// </summary>
    public void Close() {
        iTween.MoveTo(leftFlag, iTween.Hash(
            "position", new Vector3(leftFlag.transform.localPosition.x - 1000, leftFlag.transform.localPosition.y),
            "time", 0.75f,
            "ignoretimescale", true,
            "islocal", true,
            "easetype", iTween.EaseType.easeInQuint));

        iTween.MoveTo(rightFlag, iTween.Hash(
            "position", new Vector3(rightFlag.transform.localPosition.x + 1000, rightFlag.transform.localPosition.y),
            "time", 0.75f,
            "ignoretimescale", true,
            "islocal", true,
            "easetype", iTween.EaseType.easeInQuint));

        iTween.MoveTo(timeExpired, iTween.Hash(
            "position", new Vector3(timeExpired.transform.localPosition.x, -1000),
            "time", 0.75f,
            "ignoretimescale", true,
            "islocal", true,
            "easetype", iTween.EaseType.easeInQuint));

        iTween.MoveTo(leftTeamStats.gameObject, iTween.Hash(
            "position", new Vector3(leftTeamStats.gameObject.transform.localPosition.x, -1000),
            "time", 0.75f,
            "ignoretimescale", true,
            "islocal", true,
            "easetype", iTween.EaseType.easeInQuint));

        iTween.MoveTo(rightTeamStats.gameObject, iTween.Hash(
            "position", new Vector3(rightTeamStats.gameObject.transform.localPosition.x, -1000),
            "time", 0.75f,
            "ignoretimescale", true,
            "islocal", true,
            "easetype", iTween.EaseType.easeInQuint));

        iTween.MoveTo(completeOptions, iTween.Hash(
            "position", new Vector3(completeOptions.transform.localPosition.x, -1000),
            "time", 0.75f,
            "ignoretimescale", true,
            "islocal", true,
            "easetype", iTween.EaseType.easeInQuint));
    }
}
