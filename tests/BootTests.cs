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
            Assert.Contains("<ScreenLogo2>", game.Show());
            game.Run("key Return", "wait 2");
            string shown = game.Show();
            Assert.Contains("<ScreenProfiles>", shown);
            Assert.Contains("SLOT A/label \"No Save\"", shown);
        }
    }
}
