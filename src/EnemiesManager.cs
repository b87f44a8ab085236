/*
 * Holds stats for each enemy type and scales them by tank level, then works out how many of each
 * type a wave may contain. Start rescales health and damage in place once and derives powerTank
 * from them. SetLevelTanks therefore affects scaling only if it runs before Start.
 * CalculateTankLimits divides by powerTank, so it needs Start to have run. IsAvailableTank gates
 * both by level and wave.
 */
using UnityEngine;

[System.Serializable]
public class EnemyInfo
{
    public string name;
    [Header("Prefab")]
    public EnemyTank prefab;
    [Header("Params")]
    public float health;
    public float damage;
    public float shootPerSecond;
    public float specialAbilityEffects;

    [Header("Up params consts")]
    public float constHealth1;
    public float constHealth2;
    public float constDamage1;
    public float constDamage2;

    [Header("For wave generation")]
    public float weightForSample;
    public float accessOnLevel;
    public float accessOnWaveInLevel;
    public float weightLimit;
    [HideInInspector]
    public float powerTank;
    [HideInInspector]
    public int tankLimit;

    [HideInInspector]
    public float levelTank = 1;
}

public class EnemiesManager : MonoBehaviour {

    public static EnemiesManager instance;

    public EnemyInfo[] enemies;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        foreach(var e in enemies)
        {
            // For example, health 100, constHealth1 1.1, constHealth2 5 and levelTank 3 give
            // 100*1.21 + 2*5 = 131. At level 1 the value is unchanged.
            e.health = e.health * Mathf.Pow(e.constHealth1, e.levelTank - 1) + (e.levelTank - 1) * e.constHealth2;
            e.damage = e.damage * Mathf.Pow(e.constDamage1, e.levelTank - 1) + (e.levelTank - 1) * e.constDamage2;

            // powerTank is the product of four stats, so a zero in any of them makes it zero.
            e.powerTank = e.health * e.damage * e.shootPerSecond * e.specialAbilityEffects;
        }
    }

    public void CalculateTankLimits(float powerWave, int levelNumber, int waveNumber)
    {
        float weightTotal = 0;
        foreach (var e in enemies)
        {
            if (IsAvailableTank(e, levelNumber, waveNumber))
            {
                weightTotal += e.weightLimit;
            }
        }
        foreach(var e in enemies)
        {
            if (IsAvailableTank(e, levelNumber, waveNumber))
            {
                // With weightLimit 2, powerWave 1000 and powerTank 300 the result is 6.67, which
                // the cast truncates to 6. Types that are not available keep their previous limit.
                e.tankLimit = (int)(e.weightLimit * powerWave / e.powerTank);
            }
        }
    }

    public void SetLevelTanks(int value)
    {
        foreach (var e in enemies)
        {
            e.levelTank = value;
        }
    }

    /// <summary>
    /// With accessOnLevel 3 and accessOnWaveInLevel 2: any wave on level 4 returns true; level 3
    /// from wave 2 on returns true; level 3 wave 1, or level 2, returns false.
    /// </summary>
    public bool IsAvailableTank(EnemyInfo enemy, int levelNumber, int waveNumber)
    {
        if (enemy.accessOnLevel < levelNumber)//доступен
        {
            return true;
        }
        else if (enemy.accessOnLevel == levelNumber)//равен уровню
        {
            if (enemy.accessOnWaveInLevel <= waveNumber)//нужно указыватьтолько первую волну с которой он может попадаться
            {
                return true;
            }
        }
        return false;
    }
}
