/*
 * Follows a start with boot off: the first logo by half a second, the second by three and a half
 * without the version label, then a Return skips to the save slots, with slot A empty and every
 * logo cell at full scale.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstRunBootsThroughTheLogosToTheSaveSlots()
    {
        using (var game = new Play(boot: false))
        {
            game.Run("wait 0.5");
            Assert.Contains("<ScreenLogo1>", game.Show());
            game.Run("wait 3");
            string logo = game.Show();
            Assert.Contains("<ScreenLogo2>", logo);
            Assert.DoesNotContain("labelVersion", logo);
            game.Run("key Return", "wait 2");
            // The skip completes the logo's cells scaling in.
            var cells = Scene.root.GetComponentsInChildren<LogoCell>(true);
            Assert.NotEmpty(cells);
            Assert.All(cells, c => Assert.Equal(UnityEngine.Vector3.one, c.cellColored.transform.localScale));
            string shown = game.Show();
            Assert.Contains("<ScreenProfiles>", shown);
            Assert.Contains("SLOT A/label \"No Save\"", shown);
        }
    }
}
