// The party lobby, "Party" (named by its main-menu option): controllers join freely and play.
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
    }
}
