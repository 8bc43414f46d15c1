// The target challenge, "Challenge 1" (the scene is named by its main-menu option).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void ChallengeScene()
    {
        Solid("Floor", null, "Floor", 0f, -40f, 200f, 12f);
        // The spawn point sits at y -31.25 and is handed to the ChallengeManager below.
        Transform spawn = Obj("Spawn", null, 0f, -31.25f).transform;
        GameObject ball = Object.Instantiate(BallPrefab(BallController.BallType.Normal));
        // Renamed so that commands reach it as "Ball" rather than by the clone's default name.
        ball.name = "Ball";
        // Each target moves along a two-point path; the points lie outside "Targets", where every child counts as a target.
        Transform targets = Obj("Targets").transform, paths = Obj("Target Paths").transform;
        // Each row is start x, start y, end x, end y: Target 2 starts at (20, 30) and its end
        // point is (60, 30).
        float[,] ends = { { -60f, 20f, -20f, 20f }, { 20f, 30f, 60f, 30f }, { -40f, -10f, 40f, -10f } };
        for (int i = 0; i < 3; i++)
        {
            string name = "Target " + (i + 1);
            GameObject target = Obj(name, targets, ends[i, 0], ends[i, 1]);
            target.Add<SpriteRenderer>(s => s.sprite = Art("Target"));
            // A trigger of radius 3 reports overlaps with the ball without blocking it.
            target.Add<CircleCollider2D>(c => { c.radius = 3f; c.isTrigger = true; });
            target.Add<AudioSource>(a => a.clip = Clip("Target Hit"));
            Transform[] path = { Obj(name + " Start", paths, ends[i, 0], ends[i, 1]).transform, Obj(name + " End", paths, ends[i, 2], ends[i, 3]).transform };
            target.Add<Target>(t => { t.move = true; t.speed = 0.25f; t.path = path; });
        }
        Obj("Goal Left", null, -75f, 0f);
        Obj("Goal Right", null, 75f, 0f);

        // Screen space, in pixels: the finished timer flies 200 down and stays in view.
        Transform canvas = Ui("Canvas").Add<Canvas>().transform;
        GameObject timer = Ui("Timer", canvas, 0f, 450f);
        Label("Shadow", timer.transform, "0:00:000");
        Label("Face", timer.transform, "0:00:000");
        timer.Add<ChallengeTimer>();
        Layers("Countdown", canvas, "", 0f, 100f);
        Layers("Complete", canvas, "", 0f, 0f);
        // The instructions are a child of the join label, 50 below it, so they follow its
        // position.
        Text join = Label("Join Leave", canvas, "JOIN TO PLAY", 0f, 250f);
        join.gameObject.Add<Bump>(b => b.amount = 1.1f);
        Label("Instructions", join.transform, "HIT EVERY TARGET", 0f, -50f);

        PauseCanvas();
        GameCameraObject();
        EventSystemObject();
        GameObject manager = Obj("Game Manager");
        manager.Add<TimeScale>();
        manager.Add<AudioSource>();
        // The manager receives the spawn, yellow's first colour as the start colour, a player
        // prefab and the countdown and join clips.
        manager.Add<ChallengeManager>(c =>
        {
            c.spawn = spawn;
            c.startingColor = PlayerColor.Yellow[0];
            c.playerPrefab = PlayerPrefab();
            c.countdown321 = Clip("Countdown 321"); c.countdown0 = Clip("Countdown 0"); c.join = Clip("Join");
        });
    }
}
