/*
 * Static helpers shared by menu screens, covering realtime-delayed callbacks, sliding panels off
 * and back on screen with iTween, and per-frame Rewired input polling for join, pause and submit.
 * GetJoinInput fills a per-player flag array that GetPlayerIdsToAdd then reads, and the
 * ignoreNextJoin flag set by SuppressJump makes the next join press be skipped. RemovePlayer and
 * DropAllPlayers fade players out and hand destruction to a "DestroyPlayer" handler on the game
 * object. ChangeScene and ResumeGame drive the pause menu, and GetPauseInput hands UI control to
 * whichever player pressed Start.
 */
using Rewired;
using Rewired.Integration.UnityUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class SharedLogic
{
    /// <summary>
    /// Pairs an object with the local position it is animated back to, so repeated slide-out and
    /// slide-in cycles return to the same place.
    /// </summary>
    public class ObjectOriginalPosition
    {
        public ObjectOriginalPosition(GameObject gameObject, Vector3 originalPosition)
        {
            this.GameObject = gameObject;
            this.OriginalPosition = originalPosition;
        }

        public GameObject GameObject { get; set; }
        public Vector3 OriginalPosition { get; set; }
    }

    /// <summary>
    /// Uses WaitForSecondsRealtime, which ignores Time.timeScale, so the action still fires while
    /// the game is paused; a null action just ends the coroutine.
    /// </summary>
    public static IEnumerator InvokeRealtimeCoroutine(UnityAction action, float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        if (action != null)
        {
            action();
        }
    }

    public static void AnimateLeftAndRightOut(List<ObjectOriginalPosition> left, List<ObjectOriginalPosition> right, Vector3 offsetLeft, Vector3 offsetRight)
    {
        float time = 0.35f;
        // Each object first snaps to its stored position, so an interrupted earlier tween cannot
        // shift the target; with original x 100 and offsetLeft x -1500 it slides to x -1400 over
        // 0.35s. Only x and y are built, so z becomes 0.
        foreach (ObjectOriginalPosition objectLeft in left)
        {
            objectLeft.GameObject.transform.localPosition = objectLeft.OriginalPosition;
            iTween.MoveTo(objectLeft.GameObject, iTween.Hash("position", new Vector3(objectLeft.GameObject.transform.localPosition.x + offsetLeft.x, objectLeft.GameObject.transform.localPosition.y + offsetLeft.y), "time", time, "islocal", true, "easetype", iTween.EaseType.easeInQuint));
        }

        foreach (ObjectOriginalPosition objectRight in right)
        {
            objectRight.GameObject.transform.localPosition = objectRight.OriginalPosition;
            iTween.MoveTo(objectRight.GameObject, iTween.Hash("position", new Vector3(objectRight.GameObject.transform.localPosition.x + offsetRight.x, objectRight.GameObject.transform.localPosition.y + offsetRight.y), "time", time, "islocal", true, "easetype", iTween.EaseType.easeInQuint));
        }
    }

    public static void AnimateLeftAndRightIn(List<ObjectOriginalPosition> left, List<ObjectOriginalPosition> right, Vector3 offsetLeft, Vector3 offsetRight)
    {
        // The 0.35s delay equals the slide-out time above, so calling Out then In moves panels
        // away and brings them back once the first tween ends.
        float timing = 0.25f;
        float delay = 0.35f;
        foreach (ObjectOriginalPosition objectLeft in left)
        {
            // The start point is the current position plus the offset, not the stored one; after a
            // finished slide-out that doubles the offset before the tween moves back to
            // OriginalPosition.
            objectLeft.GameObject.transform.localPosition = new Vector3(objectLeft.GameObject.transform.localPosition.x + offsetLeft.x, objectLeft.GameObject.transform.localPosition.y + offsetLeft.y);
            iTween.MoveTo(objectLeft.GameObject, iTween.Hash("position", objectLeft.OriginalPosition, "time", timing, "delay", delay, "islocal", true, "easetype", iTween.EaseType.easeOutQuint));
        }

        foreach (ObjectOriginalPosition objectRight in right)
        {
            objectRight.GameObject.transform.localPosition = new Vector3(objectRight.GameObject.transform.localPosition.x + offsetRight.x, objectRight.GameObject.transform.localPosition.y + offsetRight.y);
            iTween.MoveTo(objectRight.GameObject, iTween.Hash("position", objectRight.OriginalPosition, "time", timing, "delay", delay, "islocal", true, "easetype", iTween.EaseType.easeOutQuint));
        }
    }

    /// <summary>
    /// Returns the ids of players who pressed Join this frame, are not already in the players list
    /// and fit under maximumNumberOfPlayers. pressingJoin must be at least
    /// ReInput.players.playerCount long, as filled by GetJoinInput.
    /// </summary>
    public static int[] GetPlayerIdsToAdd(bool[] pressingJoin, ref bool ignoreNextJoin, List<PlayerController> players, int maximumNumberOfPlayers)
    {
        List<int> playersToAdd = new List<int>();
        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            if (pressingJoin[i])
            {
                // Only the first press found consumes the flag; any later pressing player in the
                // same frame can still be added.
                if (ignoreNextJoin)
                {
                    ignoreNextJoin = false;

                }
                else if (players.Count + playersToAdd.Count < maximumNumberOfPlayers)
                {
                    PlayerController playerPresent = players.Find(p => p.PlayerId() == i);
                    if (playerPresent == null)
                    {
                        playersToAdd.Add(i);
                    }
                }
            }
        }
        return playersToAdd.ToArray();
    }

    public static void RemovePlayer(GameObject player, GameObject game)
    {
        // Fades to transparent over 0.5s, then iTween calls DestroyPlayer on game with the player
        // as its argument.
        iTween.ColorTo(player, iTween.Hash("color", Color.clear, "time", 0.5f, "oncomplete", "DestroyPlayer", "oncompletetarget", game, "oncompleteparams", player));
    }

    public static void DropAllPlayers(List<PlayerController> players, GameObject game)
    {
        foreach (PlayerController player in players)
        {
            RemovePlayer(player.gameObject, game);
        }
    }

    /// <summary>
    /// Marks every player whose Submit press this frame belongs to a listed controller so that
    /// press does not also become a jump. ignoreNextJoin is set to true even when players is null
    /// or empty.
    /// </summary>
    public static void SuppressJump(List<PlayerController> players, out bool ignoreNextJoin)
    {
        if (players != null && players.Count > 0)
        {
            foreach (Player reInputPlayer in ReInput.players.Players)
            {
                if (reInputPlayer.GetButtonDown("UISubmit"))
                {
                    PlayerController controller = players.Find(p => p.GetComponent<PlayerController>().PlayerId() == reInputPlayer.id);
                    if (controller != null)
                    {
                        controller.GetComponent<PlayerController>().IgnoreNextJump = true;
                    }
                }
            }
        }
        ignoreNextJoin = true;
    }

    public static void ChangeScene(Menu menuManager, PauseMenu pauseMenu, Menu.MenuState menuState, out bool goToSceneFromPause)
    {
        menuManager.SetMenu(menuState);
        pauseMenu.ChangeScene();
        goToSceneFromPause = true;
    }

    public static bool ResumeGame(PauseMenu pauseMenu)
    {
        bool animatingStopped = !pauseMenu.GetComponent<PauseMenuAnimation>().Animating;
        if (animatingStopped)
        {
            pauseMenu.CloseMenu();
        }
        return animatingStopped;
    }

    /// <summary>
    /// pressingPause is cleared on every call, while samePlayerPressingPause keeps its old value
    /// unless someone presses Start. If several players press in one frame, the last one in Players
    /// order sets both values.
    /// </summary>
    public static void GetPauseInput(ref bool pressingPause, ref bool samePlayerPressingPause, bool isPaused)
    {
        pressingPause = false;
        foreach (Player reInputPlayer in ReInput.players.Players)
        {
            if (reInputPlayer.GetButtonDown("Start"))
            {
                RewiredStandaloneInputModule inputModule = EventSystem.current.GetComponent<RewiredStandaloneInputModule>();
                pressingPause = true;
                // Compares with the first id the UI input module is listening to, which tells
                // whether the player now driving the menu is the one who pressed.
                samePlayerPressingPause = inputModule.RewiredPlayerIds[0] == reInputPlayer.id;
                if (!isPaused)
                {
                    // Only when not paused does the UI switch to the pressing player alone, so an
                    // open pause menu stays with the player who opened it.
                    inputModule.RewiredPlayerIds = new int[] { reInputPlayer.id };
                }
            }
        }
    }

    /// <summary>
    /// A null array is skipped silently; otherwise entry i holds player i's Join press for this
    /// frame.
    /// </summary>
    public static void GetJoinInput(ref bool[] pressingJoin)
    {
        if (pressingJoin != null)
        {
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                pressingJoin[i] = ReInput.players.GetPlayer(i).GetButtonDown("Join");
            }
        }
    }
}
