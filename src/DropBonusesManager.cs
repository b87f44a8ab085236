/*
 * Decides what drops at a position and tracks the active bonuses. GenerateDropBonus first rolls a
 * percentage chance. It then uses two inspector weights to choose between the bonus table and the
 * weapon table, and picks an entry inside that table by the entries' own weights. Bonuses are
 * instantiated directly, while weapons are wrapped in a gun box prefab. AddBonus keeps at most one
 * active bonus of each type and also passes each one it adds to the panel.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BonusInfo
{
    public int weight;
    public BaseDropBonus bonus;
}

[System.Serializable]
public class WeaponInfo
{
    public int weight;
    public BaseGun gun;
}

public class DropBonusesManager : MonoBehaviour
{
    public static DropBonusesManager instance = null;

    public enum TypeDropBonus
    {
        Freeze,
        FireBullets,
        SlowTime,
        ReturnBullets,
        Expirience,
        AttackSpeed,
        FireRain,
        Repair,
        ShieldImmortal,
        Gun
    }

    [Header("Bonuses")]
    public BonusInfo[] dropBonuses;
    [Header("Weapons")]
    public GunBoxDropBonus gunBoxPrefab;
    public WeaponInfo[] dropWeapons;
    [Header("Chance drop bonus")]
    public int percentageDropBonus = 10;
    [Header("Chest")]
    public ChestInGame chestInGamePrefab;
    [Header("Weights")]
    public int weightDropBonuses;
    public int weightDropWeapons;

    public PanelActiveBonuses panelActiveBonuses;

    private List<BaseDropBonus> activeBonuses = new List<BaseDropBonus>();

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    public void Start ()
	{
	}
	
    public void GenerateDropBonus(Vector3 pos)
    {
        // Random.Range with ints excludes the maximum, so it rolls 0..99. A value of 10 passes on
        // 10 of 100 rolls; 0 never passes and 100 always does.
        if(Random.Range(0, 100) < percentageDropBonus)
        {
            // With bonus weight 3 and weapon weight 1 the roll is 0..3: 0 to 2 pick a bonus and 3
            // picks a weapon. If both weights are 0, Random.Range returns 0 and the weapon branch
            // runs.
            int posibleWeight = Random.Range(0, weightDropBonuses + weightDropWeapons);

            if (posibleWeight < weightDropBonuses)
            {
                BaseDropBonus bonus = GetRandomBonus();
                if (bonus)
                {
                    bonus = Instantiate(bonus);
                    // X and Z come from the drop position; Y keeps the prefab's own height.
                    bonus.transform.position = new Vector3(pos.x, bonus.transform.position.y, pos.z);
                }
            }
            else
            {
                GunBoxDropBonus bonus = Instantiate(gunBoxPrefab);
                bonus.transform.position = new Vector3(pos.x, bonus.transform.position.y, pos.z);
                bonus.SetGun(GetRandomGun());
            }
        }
    }

    /// <summary>
    /// A null bonus, or one whose type is already active, is ignored, so the first instance of each
    /// type stays in the list.
    /// </summary>
    public void AddBonus(BaseDropBonus bonus)
    {
        if (bonus)
        {
            BaseDropBonus hasActiveBonus = GetActiveBonus(bonus.typeBonus);
            if (!hasActiveBonus)
            {
                activeBonuses.Add(bonus);
                panelActiveBonuses.AddBonus(bonus);
            }    
        }
    }

    private BaseDropBonus GetActiveBonus(TypeDropBonus type)
    {
        foreach(var activeBonus in activeBonuses)
        {
            if (activeBonus.typeBonus == type)
                return activeBonus;
        }

        return null;
    }

    /// <summary>
    /// Weighted pick in two passes. Entries with weight 0 or less are skipped in both. For weights
    /// 2 and 3 the total is 5 and r falls in 0..4. r 0 and 1 stay below the running sum 2 and pick
    /// the first gun; r 2 to 4 reach 2 and stay below 5, so the second gun is returned. With no
    /// positive weight the total is 0 and the method returns null.
    /// </summary>
    public BaseGun GetRandomGun()
    {
        int countTotalWeight = 0;
        foreach (var w in dropWeapons)
        {
            if (w.weight <= 0)
                continue;
            countTotalWeight += w.weight;
        }

        int r = Random.Range(0, countTotalWeight);
        countTotalWeight = 0;
        foreach (var w in dropWeapons)
        {
            if (w.weight <= 0)
                continue;

            countTotalWeight += w.weight;
            if (countTotalWeight > r)
            {
                return w.gun;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same two-pass weighted scheme as GetRandomGun, over dropBonuses.
    /// </summary>
    public BaseDropBonus GetRandomBonus()
    {
        int countTotalWeight = 0;
        foreach (var b in dropBonuses)
        {
            if (b.weight <= 0)
                continue;
            countTotalWeight += b.weight;
        }

        int r = Random.Range(0, countTotalWeight);
        countTotalWeight = 0;
        foreach (var b in dropBonuses)
        {
            if (b.weight <= 0)
                continue;

            countTotalWeight += b.weight;
            if (countTotalWeight > r)
            {
                return b.bonus;
            }
        }

        return null;
    }
}
