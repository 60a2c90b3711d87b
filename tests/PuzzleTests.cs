/*
 * End-to-end tests of the level browser and the puzzle screen, each starting a new game at the
 * Beginner or Expert browser and usually opening the selected puzzle, id "0001". Click turns "x,y"
 * tokens into Drag commands. Solve reads the solution from PuzzleManager.currentSPuzzle and the
 * live grid so that only missing cells are clicked. Error colours and then clears a wrong cell,
 * and Rows cuts the text grid out of show's output. The helpers assume a grid five cells wide.
 * Results are checked in the shown text, in components and in the profile, often after a Restart
 * to see what was saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PuzzleTests
{
    static Play Start(string setup = "Beginner", bool open = true)
    {
        // The setup name picks the PanelSetup button, such as Beginner or Expert.
        var game = new Play().Levels(setup);
        // With open false the test stays on the level browser.
        if (open) Open(game);
        return game;
    }

    // Opens the selected puzzle and wakes the mouse over the grid.
    static void Open(Play game)
    {
        // The final hover puts the game into mouse input before any cell is clicked.
        game.Run("click ScreenLevels/buttonPlay", "wait 3", "hover ScreenPuzzle/cell_4_4");
    }

    // Mouse clicks on cells "x,y x,y"; "x,y-x,y-..." is a drag over those cells.
    static void Click(Play game, int button, string cells)
    {
        // Each space-separated token is its own press and release. "0,1-1,1" becomes cell_0_1 and
        // cell_1_1, which Drag turns into: hover the first cell, press, hover the second, release.
        foreach (string c in cells.Split(' '))
            game.Drag(button, c.Split('-').Select(p => "ScreenPuzzle/cell_" + p.Replace(',', '_')).ToArray());
    }

    // Colours the solution's cells not yet coloured, all or all but the last.
    static void Solve(Play game, bool all = true)
    {
        SPuzzleData d = PuzzleManager.currentSPuzzle;
        var grid = game.Get<ScreenPuzzle>().grid.cells;
        // Cells already coloured are skipped, because a second click clears a cell, as Error
        // shows. Index 7 with width 5 becomes "2,1".
        var cells = Enumerable.Range(0, d.values.Length).Where(i => d.values[i] && grid[i].state != CellState.Colored).Select(i => i % 5 + "," + i / 5).ToList();
        // With all false the last cell is left out, so the puzzle stays one cell short of solved.
        Click(game, 0, string.Join(" ", all ? cells : cells.Take(cells.Count - 1)));
    }

    // An error: colours a cell outside the solution, then clears it.
    static void Error(Play game)
    {
        // The first cell outside the solution, clicked twice: index 0 gives "0,0 0,0", which
        // colours the cell and then clears it.
        int i = System.Array.IndexOf(PuzzleManager.currentSPuzzle.values, false);
        Click(game, 0, i % 5 + "," + i / 5 + " " + i % 5 + "," + i / 5);
    }

    static string Rows(Play game, int n = 5)
    {
        string s = game.Show("ScreenPuzzle/grid/container");
        // The 6 skips the "grid:\n" marker. Each row is 5 characters plus a newline, so n rows
        // take n × 6 characters. In the result, '.' is empty, '#' coloured, 'x' a cross from
        // button 1, and 'm' a mark from button 2.
        return s.Substring(s.IndexOf("grid:\n") + 6, n * 6).Replace("\n", "|");
    }

    static PuzzleStatus Status(string id)
    {
        // The result is null for a puzzle with no saved status, which AwardsDrop counts as 0
        // awards.
        return PlayerManager.profile.puzzles.Find(s => s.id == id);
    }

    [Fact]
    public void LevelBrowserPagesShowsSolvedOnesAndPlaysTheChosen()
    {
        using (var game = Start())
        {
            Solve(game);
            game.Run("wait 4", "click ScreenPuzzle/grid/buttonBack", "wait 2");
            ScreenLevels levels = game.Get<ScreenLevels>();
            ButtonPuzzle first = levels.GetComponentsInChildren<ButtonPuzzle>()[0];
            // The solved puzzle's button shows its picture and award icon 1 but not icon 2, which
            // matches the two awards checked in the saving test.
            Assert.True(first.picture.activeSelf && first.iconsAwards[1].activeSelf && !first.iconsAwards[2].activeSelf);
            Assert.Equal(1f, ((Texture2D)first.image.texture).GetPixel(1, 4).a);
            string info = game.Show("ScreenLevels/prefabPanelPuzzleInfo(Clone)");
            Assert.Contains("textTitle \"Heart\"", info);
            // The time starts with "00:00:0", so the solve took under ten seconds.
            Assert.Contains("textTime \"00:00:0", info);
            Transform pages = levels.panelPuzzles.transform;
            Assert.Equal(4, pages.childCount);
            game.Run("click ScreenLevels/buttonNextGroup", "wait 1");
            // One page step moves the container by 1920.
            Assert.Equal(-1920, pages.localPosition.x);
            Input.SetAxis("Mouse ScrollWheel", 1);
            // "wait 0" runs one frame with the wheel set, so the scroll is read once before it is
            // reset.
            game.Run("wait 0");
            Input.SetAxis("Mouse ScrollWheel", 0);
            game.Run("wait 1");
            Assert.Equal(0, pages.localPosition.x);
            game.Run("key PageDown", "wait 1");
            Assert.Equal(-1920, pages.localPosition.x);
            game.Run("click ScreenLevels/groupBrowserContent/prefabButtonPuzzlesGroup(Clone)", "wait 1");
            Assert.Equal(0, pages.localPosition.x);
            // The second call on the same button starts that puzzle.
            game.Run("hover ScreenLevels/buttonPlay", "call ScreenLevels.OnClickButtonPuzzle 4", "call ScreenLevels.OnClickButtonPuzzle 4", "wait 2");
            Assert.Contains("puzzleSize \"" + PuzzleManager.puzzles[4].tag, game.Show("ScreenPuzzle"));
        }
    }

    [Fact]
    public void ArrowKeysMoveTheSelectionAndItsInfoWithinThePage()
    {
        using (var game = Start(open: false))
        {
            // The right arrow moves the selection to the next puzzle, and the info panel follows
            // it.
            game.Run("hover ScreenLevels/buttonPlay", "click ScreenLevels/panelPuzzles/prefabPuzzlesGroup(Clone)/prefabButtonPuzzle(Clone)", "key RightArrow", "wait 1");
            Assert.Contains("textTag \"" + PuzzleManager.puzzles[1].tag, game.Show("ScreenLevels/prefabPanelPuzzleInfo(Clone)"));
            PlayerManager.profile.bonusLevelsUnlocked = true;
            // Bonus levels are unlocked before the browser is reopened, so that group 4 can be
            // opened.
            game.Run("click ScreenLevels/buttonBack", "wait 2", "click ScreenMain/buttonPlay", "click PanelSetup/buttonBeginner", "wait 3", "call ScreenLevels.OnClickPuzzlesGroup 4", "wait 1", "key LeftArrow", "wait 1");
            Assert.Equal("0151", EventSystem.current.currentSelectedGameObject.GetComponent<ButtonPuzzle>().data.id);
        }
    }

    [Fact]
    public void LockRuleKeepsTenPuzzlesAheadOfTheSolvedCount()
    {
        using (var game = Start(open: false))
        {
            ScreenLevels levels = game.Get<ScreenLevels>();
            // With nothing solved, only the first 10 buttons are open.
            Assert.Equal(Enumerable.Range(0, 60).Select(i => i >= 10), levels.GetComponentsInChildren<ButtonPuzzle>().Select(b => b.iconLock.activeSelf));
            // Selecting a locked puzzle disables the play button.
            game.Run("call ScreenLevels.OnClickButtonPuzzle 10");
            Assert.Contains("buttonPlay [button] [off]", game.Show("ScreenLevels"));
            foreach (string id in new[] { "0001", "0002", "0020" })
                PlayerManager.profile.puzzles.Add(new PuzzleStatus(id) { resolved = true });
            game.Run("click ScreenLevels/buttonBack", "wait 2", "click ScreenMain/buttonPlay", "wait 3");
            ButtonPuzzle[] buttons = levels.GetComponentsInChildren<ButtonPuzzle>();
            // Three solved puzzles give 3 + 10 = 13 open buttons. Index 19 (id "0020") is open
            // anyway because it is solved, and it shows its picture.
            Assert.Equal(Enumerable.Range(0, 60).Select(i => i >= 13 && i != 19), buttons.Select(b => b.iconLock.activeSelf));
            Assert.True(buttons[19].picture.activeSelf);
        }
    }

    [Fact]
    public void SolvingSavesBestTimeAwardsAndAchievementsThenContinues()
    {
        using (var game = Start())
        {
            // The clue digit is the second-to-last character of each numberPrefab line.
            string clues = string.Concat(game.Show("ScreenPuzzle/grid").Split('\n').Where(l => l.Contains("numberPrefab")).Select(l => l[l.Length - 2]));
            Assert.Equal("11553124442", clues);
            // One drag across row 1 colours all five cells.
            Click(game, 0, "0,1-1,1-2,1-3,1-4,1");
            Assert.Equal(".....|#####|.....|", Rows(game, 3));
            game.Run("wait 2");
            Solve(game, false);
            // The last missing cell is coloured with the keyboard, so completion is reached by a
            // key press.
            game.Run("key DownArrow", "key LeftArrow", "key Space", "wait 4");
            Assert.Contains("grid/buttonContinue [button]", game.Show("ScreenPuzzle"));
            game.Run("click ScreenPuzzle/grid/buttonContinue", "wait 1");
            Assert.Contains("puzzleSize \"Symbols\"", game.Show("ScreenPuzzle"));
            game.Restart();
            PuzzleStatus solved = Status("0001");
            // A solved puzzle keeps no saved grid.
            Assert.True(solved.resolved && solved.nbAwards == 2 && solved.grid == null);
            Assert.InRange(solved.bestTime, 5, 7);
            Assert.True(PlayerManager.profile.achievements.Find(a => a.id == "ACH_FIRST_PUZZLE").completed);
        }
    }

    [Fact]
    public void SolvedWhenColouredCellsAreExactlyTheSolutionWhateverTheCrossesAndMarks()
    {
        using (var game = Start())
        {
            // The crosses at 0,0 and 4,4 and the mark at 0,4 become 'x' and 'm' in the rows below.
            Click(game, 1, "0,0 4,4");
            Click(game, 2, "0,4");
            Solve(game, false);
            // Cell 2,4 completes the solution, but 4,0 is an extra coloured cell.
            Click(game, 0, "4,0 2,4");
            Assert.Equal("x#.##|#####|#####|.###.|m.#.x|", Rows(game));
            // The line break right after "[button]" means pause is still enabled, so the puzzle is
            // not yet solved.
            Assert.Contains("buttonPause [button]\n", game.Show("ScreenPuzzle"));
            // Clearing 4,0 leaves exactly the solution coloured, and the puzzle ends even with the
            // crosses and mark still present.
            Click(game, 0, "4,0");
            Assert.Contains("buttonPause [button] [off]", game.Show("ScreenPuzzle"));
        }
    }

    [Fact]
    public void CluesLightWhereADeductionExistsAndFadeWhenTheGroupIsClosed()
    {
        using (var game = Start())
        {
            Number[] n = game.Get<ScreenPuzzle>().GetComponentsInChildren<Number>();
            Assert.Equal(new[] { false, false, true }, new[] { n[0].lighted, n[1].lighted, n[2].lighted });
            // Colouring 0,1 and 0,2 and crossing 0,3 lights clue 6 without fading it. Crossing 0,0
            // fades it, and crossing 0,4 unlights it, leaving its alpha at 0.35.
            Click(game, 0, "0,1-0,2");
            Click(game, 1, "0,3");
            Assert.True(n[6].lighted && !n[6].faded);
            Click(game, 1, "0,0");
            Assert.True(n[6].lighted && n[6].faded);
            Click(game, 1, "0,4");
            Assert.False(n[6].lighted);
            Assert.Equal(0.35f, n[6].text.color.a);
        }
    }

    [Fact]
    public void AwardsDropOneForHintsAndOneForErrors()
    {
        // Puzzle 0001 is solved cleanly, 0002 with one error, and 0003 with hints turned on plus
        // one error. Puzzle 0004 is never finished, so it has no status.
        using (var game = Start("Expert"))
        {
            Solve(game);
            game.Run("wait 4", "click ScreenPuzzle/grid/buttonContinue", "wait 3", "hover ScreenPuzzle/cell_4_4");
            Error(game);
            Solve(game);
            game.Run("wait 4", "click ScreenPuzzle/grid/buttonContinue", "wait 3", "click ScreenPuzzle/buttonPause", "click PanelPause/buttonSettings",
                "set PanelGeneral/TabHints/toggleHints true", "click PanelGeneral/buttonClose", "click PanelPause/buttonResume", "wait 1", "hover ScreenPuzzle/cell_4_4");
            Error(game);
            Solve(game);
            game.Run("wait 4");
            // The third solve shows one award.
            Assert.Equal(1, game.Get<ScreenPuzzle>().grid.awards.awards.Count(a => a.enabled));
            Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { "0001", "0002", "0003", "0004" }.Select(id => Status(id) == null ? 0 : Status(id).nbAwards));
        }
    }

    [Fact]
    public void PauseOnFocusLossOrOverlayResumesRestartsAndGivesUp()
    {
        using (var game = Start())
        {
            Click(game, 0, "0,1");
            game.Run("call ScreenPuzzle.OnApplicationFocus False");
            string time = game.Show("ScreenPuzzle/timer");
            // The 2 seconds, settings, achievements and a cancelled restart all happen while
            // paused, so the timer text must not change.
            game.Run("wait 2", "click PanelPause/buttonSettings", "set PanelGeneral/TabGame/toggleSmartSlide true", "click PanelGeneral/buttonClose",
                "click PanelPause/buttonAchievements", "click PanelAchievements/buttonBack", "click PanelPause/buttonRestart", "click PanelMessage/button2");
            Assert.Equal(time, game.Show("ScreenPuzzle/timer"));
            // While paused, the grid is not shown.
            Assert.DoesNotContain("container grid", game.Show("ScreenPuzzle"));
            game.Run("click PanelPause/buttonResume", "wait 1");
            // Smart slide was turned on during the pause. The drag turns down to 2,3, yet the
            // stroke stays on row 2 and colours 2,2.
            Click(game, 0, "0,2-1,2-2,3");
            Assert.Equal(".....|#....|###..|", Rows(game, 3));
            Assert.NotEqual(time, game.Show("ScreenPuzzle/timer"));
            // Opening the Steam overlay brings up the pause panel, and restarting from it clears
            // the grid.
            game.Run("call SteamFriends.ActivateGameOverlayToWebPage about:blank", "click PanelPause/buttonRestart", "click PanelMessage/button1", "wait 1");
            Assert.Equal(".....|.....|", Rows(game, 2));
            Click(game, 0, "0,1");
            game.Run("click ScreenPuzzle/buttonPause", "click PanelPause/buttonGiveUp", "click PanelMessage/button1", "wait 2");
            Assert.Contains("<ScreenLevels>", game.Show());
            // Giving up leaves no saved grid for the puzzle.
            Assert.Null(Status("0001").grid);
            // Achievements and settings closed later from other screens no longer reach the pause panel.
            game.Run("click ScreenLevels/buttonBack", "wait 2", "click ScreenMain/buttonExtra", "wait 2", "click ScreenExtra/buttonAchievements", "wait 1", "click PanelAchievements/buttonBack");
            Assert.Equal(game.Get<ScreenExtra>().transform, EventSystem.current.currentSelectedGameObject.transform.parent);
            game.Run("click ScreenExtra/buttonBack", "wait 2", "click ScreenMain/buttonEditor", "wait 2", "set PanelEdit/menu 8", "click PanelGeneral/buttonClose");
            Assert.NotEqual(game.Get<PanelPause>().transform, EventSystem.current.currentSelectedGameObject.transform.parent);
        }
    }

    [Fact]
    public void SuspendSavesGridTimeAndUndoForTheNextRunWhereUndoRedoStepByChange()
    {
        using (var game = Start())
        {
            // The drag over two cells is one change and the cross is another, which is why two
            // undos below clear everything.
            Click(game, 0, "0,1-1,1");
            Click(game, 1, "0,0");
            game.Run("wait 2", "click ScreenPuzzle/buttonPause", "click PanelPause/buttonSuspend", "click PanelMessage/button1", "wait 2");
            // The disk icon marks a suspended puzzle on its browser button.
            Assert.True(game.Get<ScreenLevels>().GetComponentsInChildren<ButtonPuzzle>()[0].iconDisk.activeSelf);
            float time = Status("0001").time;
            game.Restart();
            game.Run("click ScreenMain/buttonPlay", "click PanelSetup/buttonBeginner", "wait 3");
            Open(game);
            Assert.Equal("x....|##...|", Rows(game, 2));
            // The timer resumes from the saved time, with up to 3.5 seconds allowed for the
            // opening.
            Assert.InRange(game.Get<ScreenPuzzle>().timer.time, time, time + 3.5f);
            game.Run("click ScreenPuzzle/buttonUndo", "click ScreenPuzzle/buttonUndo");
            Assert.Equal(".....|.....|", Rows(game, 2));
            // At the start of the history, undo is disabled.
            Assert.Contains("buttonUndo [button] [off]", game.Show("ScreenPuzzle"));
            // Redo brings back only the drag, not the cross.
            game.Run("click ScreenPuzzle/buttonRedo");
            Assert.Equal(".....|##...|", Rows(game, 2));
            // A new change drops the redo history.
            Click(game, 2, "4,4");
            Assert.Contains("buttonRedo [button] [off]", game.Show("ScreenPuzzle"));
            game.Run("click ScreenPuzzle/buttonUndo", "click ScreenPuzzle/buttonRedo");
            Assert.Equal(".....|##...|.....|.....|....m|", Rows(game));
            // Filling marked cells, by a press and by a drag, then undoing brings the marks back.
            Click(game, 2, "3,4");
            // The drag starts on the marked cell 4,4 and ends on the marked cell 3,4, colouring
            // both, and the single undo restores both marks.
            Click(game, 0, "4,4-3,4");
            game.Run("click ScreenPuzzle/buttonUndo");
            Assert.Equal(".....|##...|.....|.....|...mm|", Rows(game));
        }
    }
}
