/*
 * Configuration catalog for player tanks, upgrade costs and chests, held by a singleton that
 * persists across scenes. Lookups scan arrays linearly by ID or rarity, and the first match wins.
 * Level-based getters convert 1-based levels to 0-based indices and return 0 when out of range.
 * Health and power grow with level by the same geometric-plus-linear formula. GetPrefabCurrentTank
 * reads the selected tank ID from PlayerManager's garage.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PassiveSkillInfo
{
    public string id;//ссылка на динамическуб таблицу
    public int levelOpen;
}

[System.Serializable]
public class TankInfo
{
    public string id;
    public string name;
    public Rarity rarity;
    public GameObject prefab;
    public Sprite icon;
    public Sprite iconLocked;

    [Header("Active Skills")]
    public BaseSkill skill1;
    public BaseSkill skill2;

    [Header("Passive Skills")]
    public PassiveSkillInfo[] passiveSkills;
    public float armor;
    public float regeneration;

    public int countCardsForBuy = 5;

    [Header("Params")]
    public int health = 50;
    public int powerInPercentage = 100;
    public float moveSpeed = 5;
    public float energy = 200;
    public float energyRecoveryInSecond = 100;
    [Header("Others")]
    public int maxLevel = 200;

    /// <summary>
    /// Orders rarities by their underlying enum integers and returns 1, -1 or 0, the form Sort
    /// expects from a comparison.
    /// </summary>
    public static int CompareRarity (Rarity rar1, Rarity rar2)
    {
        int i1 = (int)rar1;
        int i2 = (int)rar2;

        if (i1 > i2)
            return 1;
        else if (i1 < i2)
            return -1;

        return 0;
    }
}

[System.Serializable]
public class TypeTankUpgradePriceInfo
{
    public Rarity rarity;
    public int priceCardInGems;

    /// <summary>
    /// Gold prices indexed by level minus one; read by GetCountGoldForUpgrade.
    /// </summary>
    [Space]
    public int[] prices;
}

[System.Serializable]
public class LootChestInfo
{
    public int countGold;
    public int countCard;
    public int countGuaranteedCardTypes;
    public List<Rarity> guaranteedRarityCards;

    public int weightCommon;
    public int weightRare;
    public int weightEpic;
    public int weightLegendary;

    public int minGems;
    public int maxGems;

    public int chancePercentage;
}

[System.Serializable]
public class ChestInfo
{
    public TypeChest typeChest;
    public Sprite icon;
    public LootChestInfo[] lootFromLevels;
}

public class HeroTanksManager : MonoBehaviour
{
    public static HeroTanksManager instance = null;

    public TankInfo[] tanks;

    /// <summary>
    /// Card counts indexed by level minus one; read by GetCountCardsForUpgrade.
    /// </summary>
    public int[] countCardsForUpgrade;
    public TypeTankUpgradePriceInfo[] tanksTypePriceForUpgrades;

    public float hpScale1 = 1.02f;
    public float hpScale2 = 15;

    public float powerScale1 = 1.02f;
    public float powerScale2 = 1;

    public ChestInfo[] chests;


    void Awake()
    {
        if ((instance != null) && (instance != this))
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
	}

    public GameObject GetPrefabCurrentTank()
    {
        GameObject go = null;

        // A null ID returns a null prefab. A non-null ID must exist in tanks, or reading prefab
        // from the null lookup result throws.
        if (PlayerManager.instance.garage.selectedPlayTankId != null)
        {
            TankInfo tank = GetTankInfo(PlayerManager.instance.garage.selectedPlayTankId);
            go = tank.prefab;
        }

        return go;
    }

    public TankInfo GetTankInfo(string id)
    {
        foreach(var tank in tanks)
        {
            if (tank.id == id)
                return tank;
        }

        return null;
    }

    public ChestInfo GetChestInfo(string type)
    {
        foreach(var ch in chests)
        {
            if (ch.typeChest.ToString() == type)
            {
                return ch;
            }
        }

        return null;
    }

    public float GetTankHealth(TankInfo tank, int level)
    {
        level = Mathf.Max(level, 1);
        // The level is clamped to at least 1 and the scales come from the static instance. Health
        // 50, hpScale1 1.02, hpScale2 15 at level 3 give 50*1.0404 + 2*15 = 82.02.
        return (tank.health * Mathf.Pow(instance.hpScale1, level - 1) + (level - 1) * instance.hpScale2);
    }

    public float GetTankPower(TankInfo tank, int level)
    {
        level = Mathf.Max(level, 1);
        // With the defaults, power is 100 at level 1 and 100*1.02 + 1 = 103 at level 2.
        return (tank.powerInPercentage * Mathf.Pow(instance.powerScale1, level - 1) + (level - 1) * instance.powerScale2);
    }




    /// <summary>
    /// Evaluates each tank at its own maxLevel; an empty array returns 0.
    /// </summary>
    public float GetMaxHealthAllTanks()
    {
        float maxHealth = 0;

        foreach(var tank in tanks)
        {
            float newHealth = GetTankHealth(tank, tank.maxLevel);
            if (newHealth > maxHealth)
            {
                maxHealth = newHealth;
            }
        }

        return maxHealth;
    }

    public float GetMaxPowerAllTanks()
    {
        float maxPower = 0;

        foreach (var tank in tanks)
        {
            float newpower = GetTankPower(tank, tank.maxLevel);
            if (newpower > maxPower)
            {
                maxPower = newpower;
            }
        }

        return maxPower;
    }


    public int GetCountCardsForUpgrade(int level)
    {
        // Level 1 reads index 0; level 0, negative levels and levels beyond the array return 0.
        level--;
        if(level >= 0 && level < countCardsForUpgrade.Length)
        {
            return countCardsForUpgrade[level];
        }

        return 0;
    }

    public int GetCountGoldForUpgrade(Rarity rarity, int level)
    {
        level--;
        foreach (var typePrice in tanksTypePriceForUpgrades)
        {
            // An entry counts only if its rarity matches and the index is inside its own prices
            // array. If the first matching entry is too short, a later entry with the same rarity
            // can still supply the price.
            if(typePrice.rarity == rarity && level >= 0 && level < typePrice.prices.Length)
            {
                return typePrice.prices[level];
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the first entry's price for the rarity, or 0 if no entry matches.
    /// </summary>
    public int GetPriceCardInGems(Rarity rarity)
    {
        foreach (var card in tanksTypePriceForUpgrades)
        {
            if (card.rarity == rarity)
            {
                return card.priceCardInGems;
            }
        }

        return 0;
    }


}
