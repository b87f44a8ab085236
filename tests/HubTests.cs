/*
 * Checks the hub from a fresh save: the splash leading to the hub, saved state read back by a
 * second launch in the same folder, and the pregame panel the play button opens. Outputs are cut
 * at their '> screen' echoes so that one printed screen is looked at at a time.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class HubTests
{
    [Fact]
    public void SplashGivesWayToTheHubWithGoldAndGems()
    {
        string save = Play.NewSaveFolder();
        string output = Play.Run("screen", "wait 5", "screen");

        // Splitting at each '> screen' echo leaves the text before the first one at index 0, so
        // index 1 is the splash screen and index 2 the hub 5 s later.
        string[] screens = output.Split("> screen");
        Assert.Contains("Logo", screens[1]);
        Assert.DoesNotContain("PlayButton", screens[1]);
        Assert.DoesNotContain("Logo", screens[2]);
        Assert.Contains("[PlayButton]", screens[2]);
        Assert.Contains("\"999888777\"", screens[2]);
        Assert.True(File.Exists(Path.Combine(save, "Inventory.gd")));
        Assert.True(File.Exists(Path.Combine(save, "PlayerPrefs.txt")));
    }

    [Fact]
    public void SavesAreReadBackOnTheNextLaunch()
    {
        string save = Play.NewSaveFolder();
        // Two extra-cash boosters are bought, and both panels are closed before the gem count is
        // read.
        string output = Play.Run("wait 5", "click PlayButton", "wait 1", "click BoostersButton", "wait 1", "click BuyExtraCash", "click BuyExtraCash", "click BoostersBackButton", "click PreGameBackButton", "screen");
        Assert.Contains("\"" + PlayerManager.instance.inventory.gems + "\"", Play.LastScreen(output));
        int gems = PlayerManager.instance.inventory.gems;
        string timer = File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt"));

        // Run, not More, relaunches in the same save folder, so the checks below see what was read
        // back from disk.
        Play.Run("wait 5", "click PlayButton", "wait 1");

        Assert.Equal(2, PlayerManager.instance.boosters.extraCash);
        Assert.Equal(gems, PlayerManager.instance.inventory.gems);
        Assert.Equal(1, PlayerManager.instance.GetCurrentLevel());
        Assert.Contains(Regex.Match(timer, "SmallChestTimeToGift=\\d+").Value, File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt")));
    }

    [Fact]
    public void PlayOpensThePreGamePanelWithLevelsAndTanks()
    {
        string save = Play.NewSaveFolder();
        string output = Play.Run("wait 5", "click PlayButton", "wait 1", "screen");

        string screen = output.Substring(output.LastIndexOf("> screen"));
        Assert.Single(Regex.Matches(screen, @"\[LevelCell\(Clone\)\]"));
        Assert.Single(Regex.Matches(screen, @"\[TankCell\(Clone\)\]"));
        Assert.Contains("\"Bulldog\"", screen);
        Assert.Contains("[BattleButton]", screen);
        Assert.DoesNotContain("[MapTab]", screen);
        Assert.Equal("Tank1", PlayerManager.instance.garage.selectedPlayTankId);
        Assert.True(File.Exists(Path.Combine(save, "GameProgress.gd")));
    }
}
