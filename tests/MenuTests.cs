/*
 * Menu-scene tests: level buttons and set arrows, the mute button, the control toggle, the info
 * panel, exit, and the scene fades. Gaze and key commands go through a Session, and each test then
 * checks the order of report lines, components fetched by name, and static flags. Restart reopens
 * the same data folder, so several tests also confirm that a setting survived a relaunch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LevelButtonsSelectUnlockedLevelsAndArrowsSwapSets()
    {
        // Level2 is still locked when it is clicked, so it plays no select animation. UnlockAll is
        // checked only after the relaunch.
        using var game = new Session("look Level2", "key RightShift", "send DataManager UnlockAll");
        Assert.DoesNotContain("anim Level2 LevelButtonSelect", game.Lines);

        // After the unlock, Level12 is selected at launch. Clicking Level9 deselects Level12 and
        // then selects Level9, in that order.
        game.Restart("look Level9", "key RightShift");
        Assert.Equal(new[] { "anim Level12 LevelButtonSelect", "anim Level12 LevelButtonDeselect", "anim Level9 LevelButtonSelect" },
            game.Lines.Where(line => line.Contains("LevelButton")));

        // NextArrow plays no set swap here.
        game.Run("wait 1", "look NextArrow", "key RightShift", "wait 1");
        Assert.DoesNotContain("anim LevelSetHolder LevelSetSwap", game.Lines);

        // Two clicks on PrevArrow 0.2 s apart give one swap. The swap selects Level8 and enables
        // NextArrow.
        game.Run("look PrevArrow", "key RightShift", "wait 0.2", "key RightShift", "wait 1.5");
        Assert.Single(game.Lines, "anim LevelSetHolder LevelSetSwap");
        Assert.Contains("anim Level8 LevelButtonSelect", game.Lines);
        Assert.Contains("anim NextArrow ArrowButtonEnable", game.Lines);

        // Starting from the swapped set spawns the tower for level 8.
        game.Run("look StartButton", "key RightShift", "wait 3");
        Assert.NotNull(Engine.Find("Tower8(Clone)"));

        // Entries 0, 1 and 3 keep the struct default of unlocked, and the rest are locked. Only
        // one button is selected after the relaunch, Level2, even though entry 3 is unlocked too.
        var levels = new LevelData[GameConstants.LEVELS_COUNT];
        for (int i = 2; i < levels.Length; i++) levels[i].locked = i != 3;
        DataTests.WriteLevels(game, levels);
        game.Restart();
        Assert.Single(game.Lines, line => line.EndsWith("LevelButtonSelect"));
        Assert.Contains("anim Level2 LevelButtonSelect", game.Lines);
    }

    [Fact]
    public void MuteSwapsItsPicturesSilencesClicksAndIsRestored()
    {
        // Within half a second of muting, the muted picture's alpha reaches 0.56 and the unmuted
        // one's 0. Later clicks on the info and start buttons add no click sound after the mark.
        using var game = new Session("look MuteButton", "key RightShift", "wait 0.5");
        Assert.True(GameFlowController.SoundMuted);
        Assert.Equal(0.56f, Session.Get<Image>("MutedPicture").color.a, 3);
        Assert.Equal(0f, Session.Get<Image>("UnmutedPicture").color.a, 3);
        int mark = game.Lines.Count;
        game.Run("look InfoButton", "key RightShift", "wait 0.5", "look StartButton", "key RightShift", "wait 3");
        Assert.DoesNotContain("sound Player Click", game.Since(mark));

        // The mute state and both alphas come back after the relaunch. Unmuting then swaps the
        // alphas and a click sound plays again.
        game.Restart("wait 0.5");
        Assert.True(GameFlowController.SoundMuted);
        Assert.Equal(0.56f, Session.Get<Image>("MutedPicture").color.a, 3);
        Assert.Equal(0f, Session.Get<Image>("UnmutedPicture").color.a, 3);

        game.Run("look MuteButton", "key RightShift", "wait 0.5");
        Assert.False(GameFlowController.SoundMuted);
        Assert.Equal(0.56f, Session.Get<Image>("UnmutedPicture").color.a, 3);
        Assert.Contains("sound Player Click", game.Lines);
    }

    [Fact]
    public void ToggleSwitchesControlModeByClickOrGazeAndIsRestored()
    {
        // Two RightShift presses on the knob give one ToggleDown line, which leaves cardboard mode
        // off.
        using var game = new Session("wait 0.5", "look ToggleKnob", "key RightShift", "key RightShift");
        Assert.Contains("anim ControlToggle ToggleDown", game.Lines);
        Assert.Single(game.Lines, line => line.StartsWith("anim ControlToggle Toggle") && line.EndsWith("Down"));
        Assert.False(InteractionController.IsCardboardSet());

        // With cardboard off, pressing both joystick buttons on InfoButton opens the panel only
        // once. Joystick2Button0 alone is enough to start the level.
        game.Run("wait 0.5", "look InfoButton", "key Joystick2Button0", "key JoystickButton0", "wait 0.5");
        Assert.Single(game.Lines, "anim InfoPanel InfoPanelAppear");
        game.Run("look StartButton", "key Joystick2Button0", "wait 3");
        Assert.Contains("scene PlayScene", game.Lines);

        // Keyboard mode comes back after the relaunch. Gazing at the toggle for 2.1 s with no key
        // press flips it up and turns cardboard mode on.
        game.Restart("wait 1");
        Assert.False(InteractionController.IsCardboardSet());
        Assert.DoesNotContain("anim ControlToggle ToggleUp", game.Lines);
        game.Run("look Toggle", "wait 2.1");
        Assert.Contains("anim ControlToggle ToggleUp", game.Lines);
        Assert.True(InteractionController.IsCardboardSet());
    }

    [Fact]
    public void InfoButtonOpensAndClosesThePanelWithClickSounds()
    {
        // Opening and then closing the panel is expected to produce three click sounds in all.
        using var game = new Session("look InfoButton", "key RightShift", "wait 0.5", "key RightShift", "wait 0.5");
        Assert.Equal(new[] { "anim InfoPanel InfoPanelAppear", "anim InfoPanel InfoPanelDisappear" },
            game.Lines.Where(line => line.StartsWith("anim InfoPanel")));
        Assert.Equal(3, game.Lines.Count(line => line == "sound Player Click"));
    }

    [Fact]
    public void ExitSavesTheSettingsAndQuitsAfterTheFade()
    {
        // Exit waits for the fade: 2 s in the fade-in has played but no quit is requested, and 1 s
        // later quit is requested. The mute set just before Exit is saved, as the relaunch shows.
        using var game = new Session("look MuteButton", "key RightShift", "look ExitButton", "key RightShift", "wait 2");
        Assert.Contains("anim SceneFade SceneFadeIn", game.Lines);
        Assert.False(Engine.QuitRequested);
        game.Run("wait 1");
        Assert.True(Engine.QuitRequested);

        game.Restart();
        Assert.True(GameFlowController.SoundMuted);
    }

    [Fact]
    public void ScenesFadeOutAndTheLogoFadesOnceARun()
    {
        // After 5 s the menu has faded out and the logo is inactive. Going to play and back to the
        // menu makes three fade-outs in all and leaves the logo active again.
        using var game = new Session("wait 5");
        Assert.Contains("anim SceneFade SceneFadeOut", game.Lines);
        Assert.False(Engine.Find("Logo").activeSelf);

        game.Run("look StartButton", "key RightShift", "wait 3", "look MenuButton", "key RightShift", "wait 8");
        Assert.Equal(3, game.Lines.Count(line => line == "anim SceneFade SceneFadeOut"));
        Assert.True(Engine.Find("Logo").activeSelf);
    }
}
