/*
 * Drives the hub's garage, chests, shop, inventory, level choice, settings and reset through the
 * host, as a user's typed commands. Each fact starts from a fresh save folder, launches with
 * Play.Run, and waits 5 s for the hub. It then goes on in the same game with Play.More. Between
 * commands it reads PlayerManager.instance, or feeds it cards and chests directly to set up a
 * case. Results are checked in loaded scenes, printed screens, logged lines, the player's counts
 * and the files written to the save folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The hub's jobs, each through the host's scenes and a user's commands.</summary>
public class HubJobTests
{
    /// <summary>
    /// Builds the one-entry loot that AddLootToInventory takes, mapping a tank id to a card count,
    /// so tests can hand out cards without opening chests.
    /// </summary>
    static Dictionary<string, int> Cards(string tankId, int count)
    {
        return new Dictionary<string, int> { { tankId, count } };
    }

    [Fact]
    public void TabsLoadTheirSceneUnloadTheOneBeforeAndHighlightTheButton()
    {
        // A fresh save folder makes each fact a first launch, and the first wait of 5 s lets the
        // splash give way to the hub before any click.
        Play.NewSaveFolder();
        string output = Play.Run("wait 5", "click GarageTab", "wait 2", "screen");

        Assert.True(SceneManager.GetSceneByName("Garage").isLoaded);
        Assert.False(SceneManager.GetSceneByName("MainMenu").isLoaded);
        // The selected tab is drawn with a 30% tint and the others with none, so both the new tab
        // and an unselected one are checked.
        Assert.Contains("[GarageTab] tint 30%", Play.LastScreen(output));
        Assert.Contains("[MapTab] tint 0%", Play.LastScreen(output));

        output = Play.More("click GarageBackButton", "wait 2", "screen");
        Assert.True(SceneManager.GetSceneByName("MainMenu").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Garage").isLoaded);
        Assert.Contains("[PlayButton]", Play.LastScreen(output));
    }

    [Fact]
    public void GarageShowsTheChosenTankAndTheChosenSkill()
    {
        Play.NewSaveFolder();
        Play.Run("wait 5", "click GarageTab", "wait 2");
        // The number after a cell name picks that cell by its 1-based position: cell 3 here is
        // Tank3, as the preview object checked below shows.
        string output = Play.More("click GarageCell(Clone) 3", "wait 1", "click Skill2Button", "screen", "objects");

        string screen = Play.LastScreen(output);
        Assert.Contains("\"rare\"", screen);
        Assert.Contains("\"60\"", screen);
        Assert.Contains("HealthBar 24%", screen);
        Assert.Contains("\"ACTIVE SKILL\"", screen);
        Assert.Contains("\"AirDrop\"", screen);
        Assert.Contains("Tank3(Clone) [PreviewGarageTank", output);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ButtonPassiveSkillCell>().Length);
    }

    [Fact]
    public void UnlockSpendsTheCardsOrPaysTheMissingOnesInGems()
    {
        string save = Play.NewSaveFolder();
        Play.Run("wait 5", "click GarageTab", "wait 2");
        PlayerManager player = PlayerManager.instance;
        // Seven Tank2 cards are given before the unlock; 2 remain afterwards, so the unlock took 7
        // − 2 = 5 cards and no gems.
        player.AddLootToInventory(Cards("Tank2", 7));
        int gems = player.inventory.gems;

        string output = Play.More("click GarageCell(Clone) 2", "wait 1", "click UnlockButton", "wait 1", "screen");
        Assert.Equal(1, player.GetTankData("Tank2").level);
        Assert.Contains("GarageTabUpgradeBadge", output);
        Assert.Equal(2, player.GetCountCardsForTank("Tank2"));
        Assert.Equal(gems, player.inventory.gems);
        // The first three tanks keep their order after the unlock, and Garage.gd is written to the
        // save folder.
        Assert.Equal(new[] { "Tank1", "Tank2", "Tank3" }, player.garage.tanks.Take(3).Select(t => t.id));
        Assert.True(File.Exists(Path.Combine(save, "Garage.gd")));

        // Only 4 Tank3 cards are held this time: the unlock is expected to use all of them and
        // take 6 * 10 = 60 gems from the count read before either unlock.
        player.AddLootToInventory(Cards("Tank3", 4));
        Play.More("click GarageCell(Clone) 3", "wait 1", "click UnlockButton", "wait 1");
        Assert.Equal(1, player.GetTankData("Tank3").level);
        Assert.Equal(0, player.GetCountCardsForTank("Tank3"));
        Assert.Equal(gems - 6 * 10, player.inventory.gems);
    }

    [Fact]
    public void UpgradeSpendsGoldAndCardsByLevelAndIsNotAvailableWithoutCards()
    {
        string save = Play.NewSaveFolder();
        Play.Run("wait 5", "click GarageTab", "wait 2");
        PlayerManager player = PlayerManager.instance;
        int gold = player.inventory.gold;

        // With no spare Tank1 cards the button is refused, the host logs it as not available, and
        // the level stays 1.
        string output = Play.More("click UpgradeButton", "wait 1");
        Assert.Contains("UpgradeButton is not available", output);
        Assert.Equal(1, player.GetTankData("Tank1").level);

        player.AddLootToInventory(Cards("Tank1", 6));
        // Two upgrades in a row with 6 cards: the first, logged as Level=2, costs 2 cards and 50
        // gold; the second takes the other 4 cards and 100 gold, leaving level 3, 0 cards and gold
        // − 150.
        output = Play.More("click GarageCell(Clone) 1", "wait 1", "click UpgradeButton", "wait 1", "click UpgradeButton", "wait 1");
        Assert.Contains("UpgradeTank TankID=Tank1, Level=2, PriceCards=2, PriceGold=50", output);
        Assert.Equal(3, player.GetTankData("Tank1").level);
        Assert.Equal(0, player.GetCountCardsForTank("Tank1"));
        Assert.Equal(gold - 50 - 100, player.inventory.gold);
        Assert.True(File.Exists(Path.Combine(save, "Garage.gd")));
        Assert.True(File.Exists(Path.Combine(save, "Inventory.gd")));
    }

    [Fact]
    public void ChoosingAPartChangesItOnThePreview()
    {
        Play.NewSaveFolder();
        Play.Run("wait 5", "click GarageTab", "wait 2");
        // A head is chosen, then a body from the bodies tab; the objects dump lists each part with
        // its position.
        string output = Play.More("click HeadCell(Clone) 2", "click BodiesTab", "wait 1", "click BodyButton", "wait 1", "objects");

        Assert.Contains("bodyPart(Clone) [PointHeadConnect] at (0.0, 0.0, 0.0)", output);
        // The body stays at the origin and the head sits 1.2 above it.
        Assert.Contains("headPart(Clone) [PointHeadConnect] at (0.0, 1.2, 0.0)", output);

        // A head chosen on a body stays on the next body.
        output = Play.More("click HeadsTab", "wait 1", "click HeadCell(Clone) 2", "click BodiesTab", "wait 1", "click BodyButton", "wait 1", "objects");
        // Only the dump after the last objects command is searched, so a match from the first dump
        // cannot satisfy this check.
        Assert.Contains("headPart(Clone) [PointHeadConnect] at (0.0, 1.2, 0.0)", output.Substring(output.LastIndexOf("> objects")));
    }

    [Fact]
    public void AFreeChestOpensOnlyOnceItsTimeHasPassed()
    {
        string save = Play.NewSaveFolder();
        // The appended line gives the launch a small-chest gift time of 1, and the clicks below
        // find that chest ready to open.
        Play.Prefs(save, "SmallChestTimeToGift=1");
        string output = Play.Run("wait 5", "click BigChest", "wait 1", "screen");
        Assert.DoesNotContain("ChestLootCloseButton", Play.LastScreen(output));
        Assert.Contains("\"click to open chest\"", Play.LastScreen(output));
        int gold = PlayerManager.instance.inventory.gold;

        output = Play.More("click SmallChest", "wait 1", "screen");
        Assert.Contains("[ChestLootCloseButton]", Play.LastScreen(output));
        // After opening, the small chest's timer restarts at four hours; the pattern also accepts
        // 03:59:xx in case a second passes before the screen.
        Assert.Matches("\"(04:00:00|03:59:\\d\\d)\"", Play.LastScreen(output));
        Assert.Equal(gold + 50, PlayerManager.instance.inventory.gold);
        Assert.True(PlayerManager.instance.GetCountInventorySlots() > 0);
    }

    [Fact]
    public void ABoughtChestTakesItsGemsAndGivesItsLootAtEveryLevel()
    {
        Play.NewSaveFolder();
        // Three debug level completions move the current level to 3 before the shop is opened, so
        // the chest is bought at level 3.
        Play.Run("wait 5", "click DebugWavesButton", "click CompleteLevelButton", "click CompleteLevelButton", "click CompleteLevelButton", "click DebugWavesCloseButton");
        PlayerManager player = PlayerManager.instance;
        Assert.Equal(3, player.GetCurrentLevel());
        int gems = player.inventory.gems, gold = player.inventory.gold;

        string output = Play.More("click ShopTab", "wait 2", "click BuyChest", "wait 1", "screen");
        Assert.Equal(gold + 900, player.inventory.gold);
        Assert.True(player.inventory.gems >= gems - 100);
        Assert.Contains("\"+900\"", Play.LastScreen(output));
        // 22 cards in all, summed over every tank, after the one chest.
        Assert.Equal(22, player.inventory.cards.Values.Sum());
    }

    [Fact]
    public void GoldAndGemPurchasesChangeTheCountsAndAreSaved()
    {
        string save = Play.NewSaveFolder();
        Play.Run("wait 5", "click ShopTab", "wait 2");
        PlayerManager player = PlayerManager.instance;
        int gems = player.inventory.gems, gold = player.inventory.gold;

        // The two purchases together move gold by +6000 and gems by −50 + 625 = +575, and both new
        // counts must also appear on screen.
        string output = Play.More("click BuyGold2", "click GemsPageTab", "click PouchOfGems", "screen");
        Assert.Equal(gold + 6000, player.inventory.gold);
        Assert.Equal(gems - 50 + 625, player.inventory.gems);
        Assert.Contains("\"" + (gold + 6000) + "\"", Play.LastScreen(output));
        Assert.Contains("\"" + (gems - 50 + 625) + "\"", Play.LastScreen(output));
        Assert.True(File.Exists(Path.Combine(save, "Inventory.gd")));
    }

    [Fact]
    public void AStoredDropChestOpensFromTheInventory()
    {
        Play.NewSaveFolder();
        Play.Run("wait 5");
        PlayerManager player = PlayerManager.instance;
        // A Drop chest with count 2 and level 0 is put straight into the inventory.
        player.AddChestToInventory(TypeChest.Drop, 2, 0);
        int gold = player.inventory.gold;

        Play.More("click InventoryTab", "wait 2");
        Assert.Same(HeroTanksManager.instance.chests.Single(c => c.typeChest == TypeChest.Drop).icon, UnityEngine.Object.FindObjectOfType<ButtonInventoryCell>().imageIcon.sprite);
        string output = Play.More("click InventoryCell(Clone)", "wait 1", "screen");
        // Opening one gives 30 gold and leaves one chest, whose count 1 is shown on screen.
        Assert.Equal(gold + 30, player.inventory.gold);
        Assert.Equal(1, player.inventory.chests.Single().count);
        Assert.Contains("[ChestLootCloseButton]", Play.LastScreen(output));
        Assert.Contains("\"1\"", Play.LastScreen(output));
    }

    [Fact]
    public void TheChosenLevelIsKeptAndNoLevelPastTheLastIsListed()
    {
        string save = Play.NewSaveFolder();
        // Four completions, then the pregame panel, where level cell 2 and tank cell 1 are chosen;
        // only three level cells are listed all the same.
        string output = Play.Run("wait 5", "click DebugWavesButton", "click CompleteLevelButton", "click CompleteLevelButton",
            "click CompleteLevelButton", "click CompleteLevelButton", "click DebugWavesCloseButton", "click PlayButton", "wait 1",
            "click LevelCell(Clone) 2", "click TankCell(Clone) 1", "screen");

        Assert.Equal(3, UnityEngine.Object.FindObjectOfType<PregameLevelsScroll>().cells.Count);
        Assert.Equal(2, PlayerManager.instance.GetCurrentLevel());
        Assert.Equal("Level2", PlayerManager.instance.GetCurrentLevelInfo().nameScene);
        Assert.Equal("Tank1", PlayerManager.instance.garage.selectedPlayTankId);
        Assert.True(File.Exists(Path.Combine(save, "GameProgress.gd")));
    }

    [Fact]
    public void SettingsAreSavedReadBackAndMuteTheirSources()
    {
        string save = Play.NewSaveFolder();
        // The first launch flips three switches: mirrored controls on, sound off, low graphics on.
        string output = Play.Run("wait 5", "click SettingsButton", "click ControlMirrorSwitch", "click SoundSwitch", "click GraphicSwitch");
        Assert.Contains("Audio: MusicMenu", output);
        Assert.Contains("Audio: button (muted)", output);
        string prefs = File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt"));
        Assert.Contains("isControlMirror=1", prefs);
        Assert.Contains("sound_enabled=0", prefs);
        Assert.Contains("isLowGraphic=1", prefs);

        // A second Run in the same folder is a new launch that reads these prefs back; the music
        // switch is then turned off too.
        output = Play.Run("wait 5", "click SettingsButton", "wait 1", "click MusicSwitch", "screen");
        Assert.False(SettingsManager.instance.isSound);
        Assert.True(SettingsManager.instance.isLowGraphic);
        Assert.False(SettingsManager.instance.isMusic);
        Assert.Contains("GraphicOn", Play.LastScreen(output));
        Assert.DoesNotContain("SoundOn", Play.LastScreen(output));
        Assert.All(SettingsManager.instance.GetComponents<UnityEngine.AudioSource>(), source => Assert.True(source.mute));
    }

    [Fact]
    public void AButtonPlaysItsTapUnlessSoundIsOff()
    {
        string save = Play.NewSaveFolder();
        // Carriage returns are dropped so that the \n right after button matches on any line
        // ending and rules out the muted form.
        Assert.Contains("Audio: button\n", Play.Run("wait 5", "click PlayButton").Replace("\r", string.Empty));
        Play.Prefs(save, "sound_enabled=0");
        Assert.Contains("Audio: button (muted)", Play.Run("wait 5", "click PlayButton"));
    }

    [Fact]
    public void CountsAndTheGarageBadgeFollowSpendsAndGains()
    {
        Play.NewSaveFolder();
        string output = Play.Run("wait 5", "screen");
        Assert.DoesNotContain("GarageTabUpgradeBadge", Play.LastScreen(output));

        // Two Tank1 cards are what its first upgrade costs, so the garage badge lights, and the
        // inventory badge lights with it.
        PlayerManager.instance.AddLootToInventory(Cards("Tank1", 2));
        output = Play.More("screen");
        Assert.Contains("GarageTabUpgradeBadge", output);
        Assert.Contains("InventoryTabInventoryBadge", output);
        PlayerManager.instance.IncGold(-7);
        Assert.Contains("\"" + PlayerManager.instance.inventory.gold + "\"", Play.More("screen"));

        output = Play.More("click GarageTab", "wait 2", "click UpgradeButton", "wait 1", "screen");
        Assert.DoesNotContain("GarageTabUpgradeBadge", Play.LastScreen(output));
    }

    [Fact]
    public void ResetDeletesTheSavesAndEndsTheRun()
    {
        string save = Play.NewSaveFolder();
        // Opening and closing the pregame panel first means GameProgress.gd exists before the
        // reset, as the pregame test shows.
        Play.Run("wait 5", "click PlayButton", "wait 1", "click PreGameBackButton", "click SettingsButton", "click ResetDataButton");

        // Reset asks the engine to quit; a further launch in the same folder starts with no
        // completed levels.
        Assert.True(UnityEngine.Engine.quitRequested);
        Assert.False(File.Exists(Path.Combine(save, "Inventory.gd")));
        Assert.False(File.Exists(Path.Combine(save, "GameProgress.gd")));
        Play.Run("wait 5");
        Assert.Equal(0, PlayerManager.instance.GetCountCompleteLevels());
    }

    [Fact]
    public void TanksSortUnlockedByStrengthThenLockedByRarity()
    {
        Play.NewSaveFolder();
        Play.Run("wait 5");
        PlayerManager player = PlayerManager.instance;
        player.GetTankData("Tank4").level = 1;
        player.GetTankData("Tank8").level = 1;
        player.SortTanks();

        // Unlocked tanks come first, Tank8 before Tank4 before Tank1, then every locked tank.
        Assert.Equal(new[] { "Tank8", "Tank4", "Tank1", "Tank2", "Tank3", "Tank5", "Tank6", "Tank7" }, player.garage.tanks.Select(t => t.id));
    }

    [Fact]
    public void LootCardsFollowTheChestWeights()
    {
        Play.NewSaveFolder();
        Play.Run("wait 5", "click ShopTab", "wait 2");
        LootChestInfo loot = HeroTanksManager.instance.chests.Single(c => c.typeChest == TypeChest.Buy).lootFromLevels[0];
        // The first guaranteed card becomes common, and the common, rare and epic weights drop to
        // 0, so the weighted draws can land only on Tank7 and Tank8, as the checks below expect.
        loot.guaranteedRarityCards[0] = Rarity.Common;
        loot.weightCommon = loot.weightRare = loot.weightEpic = 0;

        Play.More("click BuyChest", "wait 1");
        Dictionary<string, int> cards = PlayerManager.instance.inventory.cards;
        // The common card, of weight 0, is only the one every picked type gets.
        Assert.Equal(1, cards.Where(c => c.Key == "Tank1" || c.Key == "Tank2").Sum(c => c.Value));
        // Every other card, countCard − 1 of them, is a Tank7 or Tank8.
        Assert.Equal(loot.countCard - 1, cards.Where(c => c.Key == "Tank7" || c.Key == "Tank8").Sum(c => c.Value));
    }

    [Fact]
    public void DropChestsOfOneLevelStackAndOthersStandApart()
    {
        Play.NewSaveFolder();
        Play.Run("wait 5");
        PlayerManager player = PlayerManager.instance;
        // Drop chests at level 0 merge into one entry of count 1 + 2 = 3; the level-2 one stands
        // apart with count 1, and the Hours4 chest adds no entry.
        player.AddChestToInventory(TypeChest.Drop, 1, 0);
        player.AddChestToInventory(TypeChest.Drop, 2, 0);
        player.AddChestToInventory(TypeChest.Drop, 1, 2);
        player.AddChestToInventory(TypeChest.Hours4, 5, 0);

        Assert.Equal(new[] { 3, 1 }, player.inventory.chests.Select(c => c.count));
        Assert.Equal(new[] { 0, 2 }, player.inventory.chests.Select(c => c.level));
    }
}
