/*
 * Checks that menu choices reach their screens and that what they set survives Restart, which
 * relaunches the game on the same data folder. Save slots, settings and the web profile are each
 * read back after one. Each test drives Play with clicks, keys and waits, then checks Show's text,
 * the profile or files under game.data.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenusTests
{
    [Fact]
    public void SaveSlotsAreCreatedReadBackAndErased()
    {
        using (var game = new Play())
        {
            // Picking the empty slot B creates its save and goes on to the main screen.
            game.Run("click SLOT B", "wait 2");
            Assert.Contains("ScreenMain/buttonSlot/textAlt \"SLOT B\"", game.Show());
            // buttonSlots index 1 is slot B, whose alternate text is left fully transparent.
            Assert.Equal(0, game.Get<ScreenProfiles>().buttonSlots[1].textAlt.color.a);
            game.Restart();
            // After a restart the game goes straight to the main screen on slot B.
            Assert.Contains("ScreenMain/buttonSlot/textAlt \"SLOT B\"", game.Show());
            game.Run("click ScreenMain/buttonProfiles", "wait 2", "click SLOT B/buttonErase");
            Assert.Contains("labelCaption \"Delete save\"", game.Show("PanelMessage"));
            // button2 cancels the delete, so the slot keeps its name; button1 below confirms it.
            game.Run("click PanelMessage/button2");
            Assert.Contains("SLOT B/label \"SLOT B\"", game.Show());
            game.Run("click SLOT B/buttonErase", "click PanelMessage/button1");
            game.Restart();
            string shown = game.Show();
            // With no save left, the restart stops on the slot screen with slot B empty.
            Assert.Contains("<ScreenProfiles>", shown);
            Assert.Contains("SLOT B/label \"No Save\"", shown);
        }
    }

    [Fact]
    public void MainMenuButtonsOpenTheirScreensLinksAndQuit()
    {
        using (var game = new Play().Slot())
        {
            foreach (string screen in new[] { "Tutorial", "Workshop", "Extra", "Profiles" })
            {
                game.Run("click ScreenMain/button" + screen, "wait 1");
                string shown = game.Show();
                Assert.Contains("<Screen" + screen + ">", shown);
                Assert.DoesNotContain("<ScreenMain>", shown);
                // Each button has to replace the main screen; the ScreenManager calls then close
                // it and reopen the main screen for the next round.
                game.Run("call ScreenManager.Close Screen" + screen, "call ScreenManager.Open ScreenMain", "wait 1");
            }
            var links = new StringWriter();
            TextWriter stdout = Console.Out;
            // Opened links are written to standard output as OpenURL lines, so output is captured
            // here and restored in finally.
            Console.SetOut(links);
            try { game.Run("click ScreenMain/buttonTwitter", "click ScreenMain/buttonSteam"); }
            finally { Console.SetOut(stdout); }
            Assert.Contains("OpenURL: https://social.example/twitter", links.ToString());
            Assert.Contains("OpenURL: http://steamcommunity.com/", links.ToString());
            game.Run("click ScreenMain/buttonQuit");
            Assert.True(Engine.quitRequested);

            // After quit sets Engine.quitRequested, the game restarts as a WebGL build, whose main
            // screen is the web variant and reaches ScreenPlay and back.
            game.Restart(RuntimePlatform.WebGLPlayer);
            Assert.Contains("ScreenMain <ScreenMainWeb>", game.Show());
            game.Run("click ScreenMain/buttonPlay", "wait 1");
            Assert.Contains("ScreenPlay/buttonClassic", game.Show());
            game.Run("click ScreenPlay/buttonBack", "wait 1");
            Assert.Contains("ScreenMain <ScreenMainWeb>", game.Show());
        }
    }

    [Fact]
    public void FirstPlayAsksTheLevelAndSetsTheProfile()
    {
        using (var game = new Play().Slot())
        {
            game.Run("click ScreenMain/buttonPlay", "wait 1");
            // A slot's first Play asks for the player's level before the levels screen appears.
            Assert.Contains("PanelSetup/buttonIntermediate", game.Show());
            game.Run("click PanelSetup/buttonIntermediate", "wait 2");
            string shown = game.Show();
            Assert.Contains("<ScreenLevels>", shown);
            Assert.DoesNotContain("<PanelSetup>", shown);
            Profile p = PlayerManager.profile;
            // Intermediate leaves theme and hints off and numbers and undo on.
            Assert.Equal(new[] { false, false, true, true }, new[] { p.themeShown, p.hintsEnabled, p.numbersEnabled, p.undoEnabled });
        }
    }

    [Fact]
    public void SettingsTabsShowApplyAndSaveTheirValues()
    {
        using (var game = new Play().Slot())
        {
            game.Run("click ScreenMain/buttonSettings", "wait 1");
            Assert.Contains("TabHints/toggleNumbers [on]", game.Show("PanelGeneral"));
            // After a short wait, JoystickButton5 moves one tab forward from Game to Graphics to
            // Audio, and from Audio it wraps to Hints, which the next check reads.
            game.Run("click PanelGeneral/TabHints/toggleNumbers", "click PanelGeneral/PToggleGame/toggle", "click PanelGeneral/TabGame/toggleSmartSlide",
                "wait 0.2", "key JoystickButton5", "set PanelGeneral/TabGraphics/toggleVSync false", "click PanelGeneral/TabGraphics/buttonApply",
                "wait 0.2", "key JoystickButton5", "set PanelGeneral/TabAudio/sliderMusicVolume 0.25", "click PanelGeneral/TabAudio/toggleMute",
                "wait 0.2", "key JoystickButton5");
            Assert.Contains("PToggleHints/toggle [on]", game.Show("PanelGeneral"));
            Assert.Equal(0, QualitySettings.vSyncCount);
            // VSync off takes effect through Apply, and Mute mutes the music source.
            Assert.True(game.Get<AudioManager>().musicAudioSource.mute);
            game.Run("click PanelGeneral/buttonInfo");
            string info = game.Show("PanelGeneral");
            Assert.Contains("caption \"INFORMATION\"", info);
            Assert.Contains("PToggleAwards/toggle [ ]", info);
            // In the info group, PageUp steps back from Awards to Controls.
            game.Run("click PanelGeneral/PToggleAwards/toggle", "wait 0.2", "key PageUp");
            Assert.Contains("PToggleControls/toggle [on]", game.Show("PanelGeneral/groupInfo"));
            game.Run("click PanelGeneral/buttonClose");

            game.Restart();
            game.Run("click ScreenMain/buttonSettings", "wait 1", "click PanelGeneral/PToggleGame/toggle");
            Assert.Contains("TabGame/toggleSmartSlide [on]", game.Show("PanelGeneral"));
            // Smart slide was saved; JoystickButton4 steps back a tab, Game to Hints, where
            // numbers stayed off and undo on.
            game.Run("wait 0.2", "key JoystickButton4");
            string shown = game.Show("PanelGeneral");
            Assert.Contains("TabHints/toggleNumbers [ ]", shown);
            Assert.Contains("TabHints/toggleUndo [on]", shown);
            // From Hints it wraps back to Audio, with the saved volume and mute.
            game.Run("wait 0.2", "key JoystickButton4");
            shown = game.Show("PanelGeneral");
            Assert.Contains("TabAudio/sliderMusicVolume [0.25]", shown);
            Assert.Contains("TabAudio/toggleMute [on]", shown);
        }
    }

    [Fact]
    public void WebVariantSavesTheProfileInPlayerPrefs()
    {
        using (var game = new Play(RuntimePlatform.WebGLPlayer))
        {
            // Expert setup, three seconds in a level, then suspend and confirm, which stores the
            // progress.
            game.Run("click ScreenMain/buttonPlay", "wait 1", "click ScreenPlay/buttonClassic", "wait 1", "click PanelSetup/buttonExpert", "wait 2", "click ScreenLevels/buttonPlay", "wait 3",
                "click ScreenPuzzle/buttonPause", "wait 1", "click PanelPause/buttonSuspend", "wait 0.5", "click PanelMessage/button1", "wait 2");
            // On the web no player.sav file is written.
            Assert.False(File.Exists(Path.Combine(game.data, "player.sav")));
            game.Restart(RuntimePlatform.WebGLPlayer);
            Profile p = PlayerManager.profile;
            // Expert leaves all four aids off, and the suspended puzzle 0001 is the profile's only
            // entry, with 2 to 3 seconds recorded.
            Assert.Equal(new[] { false, false, false, false }, new[] { p.themeShown, p.hintsEnabled, p.numbersEnabled, p.undoEnabled });
            PuzzleStatus status = Assert.Single(p.puzzles);
            Assert.Equal("0001", status.id);
            Assert.InRange(status.time, 2f, 3f);
        }
    }
}
