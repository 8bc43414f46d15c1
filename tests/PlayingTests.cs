// Playing (issue 12): in a match, players run, jump, kick and tether the ball with their controllers.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayingTests
{
    /// <summary>Two players join the stage, ready up and play starts.</summary>
    static Game Match()
    {
        Play.Start();
        Play.Do("scene Standard", "wait 0.5", "press 0 Join", "press 1 Join", "wait 1", "press 0 Ready Up", "press 1 Ready Up", "wait 6");
        Game game = Play.Get<Game>("Game Manager");
        Assert.Equal(Game.GameState.InProgress, game.State);
        return game;
    }

    static string[] Sounds(PlayerController player) { return player.audioSource.oneShots.Select(c => c.name).ToArray(); }

    [Fact]
    public void KickSendsTheBallAwayAndCountsIt()
    {
        Game game = Match();
        PlayerController player = game.Players()[0], other = game.Players()[1];
        BallController ball = game.Balls()[0];
        // The player is placed at (-5, 18) so the ball is within kick reach, and the speed is
        // measured along the line from player to ball, so a kick sent in any other direction fails
        // the 110 check.
        player.transform.position = new Vector3(-5f, 18f);
        Play.Do("press 0 Kick");
        Vector2 away = ((Vector2)(ball.transform.position - player.transform.position)).normalized;
        Assert.Equal(110f, Vector2.Dot(ball.body.velocity, away), 1);
        // The kicker itself is expected to move toward negative x after the kick.
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < 0f);
        Assert.Equal(1, player.GetComponent<PlayerStats>().Kicks);
        Assert.Contains("Ball Kick", Sounds(player));

        // Held past 0.3 s the kick charges; released, it super-kicks in slow motion that then wears off.
        Play.Do("wait 0.5", "hold 0 Kick", "wait 0.5");
        Assert.True(player.Charging);
        // The poof's scale growing past 1 is the visible sign that the held kick is charging.
        Assert.True(player.poof.transform.localScale.x > 1f);
        Play.Do("release 0 Kick", "wait 0.1");
        Assert.Equal(1, player.GetComponent<PlayerStats>().SuperKicks);
        Assert.Contains("Super Kick", Sounds(player));
        // 165 is 1.5 times the plain kick's 110, checked here as total speed rather than along one
        // direction.
        Assert.Equal(165f, ball.body.velocity.magnitude, 1);
        Assert.Equal(0.05f, Time.timeScale, 3);
        Play.Do("wait 2");
        // After 2 s the time scale is back at exactly 1, so the slow motion wears off fully within
        // that wait.
        Assert.Equal(1f, Time.timeScale);

        // Two players kicking the ball from either side within its clash window clash.
        ball.transform.position = new Vector3(25f, -26f);
        // Player 0 sits 6 units straight above the ball while player 1 stays where it is; both
        // kicks are pressed in one Do call so they land within the clash window, and the ball is
        // left with zero velocity.
        player.transform.position = new Vector3(25f, -20f);
        Play.Do("press 1 Kick", "press 0 Kick");
        Assert.Equal(Vector2.zero, ball.body.velocity);
        Assert.Equal(1, player.GetComponent<PlayerStats>().BallClashes);
        Assert.Equal(1, other.GetComponent<PlayerStats>().BallClashes);
        Assert.Contains("Ball Clash", Sounds(player));
        Play.NoErrors();
    }

    [Fact]
    public void RunJumpFallAndRespawn()
    {
        Game game = Match();
        PlayerController player = game.Players()[0];
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Play.Do("axis 0 1 Move Horizontal", "wait 0.3");
        // A range rather than an exact value, because the speed reached after 0.3 s of full right
        // input depends on frame timing.
        Assert.InRange(body.velocity.x, 100f, 115f);
        Play.Do("axis 0 0 Move Horizontal", "wait 0.1");
        // Centring the axis slows the player, but 0.1 s later it is still moving right at between
        // 1 and 100.
        Assert.InRange(body.velocity.x, 1f, 100f);

        Play.Do("press 0 Jump");
        // An exact 125 right after the press shows the jump sets vertical velocity directly rather
        // than adding to it.
        Assert.Equal(125f, body.velocity.y);
        Assert.Equal("First Jump", Sounds(player).Last());

        player.transform.position = new Vector3(-25f, 0f);
        Play.Do("wait 0.1", "press 0 Jump", "wait 0.05");
        Assert.Equal("Second Jump", Sounds(player).Last());
        // The jump ring appears only after a delay: none at 0.05 s after the second jump, one at
        // 0.15 s.
        Assert.Empty(player.GetComponentsInChildren<JumpRing>());
        Play.Do("wait 0.1");
        Assert.Single(player.GetComponentsInChildren<JumpRing>());

        Play.Do("axis 0 -1 Move Vertical", "wait 0.02", "axis 0 0 Move Vertical");
        // A short downward tap sets a fixed fall speed of -100, and every slowfall ring stays
        // fully transparent until Jump is held.
        Assert.Equal(-100f, body.velocity.y);
        Assert.All(player.GetComponentsInChildren<SlowfallRing>(), r => Assert.Equal(0f, r.GetComponent<SpriteRenderer>().color.a));
        Play.Do("hold 0 Jump", "wait 0.1");
        Assert.True(player.GetComponentsInChildren<SlowfallRing>().Max(r => r.GetComponent<SpriteRenderer>().color.a) > 0.5f);
        Play.Do("release 0 Jump");

        player.transform.position = new Vector3(-25f, -60f);
        Play.Do("wait 0.6");
        // Dropped to y -60, the player is found 0.6 s later at exactly (-25, -31.25), keeping its
        // x.
        Assert.Equal(new Vector3(-25f, -31.25f), player.transform.position);
        Play.NoErrors();
    }

    [Fact]
    public void TetherPullsTheBallAndDrainsTheMeter()
    {
        Game game = Match();
        PlayerController player = game.Players()[0];
        BallController ball = game.Balls()[0];
        SpriteRenderer meter = player.energyBar.GetComponent<SpriteRenderer>();
        player.transform.position = new Vector3(-20f, 20f);

        // Tether while charging a kick super-tethers: one strong pull that uses the whole meter.
        Play.Do("hold 0 Kick", "wait 0.5", "press 0 Tether");
        // The pull is toward negative x, the side the player is on at x -20.
        Assert.Equal(-92.5f, ball.body.velocity.x, 1);
        Assert.Equal(1, player.GetComponent<PlayerStats>().SuperTethers);
        Assert.Equal("Super Attract", Sounds(player).Last());
        Play.Do("release 0 Kick", "wait 2");
        // A meter alpha of 0 after 2 s shows the super tether used the whole meter.
        Assert.Equal(0f, meter.color.a);

        // The velocity left by the super tether is the baseline; a plain held tether must pull the
        // ball more than 10 further toward negative x.
        float before = ball.body.velocity.x;
        Play.Do("hold 0 Tether", "wait 0.5");
        Assert.True(ball.body.velocity.x < before - 10f);
        Assert.True(player.TetheringBall);
        Assert.True(player.GetComponent<PlayerStats>().TetherTime > 0.4f);
        Assert.InRange(meter.color.a, 0.1f, 0.3f);
        Play.Do("wait 2.5");
        // After 2.5 s more the meter's red channel matches black and tethering has stopped
        // although Tether is still held.
        Assert.Equal(Color.black.r, meter.color.r);
        Assert.False(player.TetheringBall);
        Play.Do("release 0 Tether", "wait 2");
        Assert.Equal(0f, meter.color.a);
        Play.NoErrors();
    }
}
