// The party lobby, "Party" (named by its main-menu option): controllers join freely and play.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void PartyScene()
    {
        Solid("Floor", null, "Floor", 0f, -40f, 200f, 12f);
        PauseCanvas();
        GameCameraObject();
        EventSystemObject();
        GameObject manager = Obj("Game Manager");
        // PauseMenu pauses and resumes time through the manager's TimeScale.
        manager.Add<TimeScale>();
        manager.Add<AudioSource>();
        manager.Add<PartySetup>(p => { p.playerPrefab = PlayerPrefab(); p.join = Clip("Join"); });
        // One paddle lights up for each connected controller.
        GameObject select = Ui("Player Select");
        List<GameObject> paddles = new List<GameObject>();
        for (int i = 0; i < 4; i++) paddles.Add(Picture("Paddle " + (i + 1), select.transform, -45f + 30f * i, 40f).gameObject);
        select.Add<PlayerSelect>(s => s.PlayerPaddles = paddles);
    }
}
