/*
 * Maintains left and right player teams and their main colours during setup. While the game is in
 * Setup, Update puts each unreadied player on the right team if they stand at positive x and on
 * the left otherwise, then lets unreadied players cycle their team's colour with the Color Left
 * and Color Right buttons, skipping the opposing team's colour. Each player is given the first
 * shade of their team colour and the goals are repainted to match. AssignPositions later copies
 * spawn points to players by their index within their team list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Team : MonoBehaviour {
    private Game game;
    private Menu menu;
    private List<PlayerController> players;
    private List<GameObject> leftTeam;
    public List<GameObject> LeftTeam { get { return leftTeam; } }
    private List<GameObject> rightTeam;
    public List<GameObject> RightTeam { get { return rightTeam; } }

    public Color ColorLeftMain { get; set; }
    private Color colorLeftMainOriginal;
    public Color ColorRightMain { get; set; }
    private Color colorRightMainOriginal;

    private Goal goalLeft;
    private Goal goalRight;

    private List<Color> colorList;

    public List<Transform> leftTeamSpawnPoints;
    public List<Transform> rightTeamSpawnPoints;

    private readonly float radius = 25f;
    private readonly float distanceBetweenPlayers = 17.5f;
    private readonly float yPositionPlayer = -31.25f;
    private readonly float scoreOpacity = 0.7f;

    public bool OnTeam(GameObject player) {
        return leftTeam.Contains(player) || rightTeam.Contains(player);
    }

    public bool OnLeftTeam(GameObject player) {
        return leftTeam.Contains(player);
    }

    public bool OnRightTeam(GameObject player) {
        return rightTeam.Contains(player);
    }

    /// <summary>
    /// Any player not on the right team, including one on no team, reports Left.
    /// </summary>
    public Game.Side OnWhichTeam(GameObject player) {
        if (OnRightTeam(player))
            return Game.Side.Right;
        return Game.Side.Left;
    }

    void Start () {
        game = GetComponent<Game>();
        menu = GameObject.Find("Menu Manager").GetComponent<Menu>();
        goalLeft = GameObject.Find("Goal Left").GetComponent<Goal>();
        goalRight = GameObject.Find("Goal Right").GetComponent<Goal>();
        // The team lists are created here, so the membership queries above fail if called before
        // Start.
        leftTeam = new List<GameObject>();
        rightTeam = new List<GameObject>();
        colorList = PlayerColor.GetColorList();
        ColorLeftMain = menu.LeftColor;
        colorLeftMainOriginal = ColorLeftMain;
        ColorRightMain = menu.RightColor;
        colorRightMainOriginal = ColorRightMain;

        goalLeft.Color = ColorLeftMain;
        goalRight.Color = ColorRightMain;
    }

    void Update () {
        // The player list is refreshed every frame, so AssignPositions uses whatever the last
        // Update saw.
        players = game.Players();
        if (game.State == Game.GameState.Setup) {
            AssignPlayersToTeams();
            ChangeColors();
        }
    }

    public Color MainColor(GameObject player) {
        if (leftTeam.Contains(player))
            return ColorLeftMain;
        return ColorRightMain;
    }

    /// <summary>
    /// Returns -25 when the left team is no larger than the right, so ties go left; otherwise +25.
    /// </summary>
    public float ChooseSide() {
        if (leftTeam.Count <= rightTeam.Count)
            return -radius;
        return radius;
    }

    void ChangeColors() {
        goalLeft.Color = ColorLeftMain;
        goalRight.Color = ColorRightMain;

        foreach (var player in leftTeam) {
            // SwitchColors may change the team colour, and AssignColor then applies the possibly
            // new colour to this player straight away.
            SwitchColors(player, ColorLeftMain, ColorRightMain);
            AssignColor(ColorLeftMain, leftTeam, player);
        }

        foreach (var player in rightTeam) {
            SwitchColors(player, ColorRightMain, ColorLeftMain);
            AssignColor(ColorRightMain, rightTeam, player);
        }
    }

    void SwitchColors(GameObject player, Color mainColor, Color oppositeMainColor) {
        var controller = player.GetComponent<PlayerController>();
        var playerInput = controller.Player;

        // Colour changes are allowed only for a player who isn't readied up and has an input
        // device, and only while colour-blind mode is off.
        if (!controller.ReadiedUp && playerInput != null && !Persistent<OptionsManager>.instance.colorBlind) {
            // An index of -1 means the team colour isn't in the palette; four-player games still
            // proceed, two-player games do not.
            int currentIndex = colorList.FindIndex(c => c.Equals(mainColor));

            if (game.IsFourPlayer || (game.IsTwoPlayer && currentIndex != -1)) {
                var nextColor = new Color();
                bool foundNextColor = false;
                int nextColorIndex = currentIndex - 1;

                // Walks leftward from the neighbouring index, wrapping from -1 to the last entry,
                // until a colour differing from the opponent's is found or the walk reaches the
                // current index. With seven colours, current 0 and opponent at 6: start at -1,
                // wrap to 6, skip it, take 5.
                if (playerInput.GetButtonDown("Color Left")) {
                    while (!foundNextColor && nextColorIndex != currentIndex) {
                        if (nextColorIndex <= -1) 
                            nextColorIndex = colorList.Count - 1;
                        FindNextColor(colorList, oppositeMainColor, nextColorIndex, out foundNextColor, out nextColor);
                        nextColorIndex--;
                    }
                }
                else if (playerInput.GetButtonDown("Color Right")) {
                    // The same walk to the right, wrapping past the end to 0; for example current
                    // 6 with the opponent at 0 skips 0 and takes 1.
                    nextColorIndex = currentIndex + 1;

                    while (!foundNextColor && nextColorIndex != currentIndex) {
                        if (nextColorIndex >= colorList.Count)
                            nextColorIndex = 0;
                        FindNextColor(colorList, oppositeMainColor, nextColorIndex, out foundNextColor, out nextColor);
                        nextColorIndex++;
                    }
                }

                // Nothing changes on a frame where neither colour button was pressed.
                if (foundNextColor) {
                    if (leftTeam.Contains(player))
                        ColorLeftMain = nextColor;
                    else
                        ColorRightMain = nextColor;
                }
            }
        }
    }

    /// <summary>
    /// A candidate is usable only when it is not exactly the opposing team's colour; otherwise
    /// nextColor stays the default colour.
    /// </summary>
    void FindNextColor(List<Color> colors, Color oppositeMainColor, int colorIndex, out bool foundNextColor, out Color nextColor) {
        bool opponentColor = false;
        nextColor = new Color();
        foundNextColor = false;

        if (colors[colorIndex].Equals(oppositeMainColor))
            opponentColor = true;

        if (!opponentColor) {
            foundNextColor = true;
            nextColor = colors[colorIndex];
        }
    }

    /// <summary>
    /// Readied players are skipped, so their team is frozen; x exactly 0 counts as left, and
    /// removing from the other list first moves a player across when they cross the centre.
    /// </summary>
    void AssignPlayersToTeams() {
        if (players != null) {
            for (int i = 0; i < players.Count; i++) {
                if (!players[i].GetComponent<PlayerController>().ReadiedUp) {
                    if (players[i].transform.position.x > 0) {
                        if (leftTeam.Contains(players[i].gameObject))
                            leftTeam.Remove(players[i].gameObject);
                        AssignTeam(players[i].gameObject, rightTeam, ColorRightMain);
                    }
                    else {
                        if (rightTeam.Contains(players[i].gameObject))
                            rightTeam.Remove(players[i].gameObject);
                        AssignTeam(players[i].gameObject, leftTeam, ColorLeftMain);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adding does nothing for a player already on the list, so their place and colour are kept.
    /// </summary>
    void AssignTeam(GameObject player, List<GameObject> team, Color mainColor) {
        if (!team.Contains(player)) {
            team.Add(player);
            AssignColor(mainColor, team, player);
        }
    }

    public void AssignTeam(GameObject player, Game.Side side) {
        var team = rightTeam;
        var mainColor = ColorRightMain;
        if (side == Game.Side.Left) {
            team = leftTeam;
            mainColor = ColorLeftMain;
        }

        AssignTeam(player, team, mainColor);
    }

    /// <summary>
    /// Every member gets shade 0 of the team colour, so teammates share one colour; the colour must
    /// be a palette entry or GetColorShade fails.
    /// </summary>
    void AssignColor(Color mainColor, List<GameObject> team, GameObject player) {
        int index = team.FindIndex(p => p.Equals(player));
        var colorShade = PlayerColor.GetColorShade(mainColor, 0);

        player.GetComponent<PlayerController>().SetColor(colorShade);
    }

    /// <summary>
    /// The left team is searched first and otherwise the right, so every player must be on a team
    /// and each team needs at least as many spawn points as members.
    /// </summary>
    void AssignPosition(GameObject player) {
        int index = leftTeam.FindIndex(p => p.Equals(player));
        var team = leftTeamSpawnPoints;
        if (index == -1) {
            index = rightTeam.FindIndex(p => p.Equals(player));
            team = rightTeamSpawnPoints;
        }

        // The nth member of a team takes that team's nth spawn point.
        player.GetComponent<PlayerController>().startPosition = team[index].position;
    }

    public void AssignPositions() {
        if (players != null) {
            foreach (var player in players) 
                AssignPosition(player.gameObject);
        }
    }
}
