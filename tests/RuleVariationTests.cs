// Rule variations in the match (issue 16): rules set through stage select's mode changer and the rules screen
// change the balls, the players' abilities, gravity, time and the stage.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Play;

public class RuleVariationTests
{
    static readonly string[] Right = { "axis 0 1 UIHorizontal", "wait 0.05", "axis 0 0 UIHorizontal", "wait 0.2" };

    /// <summary>From the title: the mode changer steps right to a preset, the rules screen (if any rules are given)
    /// steps each named option left or right; then the Standard stage, where two players join.</summary>
    static Game Stage(int presetSteps, params (string option, int steps)[] rules)
    {
        Play.Start();
        Play.Do("press 0 Jump", "wait 2", "press 0 UISubmit", "wait 1", "press 0 UIMode", "wait 0.3");
        for (int i = 0; i < presetSteps; i++) Play.Do(Right);
        if (rules.Length == 0) Play.Do("press 0 UISubmit", "wait 0.5");
        else
        {
            Play.Do("press 0 UIOptions", "wait 1");
            foreach (var (option, steps) in rules)
            {
                for (int i = 0; i < 18 && EventSystem.current.currentSelectedGameObject.name != option + " Option"; i++) Play.Do(Down);
                Assert.Equal(option + " Option", EventSystem.current.currentSelectedGameObject.name);
                for (int i = 0; i < System.Math.Abs(steps); i++) Play.Do(steps > 0 ? Right : Left);
            }
            Play.Do("press 0 UICancel", "wait 1");
        }
        Play.Do("press 0 UISubmit", "wait 3", "press 0 Join", "press 1 Join", "wait 1");
        return Play.Get<Game>("Game Manager");
    }

    static void Ready(Game game)
    {
        Play.Do("press 0 Ready Up", "press 1 Ready Up", "wait 6");
        Assert.Equal(Game.GameState.InProgress, game.State);
    }

    static Game Match(int presetSteps, params (string option, int steps)[] rules)
    {
        Game game = Stage(presetSteps, rules);
        Ready(game);
        return game;
    }

    static Rigidbody2D Body(Component c) { return c.GetComponent<Rigidbody2D>(); }

    [Fact]
    public void ThreeBallsOfTheChosenTypeFromTheRulesScreen()
    {
        // Chaos (three balls, low gravity, fast balls and time), then Spike balls.
        Game game = Match(2, ("Ball Type", 4));
        Assert.Equal(new[] { -15f, 0f, 15f }, game.Balls().Select(b => b.transform.position.x));
        Assert.All(game.Balls(), b => Assert.Equal("Ball", b.name));
        Assert.All(game.Balls(), b => Assert.Equal("Ball Spike", b.sprite.sprite.name));
        Assert.All(game.Balls(), b => Assert.Equal(0.5f, Body(b).gravityScale));
        Assert.All(game.Players(), p => Assert.Equal(0.8f, Body(p).gravityScale));
        Assert.Equal(1.25f, Time.timeScale);

        // A Spike ball sticks to the player that touches it, and a kick sends it off facing its way.
        PlayerController player = game.Players()[0];
        BallController ball = game.Balls()[0];
        player.transform.position = new Vector3(-15f, 15f);
        Physics2D.Touch(player.gameObject, ball.gameObject);
        player.transform.position = new Vector3(-40f, 0f);
        Play.Do("wait 0.1");
        Assert.Equal(new Vector3(-40f, 4.25f), ball.transform.position);
        Play.Do("press 0 Kick", "wait 0.1");
        Assert.True(ball.body.velocity == new Vector2(0f, 143f));
        Assert.Equal(90f, ball.transform.eulerAngles.z, 1);
        player.transform.position = new Vector3(-60f, 0f);
        Play.Do("wait 0.1");
        Assert.Equal(new Vector3(-40f, 4.25f), ball.transform.position);
        Play.NoErrors();
    }

    [Fact]
    public void KickAndTetherAbilitiesAndGravity()
    {
        // Kick and tether off, high gravity, anonymous players.
        Game game = Stage(0, ("Gravity", 1), ("Kick", 2), ("Tether", 2), ("Anon Mode", 1));
        Assert.All(game.Players(), p => Assert.True(p.sprite.color.b < 0.9f || p.sprite.color.r < 0.9f));
        Ready(game);
        PlayerController player = game.Players()[0];
        BallController ball = game.Balls()[0];
        Assert.Equal(1.8f, Body(ball).gravityScale);
        Assert.All(game.Players(), p => Assert.Equal(1.2f, Body(p).gravityScale));
        Assert.All(game.Players(), p => Assert.True(p.sprite.color == Color.white));
        player.transform.position = new Vector3(-5f, 18f);
        Play.Do("press 0 Kick", "hold 0 Kick", "wait 0.6", "hold 0 Tether", "wait 0.5");
        Assert.Equal(new Vector2(0f, 30f), ball.body.velocity);
        Assert.False(player.Charging);
        Assert.Equal(0, player.GetComponent<PlayerStats>().Kicks);
        Assert.Equal(0f, player.GetComponent<PlayerStats>().TetherTime);
        Play.NoErrors();

        // Classic: kick and tether without their super forms (and no shields).
        game = Match(1);
        player = game.Players()[0];
        ball = game.Balls()[0];
        Assert.All(game.Players(), p => Assert.Equal(1f, Body(p).gravityScale));
        Assert.False(Play.Get<BoxCollider2D>("Goal Left/Shield").enabled);
        Assert.False(Play.Get<BoxCollider2D>("Goal Right/Shield").enabled);
        player.transform.position = new Vector3(-5f, 18f);
        Play.Do("press 0 Kick");
        Assert.Equal(1, player.GetComponent<PlayerStats>().Kicks);
        Play.Do("wait 0.5", "hold 0 Kick", "wait 0.6");
        Assert.False(player.Charging);
        Assert.Equal(2, player.GetComponent<PlayerStats>().Kicks);
        player.transform.position = new Vector3(-20f, 20f);
        Play.Do("hold 0 Tether", "wait 0.1");
        Assert.True(player.TetheringBall);
        Assert.Equal(0, player.GetComponent<PlayerStats>().SuperTethers);
        Play.NoErrors();
    }

    [Fact]
    public void StageAndBallsFollowTheRules()
    {
        // Blitz (confined, small players, large balls), then two Magnet balls and a 90° camera.
        Game game = Stage(3, ("Ball Type", 6), ("Ball Count", 1), ("Camera Angle", 1));
        Assert.False(Play.Get<BoxCollider2D>("Center Wall/Confined").enabled);
        Assert.Equal(0.5f, Play.Get<SpriteRenderer>("Center Wall/Confined").color.a);
        Ready(game);
        Assert.Equal(new[] { -10f, 10f }, game.Balls().Select(b => b.transform.position.x));
        Assert.All(game.Balls(), b => Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), b.transform.localScale));
        Assert.All(game.Balls(), b => Assert.Equal("Ball Magnet", b.sprite.sprite.name));
        Assert.All(game.Players(), p => Assert.Equal(1.2f, p.transform.localScale.x));
        Assert.All(game.Players(), p => Assert.True(p.transform.localScale.x < game.playerPrefab.transform.localScale.x));
        Assert.False(Play.Find("Center Wall/Normal").activeSelf);
        Assert.True(Play.Get<BoxCollider2D>("Center Wall/Confined").enabled);
        Assert.Equal(1f, Play.Get<SpriteRenderer>("Center Wall/Confined").color.a);
        Assert.Equal(90f, Play.Find("Game Camera").transform.eulerAngles.z, 0);

        // The left player's kick gives a Magnet ball its colour; it then turns and pulls toward the right player.
        PlayerController player = game.Players()[0], other = game.Players()[1];
        BallController ball = game.Balls()[1];
        player.transform.position = new Vector3(5f, 20f);
        Play.Do("press 0 Kick", "wait 0.2");
        Vector2 toOther = ((Vector2)(other.transform.position - ball.transform.position)).normalized;
        Vector2 kicked = new Vector2(110f, 0f);
        Assert.True(Vector2.Dot(ball.body.velocity - kicked, toOther) > 5f);
        Assert.NotEqual(0f, ball.body.angularVelocity);
        Play.NoErrors();
    }
}
