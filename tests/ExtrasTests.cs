using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
    [Fact]
    public void CreditsScrollAndTheSecretCodeUnlocksTheBonusLevels()
    {
        using (var game = new Play())
        {
            game.Run("click SLOT A", "wait 2", "click ScreenMain/buttonExtra", "wait 2", "click ScreenExtra/buttonCredits", "wait 4");
            Assert.Contains("<ScreenCredits>", game.Show());
            Transform content = game.Get<ScreenCredits>().content;
            float y = content.localPosition.y;
            game.Run("wait 2");
            Assert.InRange(content.localPosition.y - y, 55, 65);
            game.Run("click ScreenCredits/buttonBack", "wait 2", "click ScreenExtra/buttonBack", "wait 2");
            Assert.Contains("<ScreenMain>", game.Show());

            game.Run("key UpArrow", "key UpArrow", "key DownArrow", "key DownArrow", "key LeftArrow", "key RightArrow", "key LeftArrow", "key RightArrow", "key B", "key A", "wait 1");
            Assert.Contains("ACH_SCANNER", File.ReadAllText(Path.Combine(game.data, "steam", "stats.json")));
            game.Restart();
            Assert.True(PlayerManager.profile.bonusLevelsUnlocked);
            game.Run("click ScreenMain/buttonExtra", "wait 2", "click ScreenExtra/buttonAchievements", "wait 1");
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
            Console.SetError(log);
            try
            {
                Scene.AddMemoryTests();
                game.Run("wait 0.1", "key Return", "key Space");
            }
            finally { Console.SetError(err); }
            Assert.Equal(2, log.ToString().Split(new[] { "Started:\nDone\nMain thread read data\n1\nFinished" }, StringSplitOptions.None).Length - 1);
        }
    }
}
