/*
 * Drives the picture editor through Play with clicks, drags, keys and menu indices, then reads
 * results back as text through Show. Paint turns row strings into one drag, and Grid turns a
 * grid's shown text back into row strings, so each test paints and compares grids in the same '#'
 * and '.' notation, top row first. Browse walks the file browser into the test's own data folder,
 * which the save, open, export and import steps need before they touch files. Each test opens its
 * own editor through Play.Editor and disposes it at the end.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// Pic and Puz prefix the picture and puzzle layer panels and end in a slash so child paths can
    /// be appended; Empty is a 5 by 5 grid with no cell set, in Grid's notation.
    /// </summary>
    const string Pic = "PanelEdit/uiPicture/", Puz = "PanelEdit/uiPuzzle/", Empty = "..... ..... ..... ..... .....";

    // A drag over the '#' cells of the rows (top row first) of the layer's grid.
    static void Paint(Play game, string layer, params string[] rows)
    {
        // Each '#' at column x of row y becomes the cell named cell_x_y, and all of them go into
        // one drag with button 0; rows ".....", ".###." drag over cell_1_1, cell_2_1 and cell_3_1
        // in that order.
        game.Drag(0, rows.SelectMany((r, y) => r.Select((c, x) => c == '#' ? layer + "grid/cell_" + x + "_" + y : null)).Where(l => l != null).ToArray());
    }

    static string Grid(Play game, string grid)
    {
        string shown = game.Show(grid.TrimEnd('/'));
        // Keeps what follows the first colon and newline of the shown text, one line per grid row,
        // and joins the rows with spaces, so rows "....." and ".###." come back as "..... .###.";
        // the trailing slash is cut so the grid itself is shown.
        return shown.Substring(shown.IndexOf(":\n") + 2).TrimEnd('\n').Replace('\n', ' ');
    }

    // The file browser goes up to the root folder, then down into the test's data folder.
    static void Browse(Play game)
    {
        // Presses level-up until the path box reads "/", stopping after nine presses even if the
        // root has not been reached.
        for (int i = 0; i < 9 && game.Get<PanelBrowser>().inputDirPath.text != "/"; i++) game.Run("click PanelBrowser/buttonLevelUp");
        // Each folder of game.data is clicked twice, since a single click only selects a folder;
        // empty parts from leading or doubled slashes are skipped.
        foreach (string dir in game.data.Split('/').Where(d => d != "")) game.Run("click PanelBrowser/" + dir, "click PanelBrowser/" + dir);
    }

    [Fact]
    public void EditorToolsPaintTheLayersWithUndoAndThePreviewFollows()
    {
        using (var game = new Play().Editor())
        {
            PanelEdit edit = game.Get<PanelEdit>();
            Paint(game, Pic, ".....", ".###.");
            Assert.Equal("..... .###. ..... ..... .....", Grid(game, Pic + "grid"));
            game.Run("keydown LeftControl", "key Z", "keyup LeftControl");
            // The whole stroke is undone at once, so one drag makes one undo step.
            Assert.Equal(Empty, Grid(game, Pic + "grid"));
            game.Run("keydown LeftControl", "key Y", "keyup LeftControl", "click PanelEdit/panelPalette/buttons2", "click " + Pic + "panel/toggleToolFill");
            game.Drag(0, Pic + "grid/cell_0_0");
            game.Run("click " + Pic + "panel/toggleToolEraser");
            game.Drag(0, Pic + "grid/cell_4_4");
            // Ctrl+Y brought the stroke back, the fill from cell_0_0 covered every cell, and the
            // eraser then cleared only cell 4_4, so the last row ends in '.'.
            Assert.Equal("##### ##### ##### ##### ####.", Grid(game, Pic + "grid"));
            Texture2D preview = (Texture2D)edit.preview.image.texture;
            // The preview's rows run bottom-up: pixel (0,4) is the top-left cell, holding the
            // buttons2 swatch's colour, and pixel (4,0) is the erased bottom-right cell, fully
            // transparent.
            Assert.Equal(new Color(1, 0, 0), preview.GetPixel(0, 4));
            Assert.Equal(0, preview.GetPixel(4, 0).a);
            game.Run("click " + Pic + "panel/toggleToolPickColor");
            // With the picker, button 1 loads the colour of cell 1_1 into the secondary colour
            // rather than the primary.
            game.Drag(1, Pic + "grid/cell_1_1");
            Assert.Equal(Color.black, edit.activeUI.secondaryColor.image.color);
            Assert.Equal(Mode.Erase, edit.activeUI.grid.mode);
            game.Run("click PanelEdit/buttonSwapColors");
            Assert.Equal(Color.black, edit.activeUI.primaryColor.image.color);
            // Clicking buttons3 twice brings up PanelColors, whose red slider set to 1 turns the
            // primary colour into (1,1,0).
            game.Run("click PanelEdit/panelPalette/buttons3", "click PanelEdit/panelPalette/buttons3", "set PanelColors/sliderR 1", "click PanelColors/buttonOK");
            Assert.Equal(new Color(1, 1, 0), edit.activeUI.primaryColor.image.color);
            game.Run("click PanelEdit/buttonResetColors", "click " + Pic + "panel/toggleToolMove");
            // With the move tool, a drag from cell_1_1 to cell_2_2 shifts the picture one column
            // right and one row down.
            Paint(game, Pic, ".....", ".#...", "..#..");
            game.Run("set PanelEdit/sliderColumns 6");
            // Row 0 is now empty and the old bottom row with its erased cell is gone; the old
            // right column was pushed past the edge but kept, since widening to six columns shows
            // it again, so rows 1 to 4 read .#####.
            Assert.Equal("...... .##### .##### .##### .#####", Grid(game, Pic + "grid"));
            game.Run("click PanelEdit/toggleLayerPuzzle");
            Paint(game, Puz, "#.....");
            game.Run("click PanelEdit/buttonToolInvert");
            // Inverting after painting only cell 0_0 sets every other cell of the 6 by 5 grid and
            // clears that one.
            Assert.Equal(".##### ###### ###### ###### ######", Grid(game, Puz + "grid"));
            // The preview's top-left pixel is now transparent, matching the puzzle's empty cell
            // 0_0.
            Assert.Equal(0, ((Texture2D)edit.preview.image.texture).GetPixel(0, 4).a);
            // The clear is undone and redone, and NEW warns that it is not saved.
            game.Run("click PanelEdit/buttonClearPicture", "click YES", "keydown LeftControl", "key Z", "keyup LeftControl");
            Assert.Equal("...... .##### .##### .##### .#####", Grid(game, Pic + "grid"));
            game.Run("keydown LeftControl", "key Y", "keyup LeftControl", "set PanelEdit/menu 7");
            // After the redo the picture is blank again; menu entry 7 then shows a message instead
            // of acting.
            Assert.Equal("...... ...... ...... ...... ......", Grid(game, Pic + "grid"));
            Assert.Contains("Workshop will be available soon", game.Show("PanelMessage"));
            game.Run("click OK", "set PanelEdit/menu 0");
            Assert.Contains("create a new puzzle", game.Show("PanelMessage"));
            game.Run("click YES");
            // After NEW is confirmed the puzzle layer is back to the empty 5 by 5 grid, without
            // the six columns set earlier.
            Assert.Equal(Empty, Grid(game, Puz + "grid"));
            // NEW leaves the grids on its new work: the size set after it is the work's.
            game.Run("set PanelEdit/sliderColumns 7");
            Assert.Equal(7, Main.Get.currentWork.gridWidth);
            // The quit entry, menu 9, is confirmed below, and the game returns to the Workshop
            // screen.
            game.Run("click PanelEdit/toggleLayerPuzzle", "click PanelEdit/buttonToolInvert", "set PanelEdit/menu 9", "wait 1");
            Assert.Contains("quit the editor", game.Show("PanelMessage"));
            game.Run("click YES", "wait 2");
            Assert.Contains("<ScreenWorkshop>", game.Show());
        }
    }

    [Fact]
    public void EditorSavesLoadsExportsAndImportsInTheFoldersItBrowses()
    {
        using (var game = new Play().Editor())
        {
            string works = Path.Combine(game.data, "works");
            // The works folder has to exist before the browser can enter it.
            Directory.CreateDirectory(works);
            Paint(game, Pic, "#....", ".#...");
            // Menu entry 2 opens the browser to save; the typed Stairs is the work's title, while
            // the file keeps the default name new project.ppw.
            game.Run("type PanelEdit/inputPuzzleName Stairs", "set PanelEdit/menu 2");
            Browse(game);
            game.Run("click PanelBrowser/works");
            // A single click only selects the folder, and the action button then offers to open
            // it.
            Assert.Contains("buttonAction/text \"OPEN\"", game.Show("PanelBrowser"));
            // The first action press enters works, and the second saves there.
            game.Run("click PanelBrowser/buttonAction", "click PanelBrowser/buttonAction");
            Paint(game, Pic, ".....", ".....", "..#..");
            // Menu entry 4 and one press export the picture, now with cell 2_2, as image.png
            // beside the saved work.
            game.Run("set PanelEdit/menu 4", "click PanelBrowser/buttonAction");
            Assert.True(File.Exists(Path.Combine(works, "new project.ppw")));
            Assert.True(File.Exists(Path.Combine(works, "image.png")));
            // The PNG export leaves the work's name and its unsaved change.
            game.Run("set PanelEdit/menu 2");
            Assert.Contains("[new project.ppw]", game.Show("PanelBrowser/inputFileName"));
            // NEW asks first because of the unsaved stroke; the open browser starts in works, so
            // one level up shows the data folder.
            game.Run("click PanelBrowser/buttonClose", "set PanelEdit/menu 0", "click YES", "set PanelEdit/menu 1", "click PanelBrowser/buttonLevelUp");
            Assert.Contains("[" + game.data + "]", game.Show("PanelBrowser/inputDirPath"));
            game.Run("click PanelBrowser/works", "click PanelBrowser/works", "click PanelBrowser/new project.ppw", "click PanelBrowser/buttonAction");
            // The loaded file lacks the 2_2 stroke made after saving and brings back the Stairs
            // title.
            Assert.Equal("#.... .#... ..... ..... .....", Grid(game, Pic + "grid"));
            Assert.Contains("[Stairs]", game.Show("PanelEdit/inputPuzzleName"));
            // No YES follows this NEW, since nothing changed after the load; menu entry 3 then
            // opens the import browser.
            game.Run("set PanelEdit/menu 2", "click PanelBrowser/buttonClose", "set PanelEdit/menu 0", "set PanelEdit/menu 3");
            Assert.Equal(Empty, Grid(game, Pic + "grid"));
            game.Run("click PanelBrowser/image.png", "click PanelBrowser/image.png");
            // Importing image.png paints the exported pixels back onto the picture layer, stroke
            // 2_2 included.
            Assert.Equal("#.... .#... ..#.. ..... .....", Grid(game, Pic + "grid"));
        }
    }

    [Fact]
    public void SavingATypedNameAddsTheExtensionAndAsksBeforeOverwriting()
    {
        using (var game = new Play().Editor())
        {
            string file = Path.Combine(game.data, "heart.ppw");
            game.Run("set PanelEdit/menu 2");
            Browse(game);
            game.Run("type PanelBrowser/inputFileName heart", "click PanelBrowser/buttonAction");
            // Typing just heart still writes heart.ppw, with the extension added.
            Assert.True(File.Exists(file));
            Paint(game, Pic, "#");
            game.Run("set PanelEdit/menu 2", "type PanelBrowser/inputFileName heart", "click PanelBrowser/buttonAction");
            // A second save under the same name asks before replacing the file.
            Assert.Contains("File \"heart.ppw\" already exists", game.Show("PanelMessage"));
            game.Run("click NO");
            // NO keeps the old file, whose cell 0_0 is still transparent, and leaves the browser
            // open for the next press.
            Assert.Equal(0, WorkData.Load(file).GetGridColor(0, 0).a);
            game.Run("click PanelBrowser/buttonAction", "click YES");
            Assert.Equal(1, WorkData.Load(file).GetGridColor(0, 0).a);
            // YES overwrites the file with the painted cell and closes the browser.
            Assert.DoesNotContain("PanelBrowser", game.Show());
        }
    }

    [Fact]
    public void ImportingAPngBiggerThanTheEditorIsRefused()
    {
        using (var game = new Play().Editor())
        {
            var tex = new Texture2D(26, 5);
            tex.SetPixel(0, 0, Color.black);
            // A 26 by 5 image with one black pixel is written into the data folder for the import
            // browser to find.
            File.WriteAllBytes(Path.Combine(game.data, "big.png"), tex.EncodeToPNG());
            game.Run("set PanelEdit/menu 3");
            Browse(game);
            game.Run("click PanelBrowser/big.png", "click PanelBrowser/buttonAction");
            Assert.Contains("The image is too big", game.Show("PanelMessage"));
            // The refused import leaves the picture untouched.
            Assert.Equal(Empty, Grid(game, Pic + "grid"));
        }
    }

    [Fact]
    public void CheckTogglesTheSolversCellsAndCloseCancels()
    {
        using (var game = new Play().Editor())
        {
            game.Run("click PanelEdit/toggleLayerPuzzle");
            Paint(game, Puz, "#..#.", ".##..", ".....", ".....", "#####");
            game.Run("set PanelEdit/menu 5", "wait 3", "click PanelChecking/buttonToggle");
            // The toggle shows the solver's cells: only the bottom row, whose clue of five fills
            // it, can be set from these clues.
            Assert.Equal("..... ..... ..... ..... #####", Grid(game, Puz + "grid"));
            // While the solver's cells are shown, the grid label reads Solution.
            Assert.Contains("\"Solution\"", game.Show("PanelEdit/labelGrid"));
            game.Run("click PanelChecking/buttonToggle");
            // A second toggle brings back the painted cells.
            Assert.Equal("#..#. .##.. ..... ..... #####", Grid(game, Puz + "grid"));
            game.Run("click PanelChecking/buttonClose", "click PanelEdit/buttonCheck", "wait 0.5");
            // Closing half a second into a new check leaves no result text, and three seconds
            // later the panel is gone.
            Assert.DoesNotContain("textResult", game.Show("PanelChecking"));
            game.Run("click PanelChecking/buttonClose", "wait 3");
            Assert.DoesNotContain("PanelChecking", game.Show());
        }
    }

    [Fact]
    public void CheckGivesItsFourVerdicts()
    {
        // Cell (x,y) of this 25 by 25 pattern is set when x+y is a multiple of 3, so row 0 starts
        // #..#..#.
        string big = string.Join(" ", Enumerable.Range(0, 25).Select(y => new string(Enumerable.Range(0, 25).Select(x => (x + y) % 3 == 0 ? '#' : '.').ToArray())));
        // Each case gives the rows, the expected message and the expected logicallySolvable and
        // uniqueSolution flags; the 2 by 2 diagonal has two answers, since the other diagonal fits
        // the same clues, while "#..# .##." has one answer that the check still rates not
        // logically solvable.
        var cases = new[] {
            new object[] { ".#. ### .#.", "Good job!", true, true }, new object[] { "#. .#", "not logically solvable", false, false },
            new object[] { "#..# .##.", "not logically solvable", false, true }, new object[] { big, "too many combinations", false, false } };
        using (var game = new Play().Editor())
        {
            game.Run("click PanelEdit/toggleLayerPuzzle");
            foreach (var c in cases)
            {
                string[] rows = ((string)c[0]).Split(' ');
                // Clearing needs YES, and the grid is then sized from the case, e.g. 4 columns and
                // 2 rows for "#..# .##.".
                game.Run("click PanelEdit/buttonClearPuzzle", "click YES", "set PanelEdit/sliderColumns " + rows[0].Length, "set PanelEdit/sliderRows " + rows.Length);
                Paint(game, Puz, rows);
                game.Run("click PanelEdit/buttonCheck", "wait 3");
                Assert.Contains((string)c[1], game.Show("PanelChecking/textResult"));
                // The check also stores both verdicts on the current work.
                Assert.Equal(c[2], Main.Get.currentWork.logicallySolvable);
                Assert.Equal(c[3], Main.Get.currentWork.uniqueSolution);
                game.Run("click PanelChecking/buttonClose");
            }
        }
    }

    [Fact]
    public void PlayTestsThePuzzleWithPauseRestartAndQuitBackToTheWork()
    {
        using (var game = new Play().Editor())
        {
            string[] plus = { "..#..", "#####", "..#..", "..#..", "....." };
            const string play = "PanelTest/grid/container/";
            game.Run("click PanelEdit/toggleLayerPuzzle");
            Paint(game, Puz, plus);
            game.Run("set PanelEdit/menu 6", "wait 3");
            // One drag in the play grid marks cell 0_0, which Grid reads back like an editor
            // layer.
            game.Drag(0, play + "cell_0_0");
            Assert.Contains("\"PUZZLE 5 x 5\"", game.Show("PanelTest/puzzleIDShadow"));
            Assert.Equal("#.... ..... ..... ..... .....", Grid(game, play));
            // Restart, once confirmed, clears the mark.
            game.Run("click PanelTest/buttonPause", "wait 1", "click PanelPause/buttonRestart", "click YES", "wait 3");
            Assert.Equal(Empty, Grid(game, play));
            // These eight cells are the '#' cells of plus, each set by its own drag; once the
            // puzzle is solved the pause button turns off.
            foreach (string cell in new[] { "2_0", "0_1", "1_1", "2_1", "3_1", "4_1", "2_2", "2_3" }) game.Drag(0, play + "cell_" + cell);
            game.Run("wait 3");
            Assert.Contains("buttonPause [button] [off]", game.Show("PanelTest"));
            // Back in the editor, the first click after a test play solved with the mouse paints.
            game.Run("click PanelTest/grid/buttonBack");
            game.Drag(0, Puz + "grid/cell_0_4");
            game.Run("set PanelEdit/menu 6", "wait 3", "click PanelTest/buttonPause", "wait 1", "click PanelPause/buttonGiveUp", "click YES");
            Assert.DoesNotContain("PanelTest", game.Show());
            // Giving up returns to the editor with plus as it was, apart from cell 0_4 painted
            // above, so the last row reads #....
            Assert.Equal(string.Join(" ", plus.Take(4)) + " #....", Grid(game, Puz + "grid"));
        }
    }
}
