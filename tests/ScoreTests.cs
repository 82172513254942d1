/*
 * Scoring tests: block points and removal, explosive and glass blocks, grounding times, level
 * completion and unlocking, the last level, and saved high scores. The shared complete sequence
 * clears a tower. Tests read the score, destroyed, level and high-score texts by name, and they
 * check data saved across Restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoreTests
{
    /// <summary>
    /// Puts the three default blocks on the floor, explodes all blocks by debug message, then waits
    /// 1.5 s for the completion.
    /// </summary>
    static readonly string[] complete = { "hit Block1 Floor", "hit Block2 Floor", "hit Block3 Floor", "send GameFlowController ExplodeAllBlocks", "wait 1.5" };

    [Fact]
    public void ADefaultBlockScoresItsPointsOnTheFloorWhenAnActiveBallHitIt()
    {
        using var game = new Session(Session.Play);
        // Each block's colour is one of GameConstants.blockColors.
        Assert.Contains(Session.Get<Renderer>("Block1").material.color, GameConstants.blockColors);
        // Block1 hit by a ball that was never thrown plays no hit sound. Landing on the floor
        // still scores 1, plays the destroy sound and freezes the body, and within 0.5 s the
        // block's alpha is below 0.9.
        game.Run("hit DefaultBall(Clone) Block1", "hit Block1 Floor");
        Assert.DoesNotContain("sound Block1 BlockHit", game.Lines);
        Assert.Equal("1", Session.Get<Text>("ScoreText").text);
        Assert.Contains("sound Block1 BlockDestroy", game.Lines);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Session.Get<Rigidbody>("Block1").constraints);
        game.Run("wait 0.5");
        Assert.InRange(Session.Get<Renderer>("Block1").material.color.a, 0f, 0.9f);

        // After a throw the ball is active, so Block2 plays its hit sound. Its landing raises the
        // score from 1 to 11, and by then Block1 has been destroyed.
        game.Run(Session.Throw("Default"));
        game.Run("hit DefaultBall(Clone) Block2", "hit Block2 Floor");
        Assert.Contains("sound Block2 BlockHit", game.Lines);
        Assert.Equal("11", Session.Get<Text>("ScoreText").text);
        Assert.Contains("destroyed Block1", game.Lines);
    }

    [Fact]
    public void ABlockEnteringTheBottomScoresOnceAndFadesAway()
    {
        using var game = new Session(Session.Play);
        int mark = game.Lines.Count;
        // Entering Bottom scores once: the later floor hit and second entry add no score line.
        // Bottom plays the increase sound rather than the destroy sound, and the block is
        // destroyed within 2 s.
        game.Run("enter Block3 Bottom", "hit Block3 Floor", "enter Block3 Bottom");
        Assert.Single(game.Since(mark), line => line.StartsWith("text ScoreText"));
        Assert.Contains("sound Block3 IncreaseScore", game.Lines);
        Assert.DoesNotContain("sound Block3 BlockDestroy", game.Lines);
        game.Run("wait 2");
        Assert.Contains("destroyed Block3", game.Lines);
    }

    [Fact]
    public void AnExplosiveBlockHitByAnActiveBallSetsOffItsNeighboursOnce()
    {
        using var game = new Session(Session.Play);
        game.Run(Session.Throw("Default"));
        // Two hits 0.02 s apart explode Explosive1 only once, for 20 points. The explosion
        // switches off its mesh and collider.
        game.Run("hit DefaultBall(Clone) Explosive1", "wait 0.02", "hit DefaultBall(Clone) Explosive1", "wait 0.02");
        Assert.Single(game.Lines, "particles Explosive1");
        Assert.Equal("20", Session.Get<Text>("ScoreText").text);
        Assert.False(Session.Get<MeshRenderer>("Explosive1").enabled);
        Assert.False(Session.Get<Collider>("Explosive1").enabled);
        // Explosive2's upward speed after the blast is 500 * (1 - 1 / 1.5) / 2, about 83.3, times
        // one fixed step. Block1 is pushed toward negative x.
        Assert.Equal(500 * (1 - 1 / 1.5f) / 2 * Time.fixedDeltaTime, Session.Get<Rigidbody>("Explosive2").velocity.y, 3);
        Assert.True(Session.Get<Rigidbody>("Block1").velocity.x < 0);
        // The neighbouring explosive goes off later: not at once, but exactly once by 0.3 s.
        Assert.DoesNotContain("particles Explosive2", game.Lines);
        game.Run("wait 0.3");
        Assert.Single(game.Lines, "particles Explosive2");
        game.Run("wait 1.2");
        Assert.Contains("destroyed Explosive1", game.Lines);
    }

    [Fact]
    public void GlassSlowsEveryBallAndBreaksUnderAnActiveOneWithoutPushing()
    {
        using var game = new Session(Session.Play);
        game.Run(Session.Throw("Default"));
        var ball = Session.Get<BallBehaviour>("DefaultBall(Clone)");
        Vector3 thrown = ball.ballRigidbody.velocity;
        // After the floor hit, contact with Glass1 cuts the ball's z speed to 70% without breaking
        // the glass.
        game.Run("hit DefaultBall(Clone) Floor", "hit DefaultBall(Clone) Glass1", "wait 0.02");
        Assert.Equal(thrown.z * 0.7f, ball.ballRigidbody.velocity.z, 1);
        Assert.DoesNotContain("particles Glass1", game.Lines);

        // A freshly thrown heavy ball on Glass1 breaks it with particles and sound. Block3 stays
        // still, no explosive goes off, and Glass1 is destroyed 1.5 s after the hit.
        game.Run("move DefaultBall(Clone) Floor");
        game.Run(Session.Throw("Heavy"));
        game.Run("move HeavyBall(Clone) Glass1", "hit HeavyBall(Clone) Glass1", "wait 1");
        Assert.Contains("particles Glass1", game.Lines);
        Assert.Contains("sound Glass1 GlassDestroy", game.Lines);
        Assert.Equal(Vector3.zero, Session.Get<Rigidbody>("Block3").velocity);
        Assert.DoesNotContain("particles Explosive2", game.Lines);
        game.Run("wait 0.5");
        Assert.Contains("destroyed Glass1", game.Lines);
    }

    [Fact]
    public void QuickScoresMultiplyAndAClearedTowerCompletesTheLevelOnce()
    {
        using var game = new Session(Session.Play);
        // Three blocks on the floor, the third 2.1 s after the others, total 3 points and 50%
        // destroyed, which does not complete the level.
        game.Run("hit Block1 Floor", "hit Block2 Floor", "wait 2.1", "hit Block3 Floor");
        Assert.Equal("3", Session.Get<Text>("ScoreText").text);
        Assert.Equal("50%", Session.Get<Text>("DestroyedText").text);
        Assert.DoesNotContain("anim CompletedText TextAppearing", game.Lines);

        // Clearing the rest completes the level exactly once. It shows Next but not game over,
        // unlocks entry 1, and plays fireworks and win music. The music is at full volume after 4
        // s and stopped after 10 s.
        game.Run("send GameFlowController ExplodeAllBlocks", "wait 1.5");
        Assert.Equal("100%", Session.Get<Text>("DestroyedText").text);
        Assert.Single(game.Lines, "anim CompletedText TextAppearing");
        Assert.Contains("anim NextButton ButtonAppear", game.Lines);
        Assert.False(Engine.Find("GameOverButton").activeSelf);
        Assert.False(DataManager.levelDataList.levels[1].locked);
        Assert.Contains("particles Fireworks1", game.Lines);
        Assert.Contains("sound WinEvent WinMusic", game.Lines);
        var music = Session.Get<AudioSource>("WinEvent");
        game.Run("wait 4");
        Assert.Equal(1f, music.volume, 2);
        game.Run("wait 6");
        Assert.False(music.isPlaying);

        // The unlock was saved, so Level2 can be selected after the relaunch.
        game.Restart("look Level2", "key RightShift", "wait 1");
        Assert.Contains("anim Level2 LevelButtonSelect", game.Lines);
    }

    [Fact]
    public void TheLastLevelShowsGameOverAndLevelsPastTheReadyOnesStayLocked()
    {
        // After UnlockAll and a muted relaunch, completing the selected level shows game over
        // instead of Next.
        using var game = new Session("send DataManager UnlockAll");
        game.Restart("look MuteButton", "key RightShift");
        game.Run(Session.Play);
        game.Run(complete);
        Assert.Contains("anim GameOverButton ButtonAppear", game.Lines);
        Assert.False(Engine.Find("NextButton").activeSelf);
        // Counted across the completion and the clicks on game over, fireworks appear once and
        // then twice. No win music plays while muted.
        game.Run("look GameOverButton", "key RightShift", "wait 6", "key RightShift", "wait 1");
        Assert.Single(game.Lines, "particles Fireworks1");
        game.Run("wait 1", "key RightShift", "wait 1");
        Assert.Equal(2, game.Lines.Count(line => line == "particles Fireworks1"));
        Assert.DoesNotContain("sound WinEvent WinMusic", game.Lines);

        // ClearLevelsData resets the progress. LEVELS_READY completions with Next between them and
        // one more completion show level 4, leave the entry after LEVELS_READY locked and hide
        // Next.
        game.Run("send DataManager ClearLevelsData", "look MenuButton", "key RightShift", "wait 3");
        game.Run(Session.Play);
        for (int level = 0; level < GameConstants.LEVELS_READY; level++)
            game.Run(complete.Concat(new[] { "look NextButton", "key RightShift", "wait 3" }).ToArray());
        game.Run(complete);
        Assert.Equal("4", Session.Get<Text>("LevelText").text);
        Assert.True(DataManager.levelDataList.levels[GameConstants.LEVELS_READY + 1].locked);
        Assert.False(Engine.Find("NextButton").activeSelf);
    }

    [Fact]
    public void HighScoresRankByScorePerShotAndAreSavedOnLeavingACompletedLevel()
    {
        using var game = new Session(Session.Play);
        // One block scored by an active ball gives 10 points over 1 shot, ranked first in its own
        // colour. The empty second slot reads 0 / 0.
        game.Run(Session.Throw("Default"));
        game.Run("hit DefaultBall(Clone) Block1", "hit Block1 Floor", "wait 2");
        Assert.Equal("1. 10 / 1", Session.Get<Text>("HighScore1").text);
        Assert.Equal("2. 0 / 0", Session.Get<Text>("HighScore2").text);
        Assert.NotEqual(Session.Get<Text>("HighScore1").color, Session.Get<Text>("HighScore2").color);

        // Leaving an unfinished level keeps nothing: after the relaunch the top entry reads 0 / 0.
        game.Run("look MenuButton", "key RightShift", "wait 3");
        game.Restart(Session.Play);
        Assert.Equal("1. 0 / 0", Session.Get<Text>("HighScore1").text);

        // Completing with no shot, then leaving through the menu, writes levels.data and unlocks
        // Level2. After the relaunch Level1's top entry reads 13 / 0.
        game.Run(complete);
        game.Run("look MenuButton", "key RightShift", "wait 3");
        Assert.Contains("anim Level2 LevelButtonSelect", game.Lines);
        Assert.True(File.Exists(Path.Combine(game.Folder, "levels.data")));
        game.Restart("look Level1", "key RightShift");
        game.Run(Session.Play);
        Assert.Equal("1. 13 / 0", Session.Get<Text>("HighScore1").text);
    }

    [Fact]
    public void NextLoadsTheFollowingLevel()
    {
        // Next after a completed level spawns Tower2 and sets the level text to 2.
        using var game = new Session(Session.Play);
        game.Run(complete);
        game.Run("look NextButton", "key RightShift", "wait 3");
        Assert.NotNull(Engine.Find("Tower2(Clone)"));
        Assert.Equal("2", Session.Get<Text>("LevelText").text);
    }
}
