/*
 * Play-scene tests: ball spawns and their limits, grabbing and dropping, reach, the catapult's
 * turning and moving, firing, wind, and explosive balls. Most tests open with Session.Play, which
 * starts the selected level from the menu and waits 3 s. They then script gaze, key, trigger and
 * collision commands and read component state by object name. Session.Throw chains the grab, the
 * drop into the bucket and the fire.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Returns whether each spawn's Animator is enabled, in the order default, heavy, explosive.
    /// This shows which spawns have started.
    /// </summary>
    static bool[] SpawnAnimators()
    {
        return new[] { "Default", "Heavy", "Explosive" }.Select(kind => Session.Get<Animator>(kind + "Spawn").enabled).ToArray();
    }

    [Fact]
    public void SpawnsCountDownTheirLimitAndStartStaggered()
    {
        // At 2.4 s after Start only the default spawn runs. By 3 s the heavy spawn has joined, and
        // the explosive spawn is still off.
        using var game = new Session("look StartButton", "key RightShift", "wait 2.4");
        Assert.Equal(new[] { true, false, false }, SpawnAnimators());
        game.Run("wait 0.6");
        Assert.Equal(new[] { true, true, false }, SpawnAnimators());

        // Taking the explosive ball lowers its limit text to 1. The holder stays empty for 2.9 s
        // and has a new ball 0.2 s later.
        game.Run("wait 1", "look ExplosiveBall(Clone)", "key RightShift", "key RightShift", "wait 2.9");
        Assert.Equal("1", Session.Get<Text>("ExplosiveLimit").text);
        Assert.Null(Session.At("ExplosiveHolder").GetComponentInChildren<BallBehaviour>());
        game.Run("wait 0.2");
        Assert.NotNull(Session.At("ExplosiveHolder").GetComponentInChildren<BallBehaviour>());

        // Taking the last explosive ball drops the limit to 0, and no replacement appears even
        // after 4 s.
        game.Run("look ExplosiveBall(Clone)", "key RightShift", "key RightShift", "wait 4");
        Assert.Equal("0", Session.Get<Text>("ExplosiveLimit").text);
        Assert.Null(Session.At("ExplosiveHolder").GetComponentInChildren<BallBehaviour>());
    }

    [Fact]
    public void ClickGrabsANearBallAndTheNextDropsIt()
    {
        using var game = new Session(Session.Play);
        // A click on a near ball parents it to Hand, blocks further interaction and stores it as
        // ballInHand. Holding Fire1 for 0.1 s then drops it and undoes all three.
        game.Run("look DefaultBall(Clone)", "key RightShift");
        Assert.Equal("Hand", Session.At("DefaultBall(Clone)").parent.name);
        Assert.True(InteractionController.InteractionBlocked);
        Assert.NotNull(Session.Get<PlayerController>("Player").ballInHand);

        game.Run("wait 0.5", "press Fire1 0.1");
        Assert.Null(Session.At("DefaultBall(Clone)").parent);
        Assert.False(InteractionController.InteractionBlocked);
        Assert.Null(Session.Get<PlayerController>("Player").ballInHand);
    }

    [Fact]
    public void ABallBeyondReachCannotBeTaken()
    {
        using var game = new Session(Session.Play);
        // Pitching to 300 degrees and holding Fire1 for 2 s walks the player away, as PlayerTests
        // shows. From there the heavy ball is out of reach, so interaction is disabled and the
        // click leaves the ball in HeavyHolder.
        game.Run("turn 300 0 0", "press Fire1 2", "turn 0 0 0", "look HeavyBall(Clone)", "wait 0.3", "key RightShift");
        Assert.True(InteractionController.InteractionDisabled);
        Assert.Equal("HeavyHolder", Session.At("HeavyBall(Clone)").parent.name);
    }

    [Fact]
    public void CatapultTurnsInItsTriggerAndMovesInsideItsArea()
    {
        using var game = new Session(Session.Play);
        var audio = Session.Get<AudioSource>("Catapult");
        // One second inside RotateRight turns the catapult to about 20.4 degrees of yaw. The
        // moving sound still plays 0.2 s after leaving and has stopped by 0.4 s, with the angle
        // unchanged.
        game.Run("enter Player RotateRight", "wait 1", "leave Player RotateRight");
        Assert.Equal(20.4f, Session.At("Catapult").eulerAngles.y, 1);
        Assert.Contains("sound Catapult CatapultMoving", game.Lines);
        game.Run("wait 0.2");
        Assert.True(audio.isPlaying);
        game.Run("wait 0.2");
        Assert.False(audio.isPlaying);
        Assert.Equal(20.4f, Session.At("Catapult").eulerAngles.y, 1);

        // Contact with MoveHandle moves the catapult along z. After 0.5 s it is between 7 and 8,
        // and once the contact ends it sits at 8.5.
        game.Run("hit Player MoveHandle", "wait 0.5");
        Assert.InRange(Session.At("Catapult").position.z, 7, 8);
        game.Run("wait 1", "part Player MoveHandle");
        Assert.Equal(8.5f, Session.At("Catapult").position.z, 3);
    }

    [Fact]
    public void FireThrowsTheBallInTheBucketAndCountsTheShot()
    {
        using var game = new Session(Session.Play);
        // Firing with no ball in the bucket plays CatapultFire but sets no shots text, so only a
        // real throw counts as a shot.
        game.Run("look FireButton", "key RightShift", "wait 1");
        Assert.Contains("anim Engine CatapultFire", game.Lines);
        Assert.DoesNotContain(game.Lines, line => line.StartsWith("text ShotsText"));

        game.Run(Session.Throw("Default"));
        Assert.Equal("1", Session.Get<Text>("ShotsText").text);
        // After the throw the ball is active and unparented. Rounded to whole units, its velocity
        // is 17.3 forward and 10 up.
        var ball = Session.Get<BallBehaviour>("DefaultBall(Clone)");
        Assert.True(ball.IsActive);
        Assert.Null(ball.transform.parent);
        Assert.Equal(17.3f, ball.ballRigidbody.velocity.z, 0);
        Assert.Equal(10f, ball.ballRigidbody.velocity.y, 0);

        // A collision between the heavy ball in the bucket and FireButton also fires, and it
        // counts as the second shot.
        game.Run("look HeavyBall(Clone)", "key RightShift", "key RightShift", "move HeavyBall(Clone) Bucket", "hit HeavyBall(Clone) FireButton", "wait 1");
        Assert.Equal("2", Session.Get<Text>("ShotsText").text);
    }

    [Fact]
    public void WindChangesEveryCyclePushesThrownBallsAndTurnsOff()
    {
        using var game = new Session(Session.Play);
        var vane = Session.Get<WindVane>("WindVane");
        // The wind direction starts between 20 and 190 degrees of local yaw.
        float angle = Session.At("WindDirection").localEulerAngles.y;
        Assert.InRange(angle, 20, 160 + 30);
        game.Run(Session.Throw("Default"));
        var ball = Session.Get<BallBehaviour>("DefaultBall(Clone)").ballRigidbody;
        // The wind changes the ball's velocity in flight. Four seconds after the throw the
        // velocity stays the same over the next second, so a landed ball is no longer pushed.
        Vector3 thrown = ball.velocity;
        game.Run("wait 1");
        Assert.NotEqual(thrown, ball.velocity);
        game.Run("wait 3");
        Vector3 landed = ball.velocity;
        game.Run("wait 1");
        Assert.Equal(landed, ball.velocity);

        // By about 45 s a wind sound has played, and the force changes within the next 3 s. After
        // TurnWindOff the force stays zero for 45 s and no wind sound is reported after the mark.
        game.Run("wait 37");
        Assert.Contains("sound WindVane Wind", game.Lines);
        Vector3 force = vane.GetWindForce();
        game.Run("wait 3");
        Assert.NotEqual(force, vane.GetWindForce());
        vane.TurnWindOff();
        Assert.Equal(Vector3.zero, vane.GetWindForce());
        int mark = game.Lines.Count;
        game.Run("wait 45");
        Assert.Equal(Vector3.zero, vane.GetWindForce());
        Assert.DoesNotContain("sound WindVane Wind", game.Since(mark));
    }

    [Fact]
    public void AnActiveExplosiveBallExplodesHalfASecondAfterItsFirstHit()
    {
        using var game = new Session(Session.Play);
        // A hit by a ball that was never thrown sets off nothing. After a throw, hits on Block2
        // and Block3 give no explosion by 0.4 s and exactly one by 0.6 s.
        game.Run("hit ExplosiveBall(Clone) Block1", "wait 1");
        Assert.DoesNotContain("particles ExplosiveBall(Clone)", game.Lines);

        game.Run(Session.Throw("Explosive"));
        game.Run("move ExplosiveBall(Clone) Block2", "hit ExplosiveBall(Clone) Block2", "hit ExplosiveBall(Clone) Block3", "wait 0.4");
        Assert.DoesNotContain("particles ExplosiveBall(Clone)", game.Lines);
        game.Run("wait 0.2");
        Assert.Single(game.Lines, "particles ExplosiveBall(Clone)");
        Assert.Contains("sound ExplosiveBall(Clone) Explosion", game.Lines);
        // The explosion hides the ball's mesh and sends Block1 downward and Explosive2 toward +x.
        // The ball object is destroyed within the next 1.5 s.
        Assert.False(Session.Get<MeshRenderer>("ExplosiveBall(Clone)").enabled);
        Assert.True(Session.Get<Rigidbody>("Block1").velocity.y < 0);
        Assert.True(Session.Get<Rigidbody>("Explosive2").velocity.x > 0);
        game.Run("wait 1.5");
        Assert.Contains("destroyed ExplosiveBall(Clone)", game.Lines);
    }
}
