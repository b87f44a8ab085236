/*
 * The hub's tab scenes: Garage, Shop and Inventory, as their scene files would hold them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// Builds the Garage tab scene. A parentless 1080 by 1600 Garage root holds the stat texts and
    /// bars, the two active-skill buttons, the passive-skills panel, the upgrade and unlock
    /// buttons, the skill popup, the tank scroll with its preview, the tank-parts panel and a back
    /// button. Most created objects are assigned to the Garage field that refers to them.
    /// </summary>
    static void Garage()
    {
        Garage garage = Build.Ui<Garage>("Garage", null, 1080, 1600);
        Transform root = garage.transform;

        garage.textTitleRarity = Build.Text("Rarity", root);
        garage.textLevel = Build.Text("Level", root);
        garage.imageBarHealth = Build.Image("HealthBar", root);
        garage.textHealth = Build.Text("Health", root);
        garage.imageUpHealth = Build.Image("HealthUp", root);
        // The health increase text is a child of the HealthUp image rather than of root, so it
        // sits inside that arrow's object and is hidden whenever the arrow's GameObject is
        // inactive.
        garage.textHealthIncrease = Build.Text("HealthIncrease", garage.imageUpHealth.transform);
        garage.imageBarPower = Build.Image("PowerBar", root);
        garage.textPower = Build.Text("Power", root);
        garage.imageUpPower = Build.Image("PowerUp", root);
        // The power increase text hangs under the PowerUp image in the same way as the health pair
        // above.
        garage.textPowerIncrease = Build.Text("PowerIncrease", garage.imageUpPower.transform);
        // levelUpPS is set by field name through Build.Field, while the other Garage fields are
        // assigned directly; the particle system object sits under root.
        Build.Field(garage, "levelUpPS", Build.Obj<ParticleSystem>("LevelUpFX", root));

        // SkillButton wires each button's click to garage.ClickSkill with that button's own
        // ButtonWithSkill, so one handler serves both skill slots.
        garage.buttonActiveSkill1 = SkillButton("Skill1Button", garage);
        garage.buttonActiveSkill2 = SkillButton("Skill2Button", garage);
        garage.passiveSkillsPanel = Build.Ui<PassiveSkillsPanel>("PassiveSkills", root);
        // The panel's cellPrefab is the ButtonPassiveSkillCell template from PassiveCellPrefab,
        // itself built without a parent.
        garage.passiveSkillsPanel.cellPrefab = PassiveCellPrefab();

        // The Button and ButtonUpgradeTank share one GameObject, and its click goes to
        // garage.ClickUpgrade; the arrow, texts and shine are created as its children.
        ButtonUpgradeTank upgrade = Build.Button("UpgradeButton", root, garage.ClickUpgrade).gameObject.AddComponent<ButtonUpgradeTank>();
        upgrade.activeSprite = new Sprite();
        upgrade.passiveSprite = new Sprite();
        upgrade.imageArrowUp = Build.Image("UpgradeArrow", upgrade.transform);
        // The third argument of Build.Text is the initial text, here "UPGRADE"; the price text
        // gets none here.
        upgrade.textUpgrade = Build.Text("UpgradeText", upgrade.transform, "UPGRADE");
        upgrade.textUpgradePrice = Build.Text("UpgradePrice", upgrade.transform);
        upgrade.shineGO = Build.Image("UpgradeShine", upgrade.transform).gameObject;
        garage.buttonUpgrade = upgrade;

        // Built like the upgrade button, but the click goes to garage.ClickBuy and ButtonBuyTank
        // holds the card count, price, "UNLOCK" label and shine.
        ButtonBuyTank unlock = Build.Button("UnlockButton", root, garage.ClickBuy).gameObject.AddComponent<ButtonBuyTank>();
        unlock.activeSprite = new Sprite();
        unlock.passiveSprite = new Sprite();
        unlock.text1 = Build.Text("UnlockCards", unlock.transform);
        unlock.textBuyPrice = Build.Text("UnlockPrice", unlock.transform);
        unlock.textUnlock = Build.Text("UnlockText", unlock.transform, "UNLOCK");
        unlock.shineGO = Build.Image("UnlockShine", unlock.transform).gameObject;
        garage.buttonBuyTank = unlock;

        // A 600 by 400 panel under root whose GameObject Garage keeps as popUpGameObject; the
        // skill icon and four texts are its children, so that one object carries all the skill
        // details.
        Transform popup = Build.Ui("SkillPopup", root, 600, 400);
        garage.popUpGameObject = popup.gameObject;
        garage.imageIcon = Build.Image("SkillIcon", popup);
        garage.textTitle = Build.Text("SkillTitle", popup);
        garage.textType = Build.Text("SkillType", popup);
        garage.textDescription = Build.Text("SkillDescription", popup);
        garage.textLevelOpened = Build.Text("SkillLevelOpened", popup);

        // The tank list comes after the panels it fills, so theirs is the first Start.
        GarageTanksScroll scroll = Build.Scroll("GarageTanksScroll", root).gameObject.AddComponent<GarageTanksScroll>();
        // The scroll starts with an empty cells list and takes its cell template from
        // GarageCellPrefab.
        scroll.cells = new List<RectTransform>();
        scroll.prefabTankCell = GarageCellPrefab();
        // TankViewArea carries an EventTrigger and Rotate3DObject. Its child TankView is both the
        // scroll's viewTankContainer and the transform Rotate3DObject turns, so whatever the
        // scroll places there is what gets rotated.
        RectTransform view = Build.Ui("TankViewArea", root, 600, 600);
        view.gameObject.AddComponent<EventTrigger>();
        Rotate3DObject rotate = view.gameObject.AddComponent<Rotate3DObject>();
        scroll.viewTankContainer = Build.Obj("TankView", view);
        rotate.rotateObject = scroll.viewTankContainer.transform;

        // The tank-parts panel is added under root after the scroll, and the back button, bound to
        // garage.ClickBack, comes last.
        TankParts(root);
        Build.Button("GarageBackButton", root, garage.ClickBack, "Back");
    }

    /// <summary>
    /// Creates a Button under the Garage root with no direct handler and adds ButtonWithSkill to
    /// it. The listener lambda captures both garage and the new component, and the component is
    /// returned for the Garage field.
    /// </summary>
    static ButtonWithSkill SkillButton(string name, Garage garage)
    {
        Button button = Build.Button(name, garage.transform, null);
        ButtonWithSkill skill = button.gameObject.AddComponent<ButtonWithSkill>();
        button.onClick.AddListener(() => garage.ClickSkill(skill));
        return skill;
    }

    /// <summary>The tank-parts panel: heads listed from TankPartsManager, one body to choose, the preview.</summary>
    static void TankParts(Transform parent)
    {
        // A 1000 by 800 panel whose two tab buttons call menu.ClickHeads and menu.ClickBodies;
        // each content object is a child of its own panel.
        TankUpgradeMenu menu = Build.Ui<TankUpgradeMenu>("TankPartsPanel", parent, 1000, 800);
        Build.Button("HeadsTab", menu.transform, menu.ClickHeads, "Heads");
        Build.Button("BodiesTab", menu.transform, menu.ClickBodies, "Bodies");
        menu.panelHeads = Build.Ui("HeadsPanel", menu.transform).gameObject;
        menu.contentHeads = Build.Ui("HeadsContent", menu.panelHeads.transform).gameObject;
        menu.panelBodies = Build.Ui("BodiesPanel", menu.transform).gameObject;
        menu.contentBodies = Build.Ui("BodiesContent", menu.panelBodies.transform).gameObject;
        // With a null parent, PartButton passes the head cell through Engine.Prefab, and menu
        // keeps its RectTransform as prefabButtonCell.
        menu.prefabButtonCell = PartButton("HeadCell", ButtonTankPart.TypePart.head, null).GetComponent<RectTransform>();
        // The body button is given panelBodies as parent, so it stays a scene object and skips
        // Engine.Prefab; its return value is not kept.
        PartButton("BodyButton", ButtonTankPart.TypePart.body, menu.panelBodies.transform);
        // The preview object is created under the menu, and none of its fields are set here.
        Build.Obj<TankUpgradePreview>("TankPartsPreview", menu.transform);
    }

    static ButtonTankPart PartButton(string name, ButtonTankPart.TypePart type, Transform parent)
    {
        Button button = Build.Button(name, parent, null);
        // Only a parentless button, the head cell template in TankParts, goes through
        // Engine.Prefab.
        if (parent == null)
            Engine.Prefab(button.gameObject);
        ButtonTankPart part = button.gameObject.AddComponent<ButtonTankPart>();
        part.type = type;
        // The name is the enum name plus "Part", so head gives "headPart" and body gives
        // "bodyPart". The connection point's Y is 1 for body and -0.2 for head.
        part.prefabPart = PartPrefab(type + "Part", type == ButtonTankPart.TypePart.body ? 1f : -0.2f);
        button.onClick.AddListener(part.ClickButton);
        return part;
    }

    static GameObject PartPrefab(string name, float pointY)
    {
        // Each call makes a new prefab, so every PartButton gets its own part prefab rather than a
        // shared one.
        GameObject part = Engine.Prefab(Build.Obj(name));
        PointHeadConnect connect = part.AddComponent<PointHeadConnect>();
        // Point is a child placed at local (0, pointY, 0), for example (0, 1, 0) for the body
        // part.
        connect.point = Build.Obj("Point", part.transform).transform;
        connect.point.localPosition = new Vector3(0, pointY, 0);
        return part;
    }

    static RectTransform GarageCellPrefab()
    {
        // A 200 by 250 template built without a parent and passed through Build.Prefab; its Image
        // and Button sit on the cell object itself, and the click goes to cell.Click.
        ButtonTankCell cell = Build.Prefab(Build.Ui<ButtonTankCell>("GarageCell", null, 200, 250));
        cell.gameObject.AddComponent<Image>();
        cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.Click);
        cell.selectedObj = Build.Image("Selected", cell.transform).gameObject;
        // imageSelected is the Image on the same Selected object that selectedObj holds.
        cell.imageSelected = cell.selectedObj.GetComponent<Image>();
        cell.iconImage = Build.Image("TankIcon", cell.transform);
        // iconImage and imageIcon are two fields for one TankIcon Image.
        cell.imageIcon = cell.iconImage;
        cell.imageGreenBkg = Build.Image("GreenBkg", cell.transform);
        cell.textName = Build.Text("TankName", cell.transform);
        cell.textLevel = Build.Text("TankLevel", cell.transform);
        cell.textCards = Build.Text("TankCards", cell.transform);
        cell.textNeedCards = Build.Text("TankNeedCards", cell.transform);
        // Four star images, Star1 to Star4, are all children of the cell.
        cell.imageStar1 = Build.Image("Star1", cell.transform);
        cell.imageStar2 = Build.Image("Star2", cell.transform);
        cell.imageStar3 = Build.Image("Star3", cell.transform);
        cell.imageStar4 = Build.Image("Star4", cell.transform);
        return cell.GetComponent<RectTransform>();
    }

    static ButtonPassiveSkillCell PassiveCellPrefab()
    {
        // An 80 by 80 template returned as the component itself, because
        // PassiveSkillsPanel.cellPrefab is typed ButtonPassiveSkillCell.
        ButtonPassiveSkillCell cell = Build.Prefab(Build.Ui<ButtonPassiveSkillCell>("PassiveSkillCell", null, 80, 80));
        cell.gameObject.AddComponent<Image>();
        cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.Click);
        cell.imageIcon = Build.Image("PassiveSkillIcon", cell.transform);
        return cell;
    }

    static void Shop()
    {
        // Builds the Shop scene: a parentless 1080 by 1600 root with a gold page, a gems page,
        // page tabs, currency texts, a chest-loot panel and a back button.
        Shop shop = Build.Ui<Shop>("Shop", null, 1080, 1600);
        Transform root = shop.transform;
        // Each page has a tab Button that switches pages (buttonMoney1, buttonDiamonds1) and a
        // separate Image (buttonMoney2, buttonDiamonds2) named as its selected state.
        shop.buttonMoney1 = Build.Button("GoldPageTab", root, shop.ClickPageMoney, "Gold").gameObject;
        shop.buttonMoney2 = Build.Image("GoldPageTabSelected", root).gameObject;
        shop.buttonDiamonds1 = Build.Button("GemsPageTab", root, shop.ClickPageDiamonds, "Gems").gameObject;
        shop.buttonDiamonds2 = Build.Image("GemsPageTabSelected", root).gameObject;
        shop.selectedRect = Build.Image("SelectedOffer", root).rectTransform;
        // These currency texts get GoldText and GemsText components and are not stored on the
        // Shop.
        Build.Text("ShopGold", root).gameObject.AddComponent<GoldText>();
        Build.Text("ShopGems", root).gameObject.AddComponent<GemsText>();

        Transform money = Build.Ui("GoldPage", root, 1080, 1200);
        shop.panelPageMoney = money.gameObject;
        // Each row holds a gem cost and then a gold amount. GetLength(0) is 3, so three offers are
        // placed at x = 300 * i, that is 0, 300 and 600.
        int[,] goldOffers = { { 10, 1000 }, { 50, 6000 }, { 200, 30000 } };
        for (int i = 0; i < goldOffers.GetLength(0); i++)
        {
            Button button = Build.Button("BuyGold" + (i + 1), money, null);
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(300 * i, 0);
            ButtonBuyGold offer = button.gameObject.AddComponent<ButtonBuyGold>();
            offer.countGems = goldOffers[i, 0];
            offer.countGold = goldOffers[i, 1];
            offer.textCountGems = Build.Text("BuyGold" + (i + 1) + "Gems", button.transform);
            offer.textCountGold = Build.Text("BuyGold" + (i + 1) + "Gold", button.transform);
            // ButtonBuy.Click is added to the button before offer.Click.
            button.onClick.AddListener(button.gameObject.AddComponent<ButtonBuy>().Click);
            button.onClick.AddListener(offer.Click);
        }
        Button chestButton = Build.Button("BuyChest", money, null);
        ButtonBuyChest chest = chestButton.gameObject.AddComponent<ButtonBuyChest>();
        // The single chest offer costs 100 gems and sits on the gold page, with no position set
        // here.
        chest.countGems = 100;
        chest.textCountGems = Build.Text("BuyChestGems", chestButton.transform);
        chestButton.onClick.AddListener(chest.Click);

        Transform gems = Build.Ui("GemsPage", root, 1080, 1200);
        shop.panelPageDiamonds = gems.gameObject;
        // Each gems-page button calls its own Shop method directly; the last argument, such as
        // "100", is only the button's label and is not stored on any component.
        Build.Button("FistfulOfGems", gems, shop.BuyFistfulOfGems, "100");
        Build.Button("PouchOfGems", gems, shop.BuyPouchOfGems, "625");
        Build.Button("BucketOfGems", gems, shop.BuyBucketOfGems, "1500");
        Build.Button("BarrelOfGems", gems, shop.BuyBarrelOfGems, "3150");
        Build.Button("WagonOfGems", gems, shop.BuyWagonOfGems, "8100");
        Build.Button("MountainOfGems", gems, shop.BuyMountainOfGems, "17500");

        // The loot panel's OK button calls shop.HideChestLoot, and the panel is not deactivated
        // here, unlike the one in Inventory.
        shop.chestLoot = ChestLootPanel(root, shop.HideChestLoot);
        Build.Button("ShopBackButton", root, shop.ClickBack, "Back");
    }

    static void Inventory()
    {
        // Builds the Inventory scene: a scroll, a cell template, a hidden chest-loot panel and a
        // back button.
        Inventory inventory = Build.Ui<Inventory>("Inventory", null, 1080, 1600);
        Transform root = inventory.transform;
        // Only the scroll's content transform is kept on the inventory, not the ScrollRect.
        inventory.scrollContent = Build.Scroll("InventoryScroll", root).content;

        // A 180 by 180 cell template built without a parent, with its click going to cell.Click.
        ButtonInventoryCell cell = Build.Prefab(Build.Ui<ButtonInventoryCell>("InventoryCell", null, 180, 180));
        cell.gameObject.AddComponent<Image>();
        cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.Click);
        cell.imageIcon = Build.Image("InventoryCellIcon", cell.transform);
        cell.textCount = Build.Text("InventoryCellCount", cell.transform);
        cell.textLevel = Build.Text("InventoryCellLevel", cell.transform);
        // The level text is inactive in the template, while the icon and count stay active.
        cell.textLevel.gameObject.SetActive(false);
        inventory.buttonInventoryCellPrefab = cell;

        inventory.chestLoot = ChestLootPanel(root, inventory.HideChestLoot);
        // The loot panel starts inactive in this scene, and its OK button calls
        // inventory.HideChestLoot.
        inventory.chestLoot.gameObject.SetActive(false);
        Build.Button("InventoryBackButton", root, inventory.ClickBack, "Back");
    }

    /// <summary>The panel that shows a chest's loot, closed by its OK button.</summary>
    static ChestLoot ChestLootPanel(Transform parent, UnityEngine.Events.UnityAction close)
    {
        // Each call builds a new 1080 by 1000 panel with its own scroll and its own LootCell
        // template, so Shop, Inventory and MainMenu do not share a template.
        ChestLoot chestLoot = Build.Ui<ChestLoot>("ChestLoot", parent, 1080, 1000);
        chestLoot.scrollRect = Build.Scroll("LootScroll", chestLoot.transform);
        LootFromChestCell cell = Build.Prefab(Build.Ui<LootFromChestCell>("LootCell", null, 150, 150));
        cell.imageIcon = Build.Image("ImageIcon", cell.transform);
        cell.textCount = Build.Text("LootCount", cell.transform);
        // The panel keeps the template's RectTransform, not the LootFromChestCell component.
        chestLoot.prefabLootChestCell = cell.GetComponent<RectTransform>();
        chestLoot.spriteIconGems = new Sprite();
        chestLoot.spriteIconGold = new Sprite();
        // The OK button runs whatever close action the caller passed, so each scene decides how
        // its panel is hidden.
        Build.Button("ChestLootCloseButton", chestLoot.transform, close, "OK");
        return chestLoot;
    }
}
