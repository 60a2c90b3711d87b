/*
 * End-to-end tests of the shuffle, challenge, tutorial, achievement and input-device modes, each
 * driving a new game in its own temporary data folder through typed commands such as click, wait,
 * key, set, hover and call. Results are read from the text that show returns, from static managers
 * such as PuzzleManager and PlayerManager, and from files the game writes under the data folder.
 * Solve and Lesson are shared helpers used by several tests. Because the tests touch the same
 * static state, the helper class turns off parallel test runs for the assembly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ModesTests
{
    // Colours a solution's cells with the mouse: wakes the mouse, then a click on each coloured cell.
    static void Solve(Play game, string screen, bool[] values, int width)
    {
        // The hover comes first so that the following presses count as mouse input; the
        // input-device test shows the input type follows the last device used.
        game.Run("hover " + screen + "/buttonPause");
        // Values are row-major: index i is column i % width and row i / width, so with width 5
        // index 7 is cell_2_1. Drag with a single path runs hover, press and release over that one
        // cell, which is a plain click.
        foreach (int i in Enumerable.Range(0, values.Length).Where(i => values[i]))
            game.Drag(0, screen + "/cell_" + i % width + "_" + i / width);
    }

    /// <summary>
    /// Object name of the beginner tutorial screen, used as the prefix of command paths.
    /// </summary>
    const string Beginner = "ScreenTutorialBeginner";

    // Opens the beginner lesson and continues through its two message steps to the first grid step.
    static void Lesson(Play game)
    {
        // After the two continues the screen is at step 03/06, which the tutorial test checks.
        // Each wait lets the screen change finish before the next click.
        game.Run("click ScreenTutorial/buttonBeginner", "wait 2", "click " + Beginner + "/buttonContinue", "wait 2.5", "click " + Beginner + "/buttonContinue", "wait 2.5");
    }

    [Fact]
    public void ShuffleFiltersPicksContinuesAndKeepsItsSettings()
    {
        // Levels runs Slot and then picks the Beginner setup, so the test starts on the level
        // browser.
        using (var game = new Play().Levels())
        {
            game.Run("click ScreenLevels/buttonShuffle", "wait 1");
            Assert.Contains("labelPuzzlesAvailable \"60 puzzles available\"", game.Show("PanelShuffle"));
            // Raising the minimum size to 10 leaves 45 of the 60 puzzles, so 15 are smaller than
            // 10.
            game.Run("set PanelShuffle/sliderSizeMin 10");
            Assert.Contains("\"45 puzzles available\"", game.Show("PanelShuffle"));
            // A maximum below the minimum pulls the minimum down as well, and both labels then
            // read 5.
            game.Run("set PanelShuffle/sliderSizeMax 5");
            Assert.Contains("labelSizeMinValue \"5\"\nPanelShuffle/labelSizeMaxValue \"5\"", game.Show("PanelShuffle"));
            game.Run("click PanelShuffle/buttonPlay", "wait 2");
            SPuzzleData first = PuzzleManager.currentSPuzzle;
            Assert.Contains("puzzleID \"<color=#FFAE00FF>PUZZLE</color> 5 x 5\"", game.Show("ScreenPuzzle"));
            // The puzzle is solved from its own solution values, read before the grid changes.
            Solve(game, "ScreenPuzzle", first.values, 5);
            // After the wait the continue button appears, and it starts another random pick, which
            // must have a different id.
            game.Run("wait 6", "click ScreenPuzzle/grid/buttonContinue", "wait 2");
            Assert.NotEqual(first.id, PuzzleManager.currentSPuzzle.id);
            // Giving up and confirming in the message panel leads back to the shuffle panel with
            // its filters still set.
            game.Run("click ScreenPuzzle/buttonPause", "wait 1", "click PanelPause/buttonGiveUp", "wait 1", "click PanelMessage/button1", "wait 2");
            // Of the 15 puzzles of size 5, the one just solved is now left out: 15 - 1 = 14.
            Assert.Contains("\"14 puzzles available\"", game.Show("PanelShuffle"));
            game.Run("set PanelShuffle/toggleSolvedPuzzles true");
            Assert.Contains("\"15 puzzles available\"", game.Show("PanelShuffle"));
            game.Run("click PanelShuffle/buttonBack", "wait 1");
            // Closing the panel stores the settings in PlayerPrefs.json. The check matches two
            // adjacent keys with their indentation, and it stores the solved-puzzle toggle as 1.
            string prefs = File.ReadAllText(Path.Combine(game.data, "PlayerPrefs.json"));
            Assert.Contains("\"RandomSizeMax\": 5,\n  \"RandomSolvedPuzzle\": 1", prefs);
        }
    }

    [Fact]
    public void ARandomPickIsNotAmongTheLastOnesPicked()
    {
        using (var game = new Play().Levels())
        {
            game.Run("click ScreenLevels/buttonShuffle", "wait 1", "set PanelShuffle/sliderSizeMax 5");
            // PickPuzzle is called directly forty times, without going through the panel.
            var picks = Enumerable.Range(0, 40).Select(i => PuzzleManager.PickPuzzle(false).id).ToList();
            for (int i = 0; i < picks.Count; i++)
            {
                // With the maximum at 5, every pick has an id of at most 15.
                Assert.True(int.Parse(picks[i]) <= 15);
                // The window holds up to the four previous picks. For i = 2 it skips 0 and takes
                // 2, and for i = 10 it skips 6 and takes picks 6 to 9.
                Assert.DoesNotContain(picks[i], picks.Skip(i - 4 < 0 ? 0 : i - 4).Take(i < 4 ? i : 4));
            }
            // After forty picks the history holds five entries.
            Assert.Equal(5, PuzzleManager.lastPuzzlesPicked.Count);
        }
    }

    [Fact]
    public void ChallengeModeNeedsSixtySolvedThenPlaysOneOfThem()
    {
        using (var game = new Play().Slot())
        {
            // The profile is new with no solved puzzle, so the random button only shows the
            // message.
            game.Run("call ScreenManager.Open ScreenPlay", "wait 1", "click ScreenPlay/buttonRandom", "wait 1");
            Assert.Contains("\"Solve at least 60 puzzles in Classic mode to play Challenge mode!\"", game.Show("PanelMessage"));
            game.Run("click PanelMessage/button1");
            // Sixty resolved statuses with ids "0001" to "0060" are added straight to the profile,
            // which meets the threshold.
            PlayerManager.profile.puzzles.AddRange(Enumerable.Range(1, 60).Select(i => new PuzzleStatus(i.ToString("0000")) { resolved = true }));
            game.Run("click ScreenPlay/buttonRandom", "wait 1");
            Assert.Contains("\"60 puzzles available\"", game.Show("PanelRandom"));
            // With both sliders at 10, only 10-wide puzzles remain.
            game.Run("set PanelRandom/sliderSizeMin 10", "set PanelRandom/sliderSizeMax 10", "click PanelRandom/buttonPlay", "wait 2");
            Assert.Equal(10, PuzzleManager.currentSPuzzle.width);
            Assert.Contains("<ScreenPuzzle>", game.Show());
        }
    }

    [Fact]
    public void BeginnerTutorialStepsPauseRestartQuitAndFirstCompletion()
    {
        using (var game = new Play().Slot())
        {
            game.Run("click ScreenMain/buttonTutorial", "wait 2");
            // Until the beginner lesson is finished, the expert button is disabled.
            Assert.Contains("buttonExpert [button] [off]", game.Show("ScreenTutorial"));
            // Run fails on any error or caught exception, so this only checks that the settings
            // panel opened from the tutorial takes a joypad button press and closes.
            game.Run("click ScreenTutorial/buttonSettings", "key JoystickButton1", "wait 2", "click PanelGeneral/buttonClose");
            Lesson(game);
            Assert.Contains("STEP</color> 03/06", game.Show(Beginner));
            game.Run("key Escape", "wait 1", "click PanelPause/buttonResume", "wait 1");
            // Space colours the selected cell, and right arrow moves the selection, so the first
            // two cells of the row become "##".
            game.Run("key Space", "key RightArrow", "key Space");
            Assert.Contains("##...", game.Show(Beginner + "/grid"));
            // Restart goes back to step 01/06, not to the step where the pause was opened.
            game.Run("key Escape", "wait 1", "click PanelPause/buttonRestart", "wait 2");
            Assert.Contains("STEP</color> 01/06", game.Show(Beginner));
            // Restart leaves no old grid and gives the arrows back; a second submit during the fade is not a second step.
            Assert.Empty(game.Get<ScreenTutorialBeginner>().grid.cells);
            Assert.Equal(UnityEngine.UI.Navigation.Mode.Automatic, game.Get<ScreenTutorialBeginner>().buttonPause.button.navigation.mode);
            game.Run("key Return", "key Return", "wait 2.5");
            Assert.Contains("STEP</color> 02/06", game.Show(Beginner));
            // Giving up leaves the lesson for the tutorial menu, and the lesson is then started
            // again from its beginning.
            game.Run("key Escape", "wait 1", "click PanelPause/buttonGiveUp", "click PanelMessage/button1", "wait 2");
            Assert.Contains("<ScreenTutorial>", game.Show());
            Lesson(game);
            // Only step assets with a width have a grid. Each one is solved with the mouse, then
            // the wait lets the next step come up.
            foreach (STutoStepData step in Resources.LoadAll<STutoStepData>("Tuto/Beginner").Where(s => s.width > 0))
            {
                Solve(game, Beginner, step.values, step.width);
                game.Run("wait 4.5");
            }
            game.Run("click " + Beginner + "/buttonContinue", "wait 3");
            // The line break right after "[button]" shows the expert button has lost its "[off]"
            // flag.
            Assert.Contains("buttonExpert [button]\n", game.Show("ScreenTutorial"));
            // The finished flag must survive a restart, so it is kept in the saved profile.
            game.Restart();
            Assert.True(PlayerManager.profile.tutoBeginnerFinished);
            // In the expert lesson, two Returns also advance only one step, to 02/06.
            game.Run("click ScreenMain/buttonTutorial", "wait 2", "click ScreenTutorial/buttonExpert", "wait 2", "key Return", "key Return", "wait 2.5");
            Assert.Contains("STEP</color> 02/06", game.Show("ScreenTutorialExpert"));
            game.Run("key Escape", "wait 1", "click PanelPause/buttonRestart", "wait 2");
            ScreenTutorialExpert expert = game.Get<ScreenTutorialExpert>();
            Assert.Empty(expert.grid.cells);
            Assert.Equal(UnityEngine.UI.Navigation.Mode.Automatic, expert.buttonPause.button.navigation.mode);
        }
    }

    [Fact]
    public void SolvingCountsTowardAchievementsShowsAPopupAndStoresThemThroughSteam()
    {
        using (var game = new Play().Levels())
        {
            // The first puzzle of the Beginner browser is 5x5.
            game.Run("click ScreenLevels/buttonPlay", "wait 2");
            // 149 awards already earned: this solve's two step over 150 at once.
            PlayerManager.profile.puzzles.AddRange(Enumerable.Range(100, 50).Select(i => new PuzzleStatus("0" + i) { resolved = true, nbAwards = i < 149 ? 3 : 2 }));
            // Before the solve the blocker lets clicks through. After the solve it catches them
            // while the end sequence plays.
            Assert.False(game.Get<MouseBlocker>().image.raycastTarget);
            Solve(game, "ScreenPuzzle", PuzzleManager.currentSPuzzle.values, 5);
            game.Run("wait 1");
            Assert.True(game.Get<MouseBlocker>().image.raycastTarget);
            Assert.Contains("AchievementListener/prefabAchievementPopup(Clone)/labelTitle \"First picture\"", game.Show());
            // Stats and achievements go to steam/stats.json under the data folder.
            string stats = File.ReadAllText(Path.Combine(game.data, "steam", "stats.json"));
            Assert.Contains("\"ACH_FIRST_PUZZLE\"", stats);
            Assert.Contains("\"NumPuzzles5x5\": 1", stats);
            Assert.Contains("\"ACH_EARN_150_AWARDS\"", stats);
            game.Restart();
            game.Run("click ScreenMain/buttonExtra", "wait 2", "click ScreenExtra/buttonAchievements", "wait 1");
            // The first progress label reads 1/15, which matches the 15 puzzles of size 5 seen in
            // the shuffle test.
            Assert.Contains("labelProgress \"1/15\"", game.Show("PanelAchievements"));
            // The list reuses the popup component. An entry is found by its title, and imageOn
            // shows it is unlocked.
            AchievementPopup first = game.Get<PanelAchievements>().content.GetComponentsInChildren<AchievementPopup>().First(p => p.labelTitle.text == "First picture");
            Assert.True(first.imageOn.activeSelf);
            // An achievement counted in floats shows its progress as well.
            game.Get<AchievementManager>().achievementsDefinition.Find(d => d.id == "ACH_SOLVE_ALL_5X5").type = AchievementDefinition.Type.Float;
            // Leaving and reopening the panel rebuilds the list with the changed definition type.
            game.Run("click PanelAchievements/buttonBack", "click ScreenExtra/buttonAchievements", "wait 1");
            Assert.Contains("labelProgress \"1/15\"", game.Show("PanelAchievements"));
            // An unlock the game makes before Steam's stats have arrived is kept.
            game.Restart(boot: false);
            // The call is made straight after the scene is built, before any boot wait.
            game.Run("call SteamStatsAndAchievements.OnTutoBeginnerComplete", "wait 1");
            Assert.Contains("\"ACH_TUTO_BEGINNER\"", File.ReadAllText(Path.Combine(game.data, "steam", "stats.json")));
        }
    }

    [Fact]
    public void InputDeviceSwitchesModeCursorSelectionAndHints()
    {
        using (var game = new Play().Slot())
        {
            game.Run("hover ScreenMain/buttonPlay", "wait 0.1");
            // Hovering with the mouse keeps the cursor visible.
            Assert.True(Cursor.visible);
            // A key press switches to keyboard mode, which hides the cursor and moves the
            // selection down from buttonPlay to buttonTutorial.
            game.Run("key DownArrow");
            Assert.Equal(UIController.InputType.Keyboard, UIController.Get.inputType);
            Assert.False(Cursor.visible);
            Assert.Equal("buttonTutorial", EventSystem.current.currentSelectedGameObject.name);
            // The axis is held for one short wait and then reset to 0, so it reads as a single
            // press. It switches the input to joypad and moves the selection back to buttonPlay.
            Input.SetAxis("VerticalDpad", -1);
            game.Run("wait 0.1");
            Input.SetAxis("VerticalDpad", 0);
            Assert.Equal(UIController.InputType.Joypad, UIController.Get.inputType);
            Assert.Equal("buttonPlay", EventSystem.current.currentSelectedGameObject.name);
            game.Run("click ScreenMain/buttonTutorial", "wait 2");
            // In joypad mode a newly opened screen selects its first button.
            Assert.Equal("buttonBeginner", EventSystem.current.currentSelectedGameObject.name);
            // Joystick button 1 acts as back and returns to the main menu.
            game.Run("key JoystickButton1", "wait 2");
            Assert.Contains("<ScreenMain>", game.Show());
            game.Run("click ScreenMain/buttonTutorial", "wait 2");
            Lesson(game);
            StepInputTexts hints = Scene.root.GetComponentsInChildren<StepInputTexts>().Single();
            // The step's input hint follows the current device: joypad here, then keyboard after
            // an arrow key, then mouse after a hover.
            Assert.True(hints.textJoypad.activeSelf && !hints.textMouse.activeSelf);
            game.Run("key RightArrow");
            Assert.True(hints.textKeyboard.activeSelf && !hints.textJoypad.activeSelf);
            game.Run("hover " + Beginner + "/buttonPause", "wait 0.1");
            Assert.True(hints.textMouse.activeSelf && !hints.textKeyboard.activeSelf);
            // Joystick button 7 opens the pause panel from a lesson step.
            game.Run("key JoystickButton7", "wait 1");
            Assert.Contains("<PanelPause>", game.Show());
        }
    }
}
