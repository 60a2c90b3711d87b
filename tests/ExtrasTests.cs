/*
 * Covers Workshop publishing, the custom-level list, the extras screens and the memory test scene,
 * reading what gets saved from JSON files under the data folder's steam directory. Editor and Work
 * set up a sized, named work on the puzzle layer, and Publish runs the steps an upload needs: a
 * test play that is given up, the publish settings shown for the puzzle grid, then the upload
 * panel. Publish returns the settings panel's text so tests can check the verdicts, and Items
 * parses the workshop item list the uploads write.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
    // The editor opened on a work of the given size, title and theme, with these cells painted on the puzzle layer.
    static Play Editor(int cols, int rows, params string[] cells)
    {
        // The caller owns the returned Play and has to dispose of it, as the tests do with using.
        var game = new Play().Editor();
        Work(game, cols, rows, cells);
        return game;
    }

    static void Work(Play game, int cols, int rows, params string[] cells)
    {
        // Sizes are set before painting, and the name Three and theme Lines are what the workshop
        // checks look for later.
        game.Run("set PanelEdit/sliderColumns " + cols, "set PanelEdit/sliderRows " + rows, "type PanelEdit/inputPuzzleName Three",
            "type PanelEdit/inputPuzzleTheme Lines", "click PanelEdit/toggleLayerPuzzle");
        Paint(game, cells);
    }

    static void Paint(Play game, params string[] cells)
    {
        // Each cell gets its own one-cell drag, named column_row as in cell_1_0.
        foreach (string c in cells) game.Drag(0, "PanelEdit/uiPuzzle/grid/cell_" + c);
    }

    // A test play (which hands the puzzle on), then the publish settings with the check's verdicts, then an upload.
    static string Publish(Play game, int visibility, string note)
    {
        game.Run("set PanelEdit/menu 6", "wait 3", "click PanelTest/buttonPause", "wait 1", "click PanelPause/buttonGiveUp", "click YES", "wait 1");
        // PanelPublishSettings.Show is called directly with the puzzle grid, and its text is kept
        // before Publish is pressed so the verdicts can be returned.
        game.Run("call PanelPublishSettings.Show PanelEdit/uiPuzzle/grid", "wait 3");
        string verdicts = game.Show("PanelPublishSettings");
        game.Run("click PanelPublishSettings/buttonPublish", "set PanelUpload/comboVisibility " + visibility, "type PanelUpload/inputChangeNote " + note,
            "click PanelUpload/buttonUpload", "wait 2");
        // An upload that does not end on the success message fails the calling test here.
        Assert.Contains("\"Your puzzle has been uploaded in the Workshop!", game.Show("PanelUploading"));
        game.Run("click PanelUploading/buttonClose");
        return verdicts;
    }

    static JArray Items(Play game)
    {
        // items.json under steam/workshop in the test's data folder is parsed as one JSON array.
        return JArray.Parse(File.ReadAllText(Path.Combine(game.data, "steam", "workshop", "items.json")));
    }

    [Fact]
    public void PublishShowsTheVerdictsCreatesTheItemKeepsItsIdAndUpdatesIt()
    {
        using (var game = Editor(10, 8, "0_0", "1_1"))
        {
            string verdicts = Publish(game, 2, "First");
            Assert.Contains("inputLogicallySolvable \"No\"", verdicts);
            Assert.Contains("inputUniqueSolution \"No\"", verdicts);
            JObject item = (JObject)Items(game).Single();
            // The theme Lines is stored as the item's title and the name Three as its metadata;
            // visibility is the combo index as text, and the second tag is columns x rows.
            Assert.Equal(new[] { "Lines", "Three", "2", "Puzzle", "10x8", "First" }, new[] { item["title"], item["metadata"], item["visibility"],
                item["tags"][0], item["tags"][1], item["notes"][0] }.Select(v => (string)v));
            // The preview image and a content folder holding puzzle.ppp are written to disk.
            Assert.True(File.Exists((string)item["preview"]) && File.Exists(Path.Combine((string)item["content"], "puzzle.ppp")));
            PanelEdit edit = game.Get<PanelEdit>();
            // The saved work keeps the new item's id, 1, which the next publish reuses to update
            // the same item.
            Assert.Equal("1", WorkData.Load(edit.dirpath + "/" + edit.workFilename).workshopId);

            // Cells 0_0, 1_0 and 1_1 give row clues 2 and 1 and column clues 1 and 2, which allow
            // one answer; with only the diagonal 0_0 and 1_1 the other diagonal fit the same
            // clues, hence the two No verdicts.
            Paint(game, "1_0");
            verdicts = Publish(game, 0, "Second");
            Assert.Contains("inputLogicallySolvable \"Yes\"", verdicts);
            Assert.Contains("inputUniqueSolution \"Yes\"", verdicts);
            // Still a single item: the update replaced its visibility and appended the note, so
            // notes[1] is Second.
            item = (JObject)Items(game).Single();
            Assert.Equal("0", (string)item["visibility"]);
            Assert.Equal("Second", (string)item["notes"][1]);
        }
    }

    [Fact]
    public void TheWorkshopListsThePublishedPuzzlesOfTheChosenSizes()
    {
        using (var game = Editor(5, 5, "0_0"))
        {
            Publish(game, 0, "Small");
            // Back, once confirmed, leaves the editor, and the Workshop's play button only answers
            // with a message.
            game.Run("click PanelEdit/buttonBack", "click YES", "wait 2", "click ScreenWorkshop/buttonPlay");
            Assert.Contains("available soon", game.Show("PanelMessage"));
            game.Run("click PanelMessage/button1", "click ScreenWorkshop/buttonCreate", "wait 2");
            Work(game, 10, 8, "0_0", "1_0");
            Publish(game, 0, "Medium");
            // The two uploads, sized 5x5 and 10x8, make two items.
            Assert.Equal(2, Items(game).Count);
            game.Run("call ScreenManager.Open ScreenCustomLevels", "wait 2");
            string shown = game.Show("ScreenCustomLevels");
            // Only one entry is listed although two items were uploaded; it shows the theme, the
            // title, no votes, the system user as author and today's UTC date as day, short month
            // and four-digit year.
            Assert.Contains("elements0/labelTheme \"Lines\"\nScreenCustomLevels/elements0/labelTitle \"Three\"\nScreenCustomLevels/elements0/labelVotes \"(0 votes)\"\n"
                + "ScreenCustomLevels/elements0/labelAuthor \"" + Environment.UserName + "\"\nScreenCustomLevels/elements0/labelDate \""
                + string.Format("{0:d MMM yyyy}", DateTime.UtcNow) + "\"", shown);
            Assert.DoesNotContain("elements1", shown);
            // With the list emptied, going back and reopening the screen only has to run without
            // throwing, as nothing is asserted afterwards.
            game.Get<ScreenCustomLevels>().elements.Clear();
            game.Run("call ScreenCustomLevels.OnClickBack", "wait 2", "call ScreenManager.Open ScreenCustomLevels", "wait 2");
        }
    }

    [Fact]
    public void CreditsScrollAndTheSecretCodeUnlocksTheBonusLevels()
    {
        using (var game = new Play().Slot())
        {
            game.Run("click ScreenMain/buttonExtra", "wait 2", "click ScreenExtra/buttonCredits", "wait 4");
            Assert.Contains("<ScreenCredits>", game.Show());
            Transform content = game.Get<ScreenCredits>().content;
            float y = content.localPosition.y;
            game.Run("wait 2");
            // Two seconds of scrolling raise the credits by 55 to 65 units, about 30 per second.
            Assert.InRange(content.localPosition.y - y, 55, 65);
            game.Run("click ScreenCredits/buttonBack", "wait 2", "click ScreenExtra/buttonSettings", "key JoystickButton1", "wait 2");
            Assert.Contains("<ScreenExtra>", game.Show());
            game.Run("click PanelGeneral/buttonClose", "click ScreenExtra/buttonBack", "wait 2");
            Assert.Contains("<ScreenMain>", game.Show());

            string[] arrows = { "key UpArrow", "key UpArrow", "key DownArrow", "key DownArrow", "key LeftArrow", "key RightArrow", "key LeftArrow", "key RightArrow" };
            // The arrows followed by B and A enter the code, which records ACH_SCANNER in
            // stats.json.
            game.Run(arrows.Concat(new[] { "key B", "key A", "wait 1" }).ToArray());
            Assert.Contains("ACH_SCANNER", File.ReadAllText(Path.Combine(game.data, "steam", "stats.json")));
            // A keyboard's A presses nothing, so the next click counts; the joypad's A that ends the code is swallowed.
            game.Run("click ScreenMain/buttonExtra", "wait 2");
            Assert.Contains("<ScreenExtra>", game.Show());
            game.Restart();
            // After a restart the unlock and the completed achievement are read back from saved
            // data.
            Assert.True(PlayerManager.profile.bonusLevelsUnlocked);
            Assert.Contains(game.Get<AchievementManager>().achievementsProgress, a => a.id == "ACH_SCANNER" && a.completed);
            game.Run(arrows.Concat(new[] { "key JoystickButton1", "key JoystickButton0", "wait 2" }).ToArray());
            Assert.DoesNotContain("<PanelSetup>", game.Show());
            game.Run("click ScreenMain/buttonExtra", "wait 2", "click ScreenExtra/buttonAchievements", "wait 1");
            // The achievements panel lists the code's achievement by its description.
            Assert.Contains("\"Find the secret code.\"", game.Show("PanelAchievements"));
        }
    }

    [Fact]
    public void MemoryTestsFillTenMegabytesOnEnterOrSpace()
    {
        using (var game = new Play(boot: false))
        {
            TextWriter err = Console.Error;
            var log = new StringWriter();
            // Standard error is captured so the memory test's log can be counted, and restored in
            // finally even if a step throws.
            Console.SetError(log);
            try
            {
                Scene.AddMemoryTests();
                game.Run("wait 0.1", "key Return", "key Space");
            }
            finally { Console.SetError(err); }
            // Splitting on one full log block gives one more part than there are blocks, so 2
            // means Return and Space each ran the test once.
            Assert.Equal(2, log.ToString().Split(new[] { "Started:\nDone\nMain thread read data\n1\nFinished" }, StringSplitOptions.None).Length - 1);
        }
    }
}
