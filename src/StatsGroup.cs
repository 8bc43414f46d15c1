using UnityEngine;

/// <summary>
/// One win-screen layout of a team's stats panel, holding a card for each of its one, two or three
/// players.
/// </summary>
public class StatsGroup : MonoBehaviour
{
    public PlayerStatsDisplay[] statsGroup;
}
