using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gameplay manager whose mode has goals, shields and balls.
/// </summary>
public interface IHasGoal
{
    List<BallController> Balls();
    bool GoalActive();
    void ScoreGoal(GameObject ballObject, Goal goal);
    void BreakShield(GameObject ball, Game.Side side);
    void ShieldRegenerate();
}
