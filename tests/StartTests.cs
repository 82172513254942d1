/*
 * Runs a game session from the start menu into the first level, checking the saved data files and
 * the level button images first, then the starting score, counters and ball holders.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartsInTheMenuAndLoadsTheFirstLevel()
    {
        using var game = new Session();
        Assert.True(File.Exists(Path.Combine(game.Folder, "player.data")));
        Assert.True(File.Exists(Path.Combine(game.Folder, "levels.data")));
        Assert.Contains("anim Level1 LevelButtonSelect", game.Lines);
        // Level 2 must show the lock sprite while level 1 shows its own image.
        Assert.Equal("LockImage", Session.Get<Image>("Level2Label").sprite.name);
        Assert.Equal("Level1Image", Session.Get<Image>("Level1Label").sprite.name);

        // Inputs run in the order given, so the wait comes after the key press on the start
        // button.
        game.Run("look StartButton", "key RightShift", "wait 3");
        Assert.Contains("scene PlayScene", game.Lines);
        Assert.NotNull(Engine.Find("Tower1(Clone)"));
        Assert.Equal("1", Session.Get<Text>("LevelText").text);
        Assert.Equal("0", Session.Get<Text>("ScoreText").text);
        Assert.Equal("0%", Session.Get<Text>("DestroyedText").text);
        // Each ball kind is paired with the limit text it should show, and its holder's first
        // child must be a clone of that ball.
        foreach (var (kind, limit) in new[] { ("Default", "5"), ("Heavy", "3"), ("Explosive", "2") })
        {
            Assert.Equal(limit, Session.Get<Text>(kind + "Limit").text);
            Assert.Equal(kind + "Ball(Clone)", Session.At(kind + "Holder").GetChild(0).name);
        }
    }
}
