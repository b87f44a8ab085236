/*
 * The scene files' part: each registered scene's code creates the objects the scene holds, with
 * the components from src/ and their fields wired as in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// Maps eleven scene names to their builder methods. LoadingScreenManager loads "Loading" and
    /// its targets by these exact strings, so a renamed key breaks those loads.
    /// </summary>
    public static void Register()
    {
        SceneManager.RegisterScene("Splash", Splash);
        SceneManager.RegisterScene("Loading", Loading);
        SceneManager.RegisterScene("MainScene", MainScene);
        SceneManager.RegisterScene("MainMenu", MainMenu);
        SceneManager.RegisterScene("Garage", Garage);
        SceneManager.RegisterScene("Shop", Shop);
        SceneManager.RegisterScene("Inventory", Inventory);
        SceneManager.RegisterScene("InGameMenu", InGameMenu);
        SceneManager.RegisterScene("Level1", Level1);
        SceneManager.RegisterScene("Level2", Level2);
        SceneManager.RegisterScene("Arena1", Arena1);
    }

    static void Splash()
    {
        // A 1080 by 1920 canvas with the Splash component on the canvas object itself and the logo
        // as its child.
        RectTransform canvas = Build.Ui("Splash", null, 1080, 1920);
        canvas.gameObject.AddComponent<Splash>();
        Build.Image("Logo", canvas);
        // Analytics start once: this scene loads once, MainScene on every return from a battle.
        Build.Obj<TestScript>("TestScript");
        Build.Obj<AnalyticsManager>("AnalyticsManager");
    }

    static void Loading()
    {
        // fadeOverlay is the Image that LoadingScreenManager.Start colours and cross-fades. If it
        // is unset, Start skips the fade but still waits fadeDuration before loading.
        LoadingScreenManager loading = Build.Ui<LoadingScreenManager>("LoadingScreen", null, 1080, 1920);
        loading.fadeOverlay = Build.Image("Fade", loading.transform);
        Build.Text("LoadingText", loading.transform, "Loading...");
    }

    static void MainScene()
    {
        // Builds the persistent managers and the BaseMainMenu frame: tanks, player, passive
        // skills, parts, settings with sound, ads and hero, then the top bar, tab bar, settings
        // panel and fade overlay.
        HeroTanksManager tanks = Build.Obj<HeroTanksManager>("HeroTanksManager");
        tanks.tanks = Data.Tanks();
        tanks.countCardsForUpgrade = Data.countCardsForUpgrade;
        tanks.tanksTypePriceForUpgrades = Data.UpgradePrices();

        PlayerManager player = Build.Obj<PlayerManager>("PlayerManager");
        player.levels = Data.Levels();
        // Chest data is sized from player.levels.Length, so player.levels has to be assigned
        // before this line.
        tanks.chests = Data.Chests(player.levels.Length);
        player.inventory = new InventoryData { chests = new List<ChestData>() };
        player.boosters = new BoostersData();
        // A fresh player starts with an empty chest list, empty saved tanks and "Tank1" as the
        // tank to play.
        player.garage = new GarageData { tanks = new List<TankSavedData>(), selectedGarageTankId = string.Empty, selectedPlayTankId = "Tank1" };

        Build.Obj<PassiveSkillsManager>("PassiveSkillsManager").passiveSkills = Data.PassiveSkills();
        TankPartsManager parts = Build.Obj<TankPartsManager>("TankPartsManager");
        // Data.Parts is called with a prefix and a count: three heads, three bodies and one team
        // part.
        parts.partsHead = Data.Parts("Head", 3);
        parts.partsBody = Data.Parts("Body", 3);
        parts.partsTeam = Data.Parts("Team", 1);

        SettingsManager settings = Build.Obj<SettingsManager>("SettingsManager");
        // The Sound component sits on the settings object and is assigned to settings' _sound by
        // field name.
        Sound sound = settings.gameObject.AddComponent<Sound>();
        Build.Field(settings, "_sound", sound);
        // Each named clip field gets a new AudioClip whose name drops the leading underscore, so
        // "_MusicMenu" is named "MusicMenu".
        foreach (string clip in new[] { "_button", "_NewSound", "_MusicMenu", "_MusicCombat" })
            Build.Field(sound, clip, new AudioClip { name = clip.TrimStart('_') });

        Build.Obj<AdsManager>("AdsManager");
        Build.Obj<HeroManager>("HeroManager");

        BaseMainMenu menu = Build.Ui<BaseMainMenu>("BaseMainMenu", null, 1080, 1920);
        Transform root = menu.transform;

        RectTransform top = Build.Ui("TopPanel", root, 1080, 120);
        menu.topPanel = top.gameObject;
        // The gold and gems counters with their icons and plus images are children of the top
        // panel, and the TopPanelGoldGems component is on the panel itself.
        TopPanelGoldGems goldGems = top.gameObject.AddComponent<TopPanelGoldGems>();
        goldGems.imgIconGold = Build.Image("GoldIcon", top);
        goldGems.textCountGold = Build.Text("Gold", top);
        goldGems.imgPlusGold = Build.Image("GoldPlus", top);
        goldGems.imgIconGems = Build.Image("GemsIcon", top);
        goldGems.textCountGems = Build.Text("Gems", top);
        goldGems.imgPlusGems = Build.Image("GemsPlus", top);
        Build.Button("SettingsButton", top, menu.ClickSettings);

        RectTransform bottom = Build.Ui("BottomPanel", root, 1080, 160);
        menu.bottomPanel = bottom.gameObject;
        // Build.Button returns the Button, which is stored in the menu's *Image fields; each tab
        // calls its Open method.
        menu.mapImage = Build.Button("MapTab", bottom, menu.OpenMainMenu, "Map");
        menu.garageImage = Build.Button("GarageTab", bottom, menu.OpenGarage, "Garage");
        menu.shopImage = Build.Button("ShopTab", bottom, menu.OpenShop, "Shop");
        menu.inventoryImage = Build.Button("InventoryTab", bottom, menu.OpenInventory, "Inventory");
        // Every tab gets all three badge views from Badge, but only one check flag is set per tab:
        // upgrade on Garage, chest purchase on Shop, inventory count on Inventory.
        Badge(menu.garageImage).checkUpgradeTank = true;
        Badge(menu.shopImage).checkBuyChest = true;
        Badge(menu.inventoryImage).checkInventory = true;

        RectTransform settingsPanel = Build.Ui("SettingsPanel", root, 800, 1000);
        menu.settingsPanel = settingsPanel.gameObject;
        foreach (SwitchSettingsType type in new[] { SwitchSettingsType.Music, SwitchSettingsType.Sound, SwitchSettingsType.Graphic, SwitchSettingsType.ControlMirror })
        {
            // For each type, for example Music, this creates "MusicSwitch" with a "MusicOn" fill
            // and a 50 by 50 "MusicHandle", and the switch's own onClick calls ChangeValue.
            SwitchSettingsElement element = Build.Image(type + "Switch", settingsPanel).gameObject.AddComponent<SwitchSettingsElement>();
            element.gameObject.AddComponent<UIButtonSound>();
            element.switchType = type;
            element.filledArea = Build.Image(type + "On", element.transform);
            element.handle = Build.Ui(type + "Handle", element.transform, 50, 50);
            element.onClick.AddListener(element.ChangeValue);
        }
        // The reset button is bound to the PlayerManager built earlier in this same method.
        Build.Button("ResetDataButton", settingsPanel, player.ClickResetData, "Reset data");
        Build.Button("SettingsBackButton", settingsPanel, menu.ClickBackSettings, "Back");

        menu.fadeOverlay = Build.Image("FadeOverlay", root);
        // The overlay is resized to the full 1080 by 1920 of the root.
        menu.fadeOverlay.rectTransform.sizeDelta = new Vector2(1080, 1920);
    }

    /// <summary>The badges on a tab button, shown by what AvailableSomething checks.</summary>
    static AvailableSomething Badge(Button tab)
    {
        AvailableSomething badge = tab.gameObject.AddComponent<AvailableSomething>();
        // Child names start with the tab's name, for example "GarageTabUpgradeBadge".
        badge.viewAvailableUpgradeTank = Build.Image(tab.name + "UpgradeBadge", tab.transform).gameObject;
        badge.viewAvailableBuyChest = Build.Image(tab.name + "ChestBadge", tab.transform).gameObject;
        badge.viewAvailableInventory = Build.Image(tab.name + "InventoryBadge", tab.transform).gameObject;
        // The count text is a child of the inventory badge, so it is shown or hidden along with
        // that badge.
        badge.textInventoryCount = Build.Text(tab.name + "InventoryCount", badge.viewAvailableInventory.transform);
        return badge;
    }

    static void MainMenu()
    {
        // Builds the MainMenu scene: the main panel with play, free chests and debug access, the
        // pre-game panel, the boosters panel, the debug-waves panel and a chest-loot panel.
        NewMainMenu menu = Build.Ui<NewMainMenu>("MainMenu", null, 1080, 1920);
        Transform root = menu.transform;

        RectTransform main = Build.Ui("MainPanel", root, 1080, 1600);
        menu.mainPanel = main.gameObject;
        Build.Button("PlayButton", main, menu.OpenPreGame, "PLAY");
        // Two timed free chests use 4 and 12 hours, and each button's name is also its nameChest.
        FreeChest("SmallChest", 4, main);
        FreeChest("BigChest", 12, main);
        Build.Button("DebugWavesButton", main, menu.OpenDebugWaves, "Debug waves");

        PreGameMenu preGame = Build.Ui<PreGameMenu>("PreGamePanel", root, 1080, 1600);
        menu.preGamePanel = preGame;

        // The levels scroll is referenced from both preGame and menu, so both point at one
        // PregameLevelsScroll.
        ScrollRect levelsScroll = Build.Scroll("LevelsScroll", preGame.transform);
        PregameLevelsScroll levels = levelsScroll.gameObject.AddComponent<PregameLevelsScroll>();
        levels.cells = new List<RectTransform>();
        levels.prefabLevelCell = LevelCellPrefab();
        preGame.levelsScroll = levels;
        menu.pregameLevelsScroll = levels;

        ScrollRect tanksScroll = Build.Scroll("TanksScroll", preGame.transform);
        PregameTanksScroll tanks = tanksScroll.gameObject.AddComponent<PregameTanksScroll>();
        tanks.cells = new List<RectTransform>();
        tanks.prefabTankCell = TankCellPrefab();
        // Unlike the Garage's TankView, this container has no Rotate3DObject.
        tanks.viewTankContainer = Build.Obj("TankView", preGame.transform);

        // Both this button and BoostersBattleButton call menu.ClickBattle, so a battle can start
        // with or without opening the boosters panel.
        Build.Button("BattleButton", preGame.transform, menu.ClickBattle, "BATTLE");
        Build.Button("BoostersButton", preGame.transform, menu.ClickShowBusters, "Boosters");
        Build.Button("PreGameBackButton", preGame.transform, menu.ClosePreGame, "Back");

        RectTransform boosters = Build.Ui("BoostersPanel", root, 1080, 1600);
        menu.preGameBustersPanel = boosters.gameObject;
        // Costs are indexed by the BoosterType value. The loop starts at 1, so value 0 gets no
        // booster, and i = 2 casts to BoosterType 2 priced at 30 gems.
        int[] costs = { 0, 50, 30, 20, 20, 40, 30 };
        for (int i = 1; i < costs.Length; i++)
        {
            BoosterType type = (BoosterType)i;
            ButtonBuyBooster booster = Build.Image("Booster" + type, boosters).gameObject.AddComponent<ButtonBuyBooster>();
            booster.costInGems = costs[i];
            booster.boosterType = type;
            // counterText and costText are set by name through Build.Field.
            Build.Field(booster, "counterText", Build.Text(type + "Count", booster.transform));
            Build.Field(booster, "costText", Build.Text(type + "Cost", booster.transform));
            Build.Button("Buy" + type, booster.transform, booster.Click, "Buy");
        }
        Build.Button("BoostersBackButton", boosters, menu.BackToSelectLevelAndTank, "Back");
        Build.Button("BoostersBattleButton", boosters, menu.ClickBattle, "BATTLE");

        DebugWavesPanel debugWaves = Build.Ui<DebugWavesPanel>("DebugWavesPanel", root, 1080, 1600);
        menu.debugWavesPanel = debugWaves.gameObject;
        debugWaves.debugText = Build.Text("DebugWavesText", debugWaves.transform);
        // Each dropdown carries a DebugDropDown whose type is "level" or "wave".
        debugWaves.levelDropdown = DebugDropdown("LevelDropdown", "level", debugWaves.transform);
        debugWaves.waveDropdown = DebugDropdown("WaveDropdown", "wave", debugWaves.transform);
        Build.Button("DebugWavesCloseButton", debugWaves.transform, menu.CloseDebugWaves, "Close");
        // The lambda reads PlayerManager.instance when clicked, not while this scene is built, so
        // the instance from MainScene is used.
        Build.Button("CompleteLevelButton", debugWaves.transform, () => PlayerManager.instance.TestCompleteCurrentLevel(), "Complete level");
        Build.Button("GenerateWavesButton", debugWaves.transform, debugWaves.GenerateWaves, "Generate");
        // The waves' tables the panel reads: Level 2's, with a WavesManager that starts no waves here.
        Level2Waves(debugWaves.transform).enabled = false;

        // This scene's loot panel is closed by menu.HideChestLoot.
        menu.chestLoot = ChestLootPanel(root, menu.HideChestLoot);
    }

    static void FreeChest(string name, int hours, Transform parent)
    {
        Button button = Build.Button(name, parent, null);
        FreeChestWithTimer chest = button.gameObject.AddComponent<FreeChestWithTimer>();
        chest.nameChest = name;
        chest.countHoursTimer = hours;
        // The Animator is added to the chest's own button object.
        chest.animator = button.gameObject.AddComponent<Animator>();
        chest.textTimer = Build.Text(name + "Timer", button.transform);
        button.onClick.AddListener(chest.Click);
    }

    static Dropdown DebugDropdown(string name, string type, Transform parent)
    {
        // The dropdown is built without size arguments, unlike most panels here.
        Dropdown dropdown = Build.Ui<Dropdown>(name, parent);
        dropdown.gameObject.AddComponent<DebugDropDown>().type = type;
        return dropdown;
    }

    static RectTransform LevelCellPrefab()
    {
        ButtonSelectLevel cell = Build.Prefab(Build.Ui<ButtonSelectLevel>("LevelCell", null, 150, 150));
        // imageBkg is the Image on the cell object itself, and that object's Button click goes to
        // cell.Click.
        cell.imageBkg = cell.gameObject.AddComponent<Image>();
        cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.Click);
        cell.textNumber = Build.Text("LevelNumber", cell.transform);
        cell.activeSprite = new Sprite();
        cell.passiveSprite = new Sprite();
        return cell.GetComponent<RectTransform>();
    }

    static RectTransform TankCellPrefab()
    {
        // Built like the Garage cell template, but without the card texts, green background or the
        // second icon and selection fields.
        ButtonPregameTankCell cell = Build.Prefab(Build.Ui<ButtonPregameTankCell>("TankCell", null, 200, 250));
        cell.gameObject.AddComponent<Image>();
        cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.Click);
        cell.selectedObj = Build.Image("Selected", cell.transform).gameObject;
        cell.textName = Build.Text("TankName", cell.transform);
        cell.textLevel = Build.Text("TankLevel", cell.transform);
        cell.iconImage = Build.Image("TankIcon", cell.transform);
        cell.imageStar1 = Build.Image("Star1", cell.transform);
        cell.imageStar2 = Build.Image("Star2", cell.transform);
        cell.imageStar3 = Build.Image("Star3", cell.transform);
        cell.imageStar4 = Build.Image("Star4", cell.transform);
        return cell.GetComponent<RectTransform>();
    }
}
