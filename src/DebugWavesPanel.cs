/*
 * Debug panel for wave generation. GenerateWaves reads the level and wave numbers from the
 * selected dropdown labels and has WavesManager generate that wave. It then writes a text report
 * with the level and wave power, every enemy's limits, the available enemies and the enemies
 * chosen for the wave. The chosen enemies are grouped by name with counts and a power-sum
 * expression. PostSort does the grouping, with the helper lookups below it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One report row: a tank name, how many of it the wave holds, and its per-tank power.
/// </summary>
public class DebugWaveInfo
{
    public string name;
    public int count;
    public float power;

    public DebugWaveInfo(string tankName, int tankCount, float tankPower)
    {
        name = tankName;
        count = tankCount;
        power = tankPower;
    }
}

public class DebugWavesPanel : MonoBehaviour
{
    public Text debugText;
    public Dropdown levelDropdown;
    public Dropdown waveDropdown;

	void Start ()
    {

    }

    void Update ()
    {
		
	}

    public void GenerateWaves()
    {
        // The selected option text is parsed as an integer, so the labels must be plain numbers
        // like the ones DebugDropDown fills in. Any other label makes int.Parse throw.
        WavesManager.instance.GenerateWave(int.Parse(levelDropdown.options[levelDropdown.value].text), int.Parse(waveDropdown.options[waveDropdown.value].text));
        string report = string.Empty;
        report += "Level = " + WavesManager.instance.levelNumber + "    Wave = " + WavesManager.instance.waveNumber + "\n";
        report += "Level power = " + WavesManager.instance.GetLevelPower() + "\n";
        report += "Wave power = " + WavesManager.instance.GetPowerWave() + "\n";

        report += "\n";
        report += "TANKS LIMITS:\n";

        foreach (EnemyInfo e in EnemiesManager.instance.enemies)
        {
            report += "name = " + e.name + "    weight limit = " + e.weightLimit + "    tank limit = " + e.tankLimit + "      power tank = " + e.powerTank + "\n";
        }

        report += "\n";
        report += "AVAILABLE TANKS:\n";
        List<EnemyInfo> avaliableEnemies = WavesManager.instance.GetAvailableEnemies();

        foreach (EnemyInfo e in avaliableEnemies)
        {
            report += "name = " + e.name + "\n";
        }

        report += "\n";
        report += "WAVE TANKS:\n";
        // The available list is passed in, so the wave enemies are drawn from the same set listed
        // above.
        List<EnemyInfo> waveEnemies = WavesManager.instance.GetWaveEnemies(avaliableEnemies);
        List<DebugWaveInfo> waveTanks = PostSort(waveEnemies);

        string powerSum = "Power sum: ";
        float allPower = 0;
        int i = 0;

        // Example: groups A (power 2, count 3) and B (power 5, count 1) give "Power sum: 2 * 3 + 5
        // * 1 = 11". An empty wave gives a sum of 0.
        foreach (DebugWaveInfo waveTank in waveTanks)
        {
            report += waveTank.name + " = " + waveTank.count + "\n";

            powerSum += waveTank.power + " * " + waveTank.count;
            // " + " is added only between terms, never after the last one.
            if (i < waveTanks.Count - 1)
            {
                powerSum += " + ";
            }
            allPower += waveTank.power * waveTank.count;
            i++;
        }

        powerSum += " = " + allPower;


        report += powerSum;

        debugText.text = report;
    }

    /// <summary>
    /// Works in two passes. The first adds one entry per distinct name, in first-seen order, with
    /// count 0 and the power of the first enemy with that name. The second increments the matching
    /// entry for every enemy. For example, [A, B, A] gives A = 2, B = 1.
    /// </summary>
    List<DebugWaveInfo> PostSort(List<EnemyInfo> enemies)
    {
        List<DebugWaveInfo> tankCounts = new List<DebugWaveInfo>();

        foreach (EnemyInfo e in enemies)
        {
            if (!IsFindStringInList(tankCounts, e.name))
            {
                tankCounts.Add(new DebugWaveInfo(e.name, 0, e.powerTank));
            }
        }

        foreach (EnemyInfo e in enemies)
        {
            IncValueInList(tankCounts, e.name);
        }

        return tankCounts;
    }

    bool IsFindStringInList(List<DebugWaveInfo> tankCounts, string value)
    {
        foreach (DebugWaveInfo tankCount in tankCounts)
        {
            if (tankCount.name == value)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Names are unique after PostSort's first pass, so each call raises exactly one count.
    /// </summary>
    void IncValueInList(List<DebugWaveInfo> tankCounts, string value)
    {
        foreach (DebugWaveInfo tankCount in tankCounts)
        {
            if (tankCount.name == value)
            {
                tankCount.count++;
            }
        }
    }
}
