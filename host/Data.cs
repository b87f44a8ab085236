/*
 * The data a scene file would hold for the lasting managers: levels, tanks with their price,
 * card and chest tables, passive skills and tank parts. Plain and small; art is blank.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Supplies the tables the lasting managers read in place of scene data: levels, eight tanks,
/// upgrade prices, per-level chest loot, two passive skills and numbered tank parts. Tank has
/// Scenes.TankPrefab build each prefab first, then Skill adds the two active skills as components
/// on that prefab's HeroTank. Several values are computed from the Rarity ordinal or a level index
/// rather than listed.
/// </summary>
static class Data
{
    public static LevelInfo[] Levels()
    {
        // Level1 hides the second skill button and the perk button. Fields not set here keep
        // whatever LevelInfo defaults to.
        return new[]
        {
            new LevelInfo { nameScene = "Level1", isShowButtonSkill2 = false, isShowButtonPerk = false },
            new LevelInfo { nameScene = "Level2", hpMultiplier = 1.5f, damageMultiplier = 1.2f, expMultiplier = 1.2f },
            new LevelInfo { nameScene = "Arena1", hpMultiplier = 2f, damageMultiplier = 1.5f, expMultiplier = 1.5f },
        };
    }

    public static TankInfo[] Tanks()
    {
        return new[]
        {
            Tank("Tank1", "Bulldog", Rarity.Common, 50, 100, 5f, typeof(RepairSkill), typeof(AbsorbShieldSkill), typeof(OneGun)),
            Tank("Tank2", "Wasp", Rarity.Common, 40, 110, 6f, typeof(DamageX2Skill), typeof(MineSkill), typeof(DoubleGun)),
            Tank("Tank3", "Falcon", Rarity.Rare, 60, 120, 5.5f, typeof(TeleportSkill), typeof(AirDropSkill), typeof(TripleGun)),
            Tank("Tank4", "Hornet", Rarity.Rare, 55, 125, 6f, typeof(EMPSkill), typeof(BlindnessSkill), typeof(ShotGun)),
            Tank("Tank5", "Mammoth", Rarity.Epic, 90, 130, 4f, typeof(PowerChargeSkill), typeof(PowerWaveSkill), typeof(ExplosiveGun)),
            Tank("Tank6", "Raven", Rarity.Epic, 70, 140, 5f, typeof(LaserDronesSkill), typeof(EnrageSkill), typeof(GaussCannonGun)),
            Tank("Tank7", "Dragon", Rarity.Legendary, 80, 160, 5f, typeof(AirSupportSkill), typeof(TurretSkill), typeof(GrenadeLaucher)),
            Tank("Tank8", "Titan", Rarity.Legendary, 100, 150, 4.5f, typeof(InvisibilitySkill), typeof(RepairSkill), typeof(BrowningGun)),
        };
    }

    static TankInfo Tank(string id, string name, Rarity rarity, int health, int power, float speed, System.Type skill1, System.Type skill2, System.Type gun)
    {
        // The prefab must exist before the skills, which are added to it. Passing true lets
        // GetComponentInChildren find the HeroTank even on an inactive child.
        GameObject prefab = Scenes.TankPrefab(id, speed, gun);
        HeroTank hero = prefab.GetComponentInChildren<HeroTank>(true);
        // skill1 is added before skill2, so they take slots in that order. Values follow the
        // Rarity ordinal: at ordinal 2, armor is 4 and countCardsForBuy is 5 + 10 = 15.
        return new TankInfo
        {
            id = id,
            name = name,
            rarity = rarity,
            prefab = prefab,
            skill1 = Skill(hero, skill1),
            skill2 = Skill(hero, skill2),
            icon = new Sprite(),
            iconLocked = new Sprite(),
            passiveSkills = new[]
            {
                new PassiveSkillInfo { id = "Armor", levelOpen = 1 },
                new PassiveSkillInfo { id = "Regeneration", levelOpen = 3 },
            },
            armor = (int)rarity * 2,
            regeneration = 1,
            countCardsForBuy = 5 + 5 * (int)rarity,
            health = health,
            powerInPercentage = power,
            moveSpeed = speed,
            maxLevel = 10,
        };
    }

    /// <summary>A skill on the tank's own object, as the hero tank carries it in its next skill slot.</summary>
    static BaseSkill Skill(HeroTank tank, System.Type type)
    {
        // The type must derive from BaseSkill or the cast throws. The skill sits on the HeroTank's
        // own GameObject.
        BaseSkill skill = (BaseSkill)tank.gameObject.AddComponent(type);
        // Copies the current slots, appends the new skill and rebuilds the array, so slot order is
        // the order of the calls.
        tank.skillSlots = new List<BaseSkill>(tank.skillSlots) { skill }.ToArray();
        Scenes.SkillParts(skill);
        // Replace removes every "Skill" in the type name, so DamageX2Skill gets the title
        // DamageX2.
        skill.title = type.Name.Replace("Skill", string.Empty);
        // Names the HeroTank's parent object, so the HeroTank must have a parent in the prefab.
        skill.description = skill.title + ": an active skill of the " + tank.transform.parent.name;
        skill.icon = new Sprite();
        skill.iconLarge = new Sprite();
        skill.cooldown = 10;
        return skill;
    }

    /// <summary>
    /// Ten entries, as many as maxLevel and as each prices array built in UpgradePrices.
    /// </summary>
    public static readonly int[] countCardsForUpgrade = { 0, 2, 4, 10, 20, 50, 100, 200, 400, 800 };

    public static TypeTankUpgradePriceInfo[] UpgradePrices()
    {
        List<TypeTankUpgradePriceInfo> list = new List<TypeTankUpgradePriceInfo>();
        // One gem price per rarity index 0 to 3. The loop follows this array's length, so four
        // price tables are built.
        int[] cardPrices = { 2, 10, 50, 200 };
        for (int r = 0; r < cardPrices.Length; r++)
        {
            int[] prices = new int[10];
            for (int level = 1; level < prices.Length; level++)
                prices[level] = 50 * (r + 1) << (level - 1);
            // Rarity comes from casting the index, so table r belongs to the enum value with
            // ordinal r.
            list.Add(new TypeTankUpgradePriceInfo { rarity = (Rarity)r, priceCardInGems = cardPrices[r], prices = prices });
        }
        return list.ToArray();
    }

    public static ChestInfo[] Chests(int countLevels)
    {
        return new[]
        {
            Chest(TypeChest.Hours4, countLevels, 50, 4, 10),
            Chest(TypeChest.Hours12, countLevels, 150, 10, 30),
            Chest(TypeChest.Buy, countLevels, 300, 20, 100),
            Chest(TypeChest.Drop, countLevels, 30, 3, 0),
        };
    }

    static ChestInfo Chest(TypeChest type, int countLevels, int gold, int cards, int gemsChance)
    {
        // One loot entry per level, where index i is level i+1. For Hours4 at i = 2: gold 150,
        // cards 6, gems 3 to 9, chance 10. Drop chests have chance 0.
        LootChestInfo[] loot = new LootChestInfo[countLevels];
        for (int i = 0; i < countLevels; i++)
        {
            // Only Buy chests guarantee a Rare card. The four rarity weights add up to 100.
            loot[i] = new LootChestInfo
            {
                countGold = gold * (i + 1),
                countCard = cards + i,
                countGuaranteedCardTypes = 2,
                guaranteedRarityCards = type == TypeChest.Buy ? new List<Rarity> { Rarity.Rare } : new List<Rarity>(),
                weightCommon = 60,
                weightRare = 25,
                weightEpic = 10,
                weightLegendary = 5,
                minGems = 1 + i,
                maxGems = 5 + 2 * i,
                chancePercentage = gemsChance,
            };
        }
        return new ChestInfo { typeChest = type, icon = new Sprite(), lootFromLevels = loot };
    }

    public static PassiveSkill[] PassiveSkills()
    {
        // The ids match the PassiveSkillInfo ids each tank lists in Tank.
        return new[]
        {
            new PassiveSkill { id = "Armor", title = "Armor", description = "Less damage taken", icon = new Sprite(),
                ranks = new[] { new PassiveSkill.Rank { value = 5, levelOpened = 1 }, new PassiveSkill.Rank { value = 10, levelOpened = 5 } } },
            new PassiveSkill { id = "Regeneration", title = "Regeneration", description = "Health restored over time", icon = new Sprite(),
                ranks = new[] { new PassiveSkill.Rank { value = 1, levelOpened = 3 }, new PassiveSkill.Rank { value = 2, levelOpened = 7 } } },
        };
    }

    public static TankPartInfo[] Parts(string kind, int count)
    {
        TankPartInfo[] parts = new TankPartInfo[count];
        for (int i = 0; i < count; i++)
        {
            // Parts are named kind1, kind2 and so on, and their stats grow from zero. The first
            // part has all zeros; i = 3 gives health 30, armor 3, damage 6, reload 0.3, speed 1.5.
            // A count of 0 gives an empty array.
            parts[i] = new TankPartInfo(kind + (i + 1)) { health = 10 * i, armor = i, damage = 2 * i, reloadDuration = 0.1f * i, moveSpeed = 0.5f * i };
        }
        return parts;
    }
}
