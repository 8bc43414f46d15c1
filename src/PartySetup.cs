/*
 * Runs a setup lobby as an IGameplay. Each frame it reads pause and join input through
 * SharedLogic, and while in Setup it spawns a player for each newly joined controller, up to four.
 * Pausing saves the current state in unpauseState and opens the pause menu, and Resume restores it
 * once SharedLogic.ResumeGame allows. The state queries answer from gameState or unpauseState,
 * while the in-progress and complete checks always return false and CheckInBoundaries always
 * returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class PartySetup : MonoBehaviour, IGameplay
{
    bool ignoreNextJoin = false;
    /// <summary>
    /// Holds one flag per Rewired player, sized from ReInput at Start and filled by
    /// SharedLogic.GetJoinInput.
    /// </summary>
    bool[] pressingJoin;
    bool goToSceneFromPause = false;
    bool samePlayerPressingPause = false;
    bool pressingPause = false;

    List<PlayerController> players;

    AudioSource audioSource;
    public GameObject playerPrefab;
    public AudioClip join;

    public enum GameState
    {
        Setup,
        Ready,
        Paused
    }
    GameState gameState;
    Menu menuManager;
    PauseMenu pauseMenu;
    GameState unpauseState;

    void Start()
    {
        gameState = GameState.Setup;
        unpauseState = GameState.Setup;
        pressingJoin = new bool[ReInput.players.playerCount];
        players = new List<PlayerController>();
        menuManager = GameObject.Find("Menu Manager").GetComponent<Menu>();
        pauseMenu = GameObject.Find("Pause Canvas").GetComponent<PauseMenu>();

        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Input is read before the state switch, so the join and pause flags are current for this
        // frame.
        SharedLogic.GetPauseInput(ref pressingPause, ref samePlayerPressingPause, gameState == GameState.Paused);
        SharedLogic.GetJoinInput(ref pressingJoin);
        switch (gameState)
        {
            case GameState.Setup:
                // The 4-player cap and ignoreNextJoin, which SuppressJump sets, are passed to
                // SharedLogic to decide who joins.
                int[] playerIdsToAdd = SharedLogic.GetPlayerIdsToAdd(pressingJoin, ref ignoreNextJoin, players, 4);
                foreach (int playerID in playerIdsToAdd)
                {
                    GameObject createdPlayer = Instantiate(playerPrefab);
                    createdPlayer.transform.position = new Vector2(0, 0);
                    PlayerController newPlayer = createdPlayer.GetComponent<PlayerController>();
                    // The new player gets the first palette colour not already used by a player's
                    // LerpToColor; for example, if the first two are taken, it gets the third.
                    List<Color> remainingPlayerColors = PlayerColor.GetColorList();
                    foreach (PlayerController player in players)
                    {
                        remainingPlayerColors.Remove(player.LerpToColor);
                    }
                    newPlayer.LerpToColor = remainingPlayerColors[0];
                    newPlayer.SetPlayerInput(playerID, true);
                    // The new player spawns at the origin with an upward impulse of 300, and its
                    // first child pops up from zero scale over 1.5 seconds.
                    createdPlayer.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 300, ForceMode2D.Impulse);
                    iTween.ScaleFrom(createdPlayer.transform.GetChild(0).gameObject, iTween.Hash("scale", Vector3.zero, "time", 1.5f, "easeType", iTween.EaseType.easeOutElastic));
                    newPlayer.SetGravity(Game.Gravity.Normal);
                    newPlayer.SetSize(PlayerController.Size.Normal);
                    players.Add(newPlayer);

                    audioSource.PlayOneShot(join);
                }
                break;
            case GameState.Ready:
                break;
        }
        // Pausing only takes effect from an unpaused state; leaving the pause goes through Resume.
        if (pressingPause)
        {
            if (gameState != GameState.Paused)
            {
                // goToSceneFromPause is cleared so each pause starts without a pending scene
                // change; ChangeScene sets it through SharedLogic.
                goToSceneFromPause = false;
                unpauseState = gameState;
                gameState = GameState.Paused;
                pauseMenu.OpenMenu();
            }
        }
    }

    //function from IGameplay
    public List<PlayerController> Players()
    {
        return players;
    }

    //function from IGameplay
    public GameObject GetGameObject()
    {
        return gameObject;
    }

    //function from IGameplay
    public bool GoToSceneFromPause()
    {
        return goToSceneFromPause;
    }

    //function from IGameplay
    public bool StateIsSetup()
    {
        return gameState == GameState.Setup;
    }
    //function from IGameplay
    public bool StateIsInProgress()
    {
        return false;
    }
    //function from IGameplay
    public bool StateIsComplete()
    {
        return false;
    }
    //function from IGameplay
    public bool StateIsPaused()
    {
        return gameState == GameState.Paused;
    }
    //function from IGameplay
    public bool UnpausedStateIsSetup()
    {
        // Lets callers check, while paused, which state the lobby will return to.
        return unpauseState == GameState.Setup;
    }
    //function from IGameplay
    public bool UnpausedStateIsInProgress()
    {
        return false;
    }
    //function from IGameplay
    public bool UnpausedStateIsComplete()
    {
        return false;
    }

    //function from IGameplay
    public void Remove(GameObject player)
    {
        SharedLogic.RemovePlayer(player, gameObject);
    }

    //function from IGameplay
    public void GiveMenuToAllPlayers()
    {
        pauseMenu.SetAllPlayersToControlMenu();
    }

    //function from IGameplay
    public void Resume()
    {
        // The state is restored only when SharedLogic.ResumeGame returns true; otherwise the lobby
        // stays paused.
        if (SharedLogic.ResumeGame(pauseMenu))
            gameState = unpauseState;
    }

    //function from IGameplay
    public void SuppressJump()
    {
        // SharedLogic writes ignoreNextJoin here, and Update then passes it to GetPlayerIdsToAdd.
        SharedLogic.SuppressJump(players, out ignoreNextJoin);
    }
    //function from IGameplay
    public void Restart()
    {
    }
    //function from IGameplay
    public void DropAllPlayers()
    {
        SharedLogic.DropAllPlayers(players, gameObject);
    }

    //function from IGameplay
    public void ChangeScene()
    {
        SharedLogic.ChangeScene(menuManager, pauseMenu, Menu.MenuState.MainMenu, out goToSceneFromPause);
    }

    //function from IGameplay
    public bool CheckInBoundaries(Vector2 position)
    {
        return true;
    }

    //function from IGameplay
    public void DestroyPlayer(System.Object playerObject)
    {
        // Expects a GameObject that holds a PlayerController. It is removed from the list before
        // being destroyed, so Players() no longer returns it.
        GameObject player = (GameObject)playerObject;
        players.Remove(player.GetComponent<PlayerController>());
        Destroy(player);
    }
}
