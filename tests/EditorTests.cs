using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
    static Play Editor()
    {
        var game = new Play();
        game.Run("click SLOT A", "wait 2", "click ScreenMain/buttonEditor", "wait 2");
        return game;
    }

    // A drag over the '#' cells of the rows (top row first) on a layer's grid.
    static string[] Paint(string layer, params string[] rows)
    {
        var lines = rows.SelectMany((r, y) => r.Select((c, x) => c == '#' ? "hover PanelEdit/" + layer + "/grid/cell_" + x + "_" + y : null))
            .Where(l => l != null).ToList();
        lines.Insert(1, "mouse 0 down");
        lines.Add("mouse 0 up");
        return lines.ToArray();
    }

    static string Grid(Play game, string layer, string grid = "/grid")
    {
        string shown = game.Show(layer.Contains("/") ? layer : "PanelEdit/" + layer + grid);
        return shown.Substring(shown.IndexOf(":\n") + 2).TrimEnd('\n').Replace('\n', ' ');
    }

    // The file browser goes up to the root folder, then down into the test's data folder.
    static void Browse(Play game)
    {
        for (int i = 0; i < 9 && game.Get<PanelBrowser>().inputDirPath.text != "/"; i++) game.Run("click PanelBrowser/buttonLevelUp");
        foreach (string dir in game.data.Split('/').Where(d => d != "")) game.Run("click PanelBrowser/" + dir, "click PanelBrowser/" + dir);
    }

    static void WritePng(string path, int w, int h)
    {
        var tex = new Texture2D(w, h);
        for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) tex.SetPixel(x, y, x == y ? Color.black : Color.clear);
        File.WriteAllBytes(path, tex.EncodeToPNG());
    }

    [Fact]
    public void EditorToolsPaintTheLayersWithUndoAndThePreviewFollows()
    {
        using (var game = Editor())
        {
            PanelEdit edit = game.Get<PanelEdit>();
            game.Run(Paint("uiPicture", ".....", ".###."));
            Assert.Equal("..... .###. ..... ..... .....", Grid(game, "uiPicture"));
            game.Run("keydown LeftControl", "key Z", "keyup LeftControl");
            Assert.Equal("..... ..... ..... ..... .....", Grid(game, "uiPicture"));
            game.Run("keydown LeftControl", "key Y", "keyup LeftControl", "click PanelEdit/panelPalette/buttons2", "click PanelEdit/uiPicture/panel/toggleToolFill");
            game.Run("hover PanelEdit/uiPicture/grid/cell_0_0", "mouse 0 down", "mouse 0 up", "click PanelEdit/uiPicture/panel/toggleToolEraser");
            game.Run("hover PanelEdit/uiPicture/grid/cell_4_4", "mouse 0 down", "mouse 0 up");
            Assert.Equal("##### ##### ##### ##### ####.", Grid(game, "uiPicture"));
            Texture2D preview = (Texture2D)edit.preview.image.texture;
            Assert.Equal(new Color(1, 0, 0), preview.GetPixel(0, 4));
            Assert.Equal(Color.black, preview.GetPixel(1, 3));
            Assert.Equal(0, preview.GetPixel(4, 0).a);
            game.Run("click PanelEdit/uiPicture/panel/toggleToolPickColor", "hover PanelEdit/uiPicture/grid/cell_1_1", "mouse 1 down", "mouse 1 up");
            Assert.Equal(Color.black, edit.activeUI.secondaryColor.image.color);
            Assert.Equal(Mode.Erase, edit.activeUI.grid.mode);
            game.Run("click PanelEdit/buttonSwapColors");
            Assert.Equal(Color.black, edit.activeUI.primaryColor.image.color);
            game.Run("click PanelEdit/panelPalette/buttons3", "click PanelEdit/panelPalette/buttons3", "set PanelColors/sliderR 1", "click PanelColors/buttonOK");
            Assert.Equal(new Color(1, 1, 0), edit.activeUI.primaryColor.image.color);
            game.Run("click PanelEdit/buttonResetColors", "click PanelEdit/uiPicture/panel/toggleToolMove", "hover PanelEdit/uiPicture/grid/cell_1_1");
            game.Run("mouse 0 down", "hover PanelEdit/uiPicture/grid/cell_2_2", "mouse 0 up", "set PanelEdit/sliderColumns 6");
            Assert.Equal("...... .##### .##### .##### .#####", Grid(game, "uiPicture"));
            Assert.Contains("\"6 cols\"", game.Show("PanelEdit/textNbColumns"));
            game.Run("click PanelEdit/toggleLayerPuzzle");
            game.Run(Paint("uiPuzzle", "#....."));
            game.Run("click PanelEdit/buttonToolInvert");
            Assert.Equal(".##### ###### ###### ###### ######", Grid(game, "uiPuzzle"));
            Assert.Contains("\"PUZZLE PREVIEW\"", game.Show("PanelEdit/labelPreview"));
            Assert.Equal(0, ((Texture2D)edit.preview.image.texture).GetPixel(0, 4).a);
            game.Run("click PanelEdit/buttonClearPicture", "click YES", "set PanelEdit/menu 7");
            Assert.Equal("...... ...... ...... ...... ......", Grid(game, "uiPicture"));
            Assert.Contains("Workshop will be available soon", game.Show("PanelMessage"));
            game.Run("click OK", "set PanelEdit/menu 0");
            Assert.Equal("..... ..... ..... ..... .....", Grid(game, "uiPuzzle"));
            game.Run("set PanelEdit/menu 9", "wait 2");
            Assert.Contains("<ScreenWorkshop>", game.Show());
        }
    }

    [Fact]
    public void EditorSavesLoadsExportsAndImportsInTheFoldersItBrowses()
    {
        using (var game = Editor())
        {
            Directory.CreateDirectory(Path.Combine(game.data, "works"));
            game.Run(Paint("uiPicture", "#....", ".#..."));
            game.Run("type PanelEdit/inputPuzzleName Stairs", "set PanelEdit/menu 2");
            Browse(game);
            game.Run("click PanelBrowser/works");
            Assert.Contains("buttonAction/text \"OPEN\"", game.Show("PanelBrowser"));
            game.Run("click PanelBrowser/buttonAction", "click PanelBrowser/buttonAction", "set PanelEdit/menu 4", "click PanelBrowser/buttonAction");
            string works = Path.Combine(game.data, "works");
            Assert.True(File.Exists(Path.Combine(works, "new project.ppw")));
            Assert.True(File.Exists(Path.Combine(works, "image.png")));
            game.Run("set PanelEdit/menu 0", "set PanelEdit/menu 1", "click PanelBrowser/buttonLevelUp");
            Assert.Contains("[" + game.data + "]", game.Show("PanelBrowser/inputDirPath"));
            game.Run("click PanelBrowser/works", "click PanelBrowser/works", "click PanelBrowser/new project.ppw", "click PanelBrowser/buttonAction");
            Assert.Equal("#.... .#... ..... ..... .....", Grid(game, "uiPicture"));
            Assert.Contains("[Stairs]", game.Show("PanelEdit/inputPuzzleName"));
            game.Run("set PanelEdit/menu 2", "click PanelBrowser/buttonClose", "set PanelEdit/menu 0", "set PanelEdit/menu 3");
            Assert.Equal("..... ..... ..... ..... .....", Grid(game, "uiPicture"));
            game.Run("click PanelBrowser/image.png", "click PanelBrowser/image.png");
            Assert.Equal("#.... .#... ..... ..... .....", Grid(game, "uiPicture"));
        }
    }

    [Fact]
    public void SavingATypedNameAddsTheExtensionAndAsksBeforeOverwriting()
    {
        using (var game = Editor())
        {
            string file = Path.Combine(game.data, "heart.ppw");
            game.Run("set PanelEdit/menu 2");
            Browse(game);
            game.Run("type PanelBrowser/inputFileName heart", "click PanelBrowser/buttonAction");
            Assert.True(File.Exists(file));
            game.Run(Paint("uiPicture", "#"));
            game.Run("set PanelEdit/menu 2", "type PanelBrowser/inputFileName heart", "click PanelBrowser/buttonAction");
            Assert.Contains("File \"heart.ppw\" already exists", game.Show("PanelMessage"));
            game.Run("click NO");
            Assert.Equal(0, WorkData.Load(file).GetGridColor(0, 0).a);
            game.Run("click PanelBrowser/buttonAction", "click YES");
            Assert.Equal(1, WorkData.Load(file).GetGridColor(0, 0).a);
            Assert.DoesNotContain("PanelBrowser", game.Show());
        }
    }

    [Fact]
    public void ImportingAPngBiggerThanTheEditorIsRefused()
    {
        using (var game = Editor())
        {
            WritePng(Path.Combine(game.data, "big.png"), 26, 5);
            game.Run("set PanelEdit/menu 3");
            Browse(game);
            game.Run("click PanelBrowser/big.png", "click PanelBrowser/buttonAction");
            Assert.Contains("The image is too big", game.Show("PanelMessage"));
            Assert.Equal("..... ..... ..... ..... .....", Grid(game, "uiPicture"));
        }
    }

    [Fact]
    public void CheckTogglesTheSolversCellsAndCloseCancels()
    {
        using (var game = Editor())
        {
            game.Run("click PanelEdit/toggleLayerPuzzle");
            game.Run(Paint("uiPuzzle", "#..#.", ".##..", ".....", ".....", "#####"));
            game.Run("set PanelEdit/menu 5", "wait 3", "click PanelChecking/buttonToggle");
            Assert.Equal("..... ..... ..... ..... #####", Grid(game, "uiPuzzle"));
            Assert.Contains("\"Solution\"", game.Show("PanelEdit/labelGrid"));
            game.Run("click PanelChecking/buttonToggle");
            Assert.Equal("#..#. .##.. ..... ..... #####", Grid(game, "uiPuzzle"));
            game.Run("click PanelChecking/buttonClose", "click PanelEdit/buttonCheck", "wait 0.5");
            Assert.DoesNotContain("textResult", game.Show("PanelChecking"));
            game.Run("click PanelChecking/buttonClose", "wait 3");
            Assert.DoesNotContain("PanelChecking", game.Show());
            Assert.False(Main.Get.currentWork.logicallySolvable);
        }
    }

    [Fact]
    public void CheckGivesItsFourVerdicts()
    {
        using (var game = Editor())
        {
            game.Run("click PanelEdit/toggleLayerPuzzle");
            var big = Enumerable.Range(0, 25).Select(y => new string(Enumerable.Range(0, 25).Select(x => (x + y) % 3 == 0 ? '#' : '.').ToArray())).ToArray();
            var cases = new[] {
                new { rows = new[] { ".#.", "###", ".#." }, text = "Good job!", logical = true, unique = true },
                new { rows = new[] { "#.", ".#" }, text = "not logically solvable", logical = false, unique = false },
                new { rows = new[] { "#..#", ".##." }, text = "not logically solvable", logical = false, unique = true },
                new { rows = big, text = "too many combinations", logical = false, unique = false } };
            foreach (var c in cases)
            {
                game.Run("click PanelEdit/buttonClearPuzzle", "click YES", "set PanelEdit/sliderColumns " + c.rows[0].Length, "set PanelEdit/sliderRows " + c.rows.Length);
                game.Run(Paint("uiPuzzle", c.rows));
                game.Run("click PanelEdit/buttonCheck", "wait 3");
                Assert.Contains(c.text, game.Show("PanelChecking/textResult"));
                Assert.Equal(c.logical, Main.Get.currentWork.logicallySolvable);
                Assert.Equal(c.unique, Main.Get.currentWork.uniqueSolution);
                game.Run("click PanelChecking/buttonClose");
            }
        }
    }

    [Fact]
    public void PlayTestsThePuzzleWithPauseRestartAndQuitBackToTheWork()
    {
        using (var game = Editor())
        {
            string[] plus = { "..#..", "#####", "..#..", "..#..", "....." };
            game.Run("click PanelEdit/toggleLayerPuzzle");
            game.Run(Paint("uiPuzzle", plus));
            game.Run("set PanelEdit/menu 6", "wait 3", "hover PanelTest/grid/container/cell_0_0", "mouse 0 down", "mouse 0 up");
            Assert.Contains("\"PUZZLE 5 x 5\"", game.Show("PanelTest/puzzleIDShadow"));
            Assert.Equal("#.... ..... ..... ..... .....", Grid(game, "PanelTest/grid/container"));
            game.Run("click PanelTest/buttonPause", "wait 1", "click PanelPause/buttonRestart", "click YES", "wait 3");
            Assert.Equal("..... ..... ..... ..... .....", Grid(game, "PanelTest/grid/container"));
            foreach (string cell in new[] { "2_0", "0_1", "1_1", "2_1", "3_1", "4_1", "2_2", "2_3" })
                game.Run("hover PanelTest/grid/container/cell_" + cell, "mouse 0 down", "mouse 0 up");
            game.Run("wait 3");
            Assert.Contains("buttonPause [button] [off]", game.Show("PanelTest"));
            game.Run("click PanelTest/grid/buttonBack", "set PanelEdit/menu 6", "wait 3", "click PanelTest/buttonPause", "wait 1", "click PanelPause/buttonGiveUp", "click YES");
            Assert.DoesNotContain("PanelTest", game.Show());
            Assert.Equal(string.Join(" ", plus), Grid(game, "uiPuzzle"));
        }
    }
}
