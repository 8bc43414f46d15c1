/*
 * Shows one player's end-of-match stats card on the win screen and handles that player's ready-up
 * input. SetPlayerStats fills in the text, colors and Rewired player from a PlayerStats component
 * and resets the card to not ready. Update then reads that player's input only while the game is
 * paused on a win state, nudging and pulsing the card and driving the ready-up prompt. A short
 * press of Ready Up calls ReadyUp for this card, while a 1.5 s hold asks the PauseMenu to ready
 * every player. All motion uses unscaled time, so it runs during the pause.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class PlayerStatsDisplay : MonoBehaviour
{
    /* Public variables */
    public Image outer;
    public Text playerName;
    public TextController mainStats; // Goals / Saves
    public TextController extraStats; // All other stats
    public GameObject ready;
    public GameObject notReady;

    /* Private variables */
    private Rewired.Player player;
    
    private Game game;
    private PauseMenu pauseMenu;
    private Vector3 originalPosition;
    RectTransform rectTransform;

    private bool acceptInput; // Should the player be able to accept input.

    private bool isReady;
    public bool IsReady { get { return isReady; } set { isReady = value; } }

    private bool notReadyIsShaking;
    private Vector3 notReadyShakeScale;
    /// <summary>
    /// Multiplier on the shake lerp speed; it grows by one at each swing, so every swing is faster
    /// than the one before.
    /// </summary>
    private int notReadyShakeInterval = 1;

    /* Functions */
    void Awake()
    {
        // Get access to pause objects.
        game = GameObject.Find("Game Manager").GetComponent<Game>();
        // Both lookups go by scene object name; if either object is missing, GetComponent is
        // called on null and Awake throws.
        pauseMenu = GameObject.Find("Pause Canvas").GetComponent<PauseMenu>();

        // Set original position.
        rectTransform = GetComponent<RectTransform>();
        // Rest position that Update keeps pulling the card back toward.
        originalPosition = rectTransform.localPosition;
    }

    void Update()
    {
        float horizontal = 0, vertical = 0; // Used on certain pause menu screens.
        // These defaults are rebuilt every frame, so without input the card drifts back to rest. A
        // Kick or Tether press raises scaleFactor to 1.35 for that frame only, so the card swells
        // briefly and then eases back to 1.
        float scaleFactor = 1f;
        float maxTilt = 6f;
        float speed = 10f;

        // Only allow input on selections when pause is on the win screen state.
        if (game.UnpauseState == Game.GameState.Player1Wins && game.State == Game.GameState.Paused ||
            game.UnpauseState == Game.GameState.Player2Wins && game.State == Game.GameState.Paused)
        {
            // Get player input.
            if (player != null && !isReady)
            {
                // Horizontal and vertical movement
                horizontal = player.GetAxis("UIHorizontal");
                // The axis values set the tilt target below; a Jump press overrides vertical to 4,
                // a target 24 units (6 × 4) above rest for that one frame.
                vertical = player.GetAxis("UIVertical");

                // Extra vertical movements.
                if (player.GetButtonDown("Jump")) vertical = 4f;

                // Selection
                if (player.GetButtonDown("Kick") || player.GetButtonDown("Tether")) scaleFactor = 1.35f;

                // Ready Up
                if (player.GetButtonDown("Ready Up")) { notReadyIsShaking = true; notReadyShakeScale = Vector3.one * 1.2f; notReadyShakeInterval = 1; }
                
                // Order matters here. The 1.5 s hold is tested first and stays true on every frame
                // the button is held past it. A release after at least 0.25 s only stops the
                // shake, and only a quicker release reaches ReadyUp.
                if (player.GetButtonTimedPress("Ready Up", 1.5f)) { pauseMenu.ReadyUpAllPlayersInWinScreen(); notReady.transform.localScale = Vector3.one; } 
                else if (player.GetButtonTimedPressUp("Ready Up", 0.25f)) { notReadyIsShaking = false; }
                else if (player.GetButtonUp("Ready Up"))
                {
                    iTween.Stop(notReady);
                    ReadyUp();
                }
            }
        }
        
        // Positioning
        Vector3 newPosition = Vector3.Lerp(rectTransform.localPosition, new Vector3(originalPosition.x + maxTilt * horizontal, originalPosition.y + maxTilt * vertical), speed * Time.unscaledDeltaTime);
        // The lerp factor is 10 × unscaledDeltaTime, so at 60 fps the card covers about a sixth of
        // the remaining gap each frame.
        rectTransform.localPosition = newPosition;

        // Scaling
        Vector3 newScale = Vector3.Lerp(rectTransform.localScale, Vector3.one * scaleFactor, speed * Time.unscaledDeltaTime);
        rectTransform.localScale = newScale;

        // Not ready shaking.
        if (notReadyIsShaking)
        {
            // The lerp factor is unscaledDeltaTime × interval: about 0.017 at 60 fps on the first
            // swing and 0.05 after two direction changes.
            notReady.transform.localScale = Vector3.Lerp(notReady.transform.localScale, notReadyShakeScale, Time.unscaledDeltaTime * notReadyShakeInterval);
            
            // Change which direction we are lerping to when we are close enough.
            if (notReadyShakeScale != Vector3.one && Vector3.Distance(notReady.transform.localScale, (Vector3.one * 1.2f)) < 0.1f)
            {
                // The swing reverses once the scale is within 0.1 of 1.2×; the branch below does
                // the same near normal scale.
                notReadyShakeScale = Vector3.one;
                notReadyShakeInterval++;
            }
            else if (notReadyShakeScale == Vector3.one && Vector3.Distance(notReady.transform.localScale, Vector3.one) < 0.1f)
            {
                notReadyShakeScale = Vector3.one * 1.2f;
                notReadyShakeInterval++;
            }
        }
    }

    // Ready up the player, and enable their controls on pause screens.
    public void ReadyUp()
    {
        notReadyIsShaking = false;
        isReady = true;
        ready.SetActive(true);
        notReady.SetActive(false);
        ready.transform.localScale = Vector3.one;
        // Starting from scale 1 each time makes repeated calls replay the same elastic growth to
        // 1.25.
        iTween.ScaleTo(ready, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.25f, "easetype", iTween.EaseType.easeOutElastic, "ignoretimescale", true)); // Blink ready to indicate ready up!
    }

    public void SetPlayerStats(PlayerStats playerStats)
    {
        PlayerController controller = playerStats.GetComponent<PlayerController>();

        // Set text & colors.
        playerName.text = string.Format("PLAYER {0}", controller.JerseyNumber);
        outer.color = controller.TeamColor();

        // Set references.
        player = controller.Player;

        // Set stats.
        mainStats.SetText(string.Format("{0} GOAL{1}\n{2} SAVE{3}", playerStats.Goals,               playerStats.Goals               != 1 ? "S" : string.Empty,
                                                                    playerStats.Saves,               playerStats.Saves               != 1 ? "S" : string.Empty));
        // Goals 1 and Saves 0 above give 1 GOAL and 0 SAVES. Each optional line below carries its
        // own trailing newline, so any subset of them stacks ahead of the fixed lines.
        string optionalStats = string.Empty;
        if (playerStats.ShowNormalKick()) optionalStats += string.Format("{0} KICK{1}\n", playerStats.Kicks, MakePlural(playerStats.Kicks, "S"));
        if (playerStats.ShowSuperKick())
        {
            optionalStats += string.Format("{0} SUPER KICK{1}\n", playerStats.SuperKicks, MakePlural(playerStats.SuperKicks, "S"));
            optionalStats += string.Format("{0} COUNTER{1}\n",    playerStats.Counters,   MakePlural(playerStats.Counters,   "S"));
        }
        if (playerStats.ShowNormalTether()) optionalStats += string.Format("{0} TETHER TIME\n", TimeToString(playerStats.TetherTime));
        if (playerStats.ShowSuperTether())  optionalStats += string.Format("{0} SUPER TETHER{1}\n", playerStats.SuperTethers, MakePlural(playerStats.SuperTethers, "S"));
        if (game.ShieldEnabled) optionalStats += string.Format("{0} SHIELD BREAK{1}\n", playerStats.ShieldBreaks, MakePlural(playerStats.ShieldBreaks, "S"));
        extraStats.SetText(string.Format("{0}{1} SANDWICH{2}\n{3} BALL CLASH{4}\n{5} AIR TIME\n{6} WALL TIME\n",
                                                                    optionalStats,                           
                                                                    playerStats.Sandwiches,      MakePlural(playerStats.Sandwiches,      "ES"),
                                                                    playerStats.BallClashes,     MakePlural(playerStats.BallClashes,     "ES"),
                                                                    TimeToString(playerStats.AirTime),      TimeToString(playerStats.WallTime)));

        // Reset other miscellaneous values.
        notReady.SetActive(true);
        // Resetting these here rearms the ready-up flow each time new stats are shown.
        ready.SetActive(false);
        acceptInput = true;
        isReady = false;
    }

    private string MakePlural(int count, string plural)
    {
        // Zero counts as plural, so only a count of exactly 1 drops the suffix.
        return (count != 1) ? plural : string.Empty;
    }

    public static string TimeToString(float time)
    {
        // Truncates to whole seconds before splitting, so 125.7 becomes 125 and shows as 2:05;
        // minutes are not wrapped, so 3725 gives 62:05.
        return string.Format("{0:0}:{1:00}", (int)time / 60, (int)time % 60);
    }
}
