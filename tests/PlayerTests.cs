/*
 * Player-scene tests: walking by axis or by holding Fire1, slow zones, reach and the reticle,
 * falling off, and rotating scenery. Commands such as turn, axis, press, enter, hit and leave
 * drive a Session. The tests read the PlayerController, transforms, static interaction flags and
 * report lines.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Runs in the menu before play. It clicks the control toggle, which turns cardboard mode off
    /// as MenuTests shows, so the axes drive walking.
    /// </summary>
    static readonly string[] keyboardMode = { "wait 0.6", "look ToggleKnob", "key RightShift", "wait 0.6" };

    [Fact]
    public void TheAxesWalkAlongTheCompassSpeedingUpWithSteps()
    {
        using var game = new Session(keyboardMode);
        game.Run(Session.Play);
        var player = Session.Get<PlayerController>("Player");
        // Facing 90 degrees of yaw, half a second of forward axis leaves speed below its top of 3.
        // After 1.5 s more it is 3, and the player has moved only along x, by between 4 and 5.5
        // units.
        game.Run("turn 0 90 0", "axis Vertical 1 0.5");
        Assert.True(player.playerSpeed < 3);
        game.Run("axis Vertical 1 1.5");
        Assert.Equal(3f, player.playerSpeed);
        Assert.InRange(player.transform.position.x, 4, 5.5f);
        Assert.Equal(0f, player.transform.position.z, 3);
        Assert.Contains("sound Compass Steps", game.Lines);

        // A slow zone caps speed at 1.5, half the top speed of 3.
        game.Run("wait 0.1", "enter Player SlowZone", "axis Vertical 1 0.5");
        Assert.Equal(1.5f, player.playerSpeed, 3);
    }

    [Fact]
    public void HoldingFire1WalksWhereTheHeadTilts()
    {
        using var game = new Session(Session.Play);
        Transform player = Session.At("Player");
        // At a 10 degree pitch, 0.3 s of Fire1 does not move the player yet. Another 1.35 s brings
        // them 2 to 3 units along z, and letting go stops them.
        game.Run("turn 10 0 0", "press Fire1 0.3");
        Assert.Equal(0f, player.position.z);
        game.Run("press Fire1 1.35");
        Assert.InRange(player.position.z, 2, 3);
        Assert.Contains("sound Compass Steps", game.Lines);
        game.Run("wait 1");
        Assert.InRange(player.position.z, 2, 3);
        // A 20 degree roll instead walks the player sideways toward negative x.
        game.Run("turn 0 0 20", "press Fire1 1.35");
        Assert.InRange(player.position.x, -2, -1.5f);
    }

    [Fact]
    public void OverlappingSlowZonesSlowThePlayerUntilTheLastIsLeft()
    {
        using var game = new Session(Session.Play);
        var player = Session.Get<PlayerController>("Player");
        // The slow zone gives 1.5. While Mud is touched the speed is 0.9, even after leaving the
        // slow zone. After leaving Mud the speed recovers gradually: between 1 and 2.9 at 0.5 s,
        // and back to 3 by 1.1 s.
        game.Run("enter Player SlowZone");
        Assert.Equal(1.5f, player.playerSpeed, 3);
        game.Run("hit Player Mud", "leave Player SlowZone", "wait 1");
        Assert.Equal(0.9f, player.playerSpeed, 3);
        game.Run("part Player Mud", "wait 0.5");
        Assert.InRange(player.playerSpeed, 1, 2.9f);
        game.Run("wait 0.6");
        Assert.Equal(3f, player.playerSpeed);

        // Entering a slow zone 0.15 s into the recovery from Mud settles speed at 1.5 rather than
        // letting it climb to 3.
        game.Run("hit Player Mud", "part Player Mud", "wait 0.15", "enter Player SlowZone", "wait 0.3");
        Assert.Equal(1.5f, player.playerSpeed, 3);
    }

    [Fact]
    public void GazeEnablesInteractionWithinReachAndOnUI()
    {
        using var game = new Session(Session.Play);
        var reticle = Session.Get<GvrReticlePointer>("Reticle");
        // Gazing at a reachable ball opens the reticle. From the bucket the same ball is out of
        // reach, so interaction is disabled, the reticle closes and the click takes nothing.
        game.Run("look HeavyBall(Clone)", "wait 0.3");
        Assert.True(reticle.ReticleInnerDiameter > 0);
        game.Run("move Player Bucket", "wait 0.5", "key RightShift");
        Assert.True(InteractionController.InteractionDisabled);
        Assert.Equal(0f, reticle.ReticleInnerDiameter);
        Assert.Equal("HeavyHolder", Session.At("HeavyBall(Clone)").parent.name);

        // Looking at MenuButton from afar enables interaction again. After a ball has been
        // grabbed, the same look leaves interaction disabled.
        game.Run("look MenuButton");
        Assert.False(InteractionController.InteractionDisabled);
        game.Run("move Player HeavySpawn", "look HeavyBall(Clone)", "key RightShift", "look MenuButton");
        Assert.True(InteractionController.InteractionDisabled);

        // After the extra clicks and a look away and back, MenuButton is interactive again and the
        // reticle is open.
        game.Run("key RightShift", "look HeavyBall(Clone)", "wait 0.1", "key RightShift", "key RightShift",
            "look MenuButton", "look", "wait 0.1", "look MenuButton", "wait 0.1");
        Assert.False(InteractionController.InteractionDisabled);
        Assert.True(reticle.ReticleInnerDiameter > 0);
    }

    [Fact]
    public void FallingOffResetsThePlayerShowsTheNextHintAndQuitsAfterTheLast()
    {
        using var game = new Session(Session.Play);
        // Leaving Bottom while holding a ball puts the player at (0, 31, 0), unblocks interaction
        // and shows the first fall hint.
        game.Run("look DefaultBall(Clone)", "key RightShift", "leave Player Bottom");
        Assert.Equal(new Vector3(0, 31, 0), Session.At("Player").position);
        Assert.False(InteractionController.InteractionBlocked);
        Assert.Equal("You fell off. Mind the edge!", Session.Get<Text>("HintText").text);

        // A ball that leaves Bottom is destroyed, but a block is not.
        game.Run("leave DefaultBall(Clone) Bottom", "leave Block1 Bottom", "wait 0.1");
        Assert.Contains("destroyed DefaultBall(Clone)", game.Lines);
        Assert.DoesNotContain("destroyed Block1", game.Lines);

        // The second fall does not quit yet, but the third does.
        game.Run("leave Player Bottom");
        Assert.False(Engine.QuitRequested);
        game.Run("leave Player Bottom");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RotatorsTurnAboutTheirAxisAndRejectAWrongOne()
    {
        // The windmill gains 25 degrees of yaw per second.
        using var game = new Session("wait 1");
        float angle = Session.At("Windmill").eulerAngles.y;
        game.Run("wait 1");
        Assert.Equal(angle + 25, Session.At("Windmill").eulerAngles.y, 2);

        // A rotator added with default fields reports an invalid axis on its object and does not
        // turn it.
        new GameObject("Broken").AddComponent<TransformRotator>();
        game.Run("wait 1");
        Assert.Contains("error Invalid rotation axis on Broken", game.Lines);
        Assert.Equal(0f, Session.At("Broken").eulerAngles.y);
    }
}
