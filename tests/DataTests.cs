/*
 * Tests for the game's saved data: debug messages that explode or move blocks, clearing the player
 * settings, and rebuilding a levels file whose length or content does not fit. Each test drives a
 * Session and then restarts it on the same data folder to see what was saved. It then checks
 * report lines and static state such as DataManager.levelDataList.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Overwrites the session's levels.data with a BinaryFormatter graph of the given array, so the
    /// next Restart loads it. A null argument is written as a LevelDataList whose levels field is
    /// null.
    /// </summary>
    internal static void WriteLevels(Session game, LevelData[] levels)
    {
        using var stream = File.Create(Path.Combine(game.Folder, "levels.data"));
        new BinaryFormatter().Serialize(stream, new LevelDataList { levels = levels });
    }

    [Fact]
    public void DebugCallsMoveAndExplodeBlocks()
    {
        using var game = new Session(Session.Play);
        game.Run("send GameFlowController ExplodeOneBlock", "wait 0.1");
        Assert.Contains("particles Explosive1", game.Lines);
        Assert.DoesNotContain("particles Glass1", game.Lines);
        game.Run("send GameFlowController DestroyAllBlocks");
        Assert.Equal(-29.5f, Session.At("Block1").position.y, 3);
        Assert.Equal(-26.75f, Session.At("Glass1").position.y, 3);
    }

    [Fact]
    public void ClearPlayerDataSavesTheDefaultsAnew()
    {
        using var game = new Session("look MuteButton", "key RightShift", "look StartButton", "key RightShift", "wait 3");
        // The first run muted the sound and started a level. ClearPlayerData leaves this run
        // muted, but the launch after it sees the defaults again.
        game.Restart("send DataManager ClearPlayerData");
        Assert.True(GameFlowController.SoundMuted);
        game.Restart();
        Assert.False(GameFlowController.SoundMuted);
        Assert.True(InteractionController.IsCardboardSet());
    }

    [Fact]
    public void ALevelsFileOfAnotherLengthIsRebuiltKeepingItsEntries()
    {
        using var game = new Session();
        var levels = new LevelData[5];
        levels[1] = new LevelData { locked = false, scores = new[] { new[] { 7, 1 }, new[] { 5, 1 }, new[] { 3, 1 } } };
        // The file has five entries, fewer than LEVELS_COUNT. Entries 0 and 1 are unlocked, and
        // entry 1 has the top score 7 with 1 shot.
        for (int i = 2; i < levels.Length; i++) levels[i].locked = true;
        WriteLevels(game, levels);

        // The wrong length is reported, yet Level2 is selected and 7 / 1 is shown, so the old
        // entries are kept. The array grows to LEVELS_COUNT with entry 11 locked.
        game.Restart(Session.Play);
        Assert.Contains("error Error restoring levels data!", game.Lines);
        Assert.Contains("anim Level2 LevelButtonSelect", game.Lines);
        Assert.Equal(GameConstants.LEVELS_COUNT, DataManager.levelDataList.levels.Length);
        Assert.True(DataManager.levelDataList.levels[11].locked);
        Assert.Contains("text HighScore1: 1. 7 / 1", game.Lines);

        // The rebuilt file was saved, so this launch reads it without the error.
        game.Restart();
        Assert.DoesNotContain("error Error restoring levels data!", game.Lines);

        // A null levels array is also reported and rebuilt, and then Level1 is selected.
        WriteLevels(game, null);
        game.Restart();
        Assert.Contains("error Error restoring levels data!", game.Lines);
        Assert.Contains("anim Level1 LevelButtonSelect", game.Lines);
        Assert.Equal(GameConstants.LEVELS_COUNT, DataManager.levelDataList.levels.Length);
    }
}
