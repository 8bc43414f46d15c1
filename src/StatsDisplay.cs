/*
 * Shows end-of-round statistics for one team by picking the one-, two- or three-slot layout that
 * matches how many players are on that side. UpdateStats must run first, since IsReady and ReadyUp
 * act on whichever layout it left active. Reset clears the ready flag in every layout, whatever is
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatsDisplay : MonoBehaviour
{
    public Color TeamColor { get; set; }
    public Game.Side side;
    public StatsGroup onePlayer;
    public StatsGroup twoPlayer;
    public StatsGroup threePlayer;

    /// <summary>
    /// Players whose Team() is null are left out. One or two team members fill the matching group;
    /// any other count selects the three-slot group, which is filled from the first three players
    /// in list order.
    /// </summary>
    public void UpdateStats()
    {
        List<PlayerController> allPlayers = GameObject.Find("Game Manager").GetComponent<IGameplay>().Players();
        List<PlayerController> players = new List<PlayerController>();
        foreach (PlayerController player in allPlayers)
        {
            Game.Side? playerSide = player.Team();
            if (playerSide == side && playerSide != null)
            {
                players.Add(player);
            }
        }
        onePlayer.gameObject.SetActive(false);
        twoPlayer.gameObject.SetActive(false);
        threePlayer.gameObject.SetActive(false);
        if (players.Count == 1)
        {
            onePlayer.gameObject.SetActive(true);
            onePlayer.statsGroup[0].SetPlayerStats(players[0].GetComponent<PlayerStats>());
        }
        else if (players.Count == 2)
        {
            twoPlayer.gameObject.SetActive(true);
            twoPlayer.statsGroup[0].SetPlayerStats(players[0].GetComponent<PlayerStats>());
            twoPlayer.statsGroup[1].SetPlayerStats(players[1].GetComponent<PlayerStats>());
        }
        else
        {
            threePlayer.gameObject.SetActive(true);
            threePlayer.statsGroup[0].SetPlayerStats(players[0].GetComponent<PlayerStats>());
            threePlayer.statsGroup[1].SetPlayerStats(players[1].GetComponent<PlayerStats>());
            threePlayer.statsGroup[2].SetPlayerStats(players[2].GetComponent<PlayerStats>());
        }
    }

    /// <summary>
    /// Checks only the first active group in one, two, three order and needs every slot in it
    /// ready; with no group active it returns false.
    /// </summary>
    public bool IsReady()
    {
        if (onePlayer.gameObject.activeSelf)
        {
            return onePlayer.statsGroup[0].IsReady;
        }
        else if (twoPlayer.gameObject.activeSelf)
        {
            return twoPlayer.statsGroup[0].IsReady && twoPlayer.statsGroup[1].IsReady;
        }
        else if (threePlayer.gameObject.activeSelf)
        {
            return threePlayer.statsGroup[0].IsReady && threePlayer.statsGroup[1].IsReady && threePlayer.statsGroup[2].IsReady;
        }
        return false;
    }

    public void Reset()
    {
        onePlayer.statsGroup[0].IsReady = false;
        foreach (PlayerStatsDisplay stats in twoPlayer.statsGroup)
        {
            stats.IsReady = false;
        }
        foreach (PlayerStatsDisplay stats in threePlayer.statsGroup)
        {
            stats.IsReady = false;
        }
    }

    /// <summary>
    /// Readies every slot of the active group, so a following IsReady call returns true if each
    /// slot's ReadyUp sets its IsReady.
    /// </summary>
    public void ReadyUp()
    {
        if (onePlayer.gameObject.activeSelf)
        {
            onePlayer.statsGroup[0].ReadyUp();
        }
        else if (twoPlayer.gameObject.activeSelf)
        {
            twoPlayer.statsGroup[0].ReadyUp();
            twoPlayer.statsGroup[1].ReadyUp();
        }
        else if (threePlayer.gameObject.activeSelf)
        {
            threePlayer.statsGroup[0].ReadyUp();
            threePlayer.statsGroup[1].ReadyUp();
            threePlayer.statsGroup[2].ReadyUp();
        }
    }
}
