using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's gameplay manager on "Game Manager" (a match, the tutorial, a challenge or the party
/// lobby): it owns the players, answers state queries and carries out the pause menu's actions.
/// </summary>
public interface IGameplay
{
    List<PlayerController> Players();
    GameObject GetGameObject();
    bool GoToSceneFromPause();
    bool StateIsSetup();
    bool StateIsInProgress();
    bool StateIsComplete();
    bool StateIsPaused();
    bool UnpausedStateIsSetup();
    bool UnpausedStateIsInProgress();
    bool UnpausedStateIsComplete();
    void Remove(GameObject player);
    void GiveMenuToAllPlayers();
    void Resume();
    void SuppressJump();
    void Restart();
    void DropAllPlayers();
    void ChangeScene();
    bool CheckInBoundaries(Vector2 position);
    void DestroyPlayer(System.Object playerObject);
}
