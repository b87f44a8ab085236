using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugWaveInfo
{
    public string name;
    public int count;
    public float power;

    public DebugWaveInfo(string s, int c, float p)
    {
        name = s;
        count = c;
        power = p;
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
        WavesManager.instance.GenerateWave(int.Parse(levelDropdown.options[levelDropdown.value].text), int.Parse(waveDropdown.options[waveDropdown.value].text));
        string text = string.Empty;
        text += "Level = " + WavesManager.instance.levelNumber + "    Wave = " + WavesManager.instance.waveNumber + "\n";
        text += "Level power = " + WavesManager.instance.GetLevelPower() + "\n";
        text += "Wave power = " + WavesManager.instance.GetPowerWave() + "\n";

        text += "\n";
        text += "TANKS LIMITS:\n";

        foreach (EnemyInfo e in EnemiesManager.instance.enemies)
        {
            text += "name = " + e.name + "    weight limit = " + e.weightLimit + "    tank limit = " + e.tankLimit + "      power tank = " + e.powerTank + "\n";
        }

        text += "\n";
        text += "AVAILABLE TANKS:\n";
        List<EnemyInfo> avaliableEnemies = WavesManager.instance.GetAvailableEnemies();

        foreach (EnemyInfo e in avaliableEnemies)
        {
            text += "name = " + e.name + "\n";
        }

        text += "\n";
        text += "WAVE TANKS:\n";
        List<EnemyInfo> waveEnemies = WavesManager.instance.GetWaveEnemies(avaliableEnemies);
        List<DebugWaveInfo> lll = PostSort(waveEnemies);

        string powerSum = "Power sum: ";
        float allPower = 0;
        int i = 0;

        foreach (DebugWaveInfo ww in lll)
        {
            text += ww.name + " = " + ww.count + "\n";

            powerSum += ww.power + " * " + ww.count;
            if (i < lll.Count - 1)
            {
                powerSum += " + ";
            }
            allPower += ww.power * ww.count;
            i++;
        }

        powerSum += " = " + allPower;


        text += powerSum;

        debugText.text = text;
    }

    List<DebugWaveInfo> PostSort(List<EnemyInfo> enemies)
    {
        List<DebugWaveInfo> lst = new List<DebugWaveInfo>();

        foreach (EnemyInfo e in enemies)
        {
            if (!IsFindStringInList(lst, e.name))
            {
                lst.Add(new DebugWaveInfo(e.name, 0, e.powerTank));
            }
        }

        foreach (EnemyInfo e in enemies)
        {
            IncValueInList(lst, e.name);
        }

        return lst;
    }

    bool IsFindStringInList(List<DebugWaveInfo> lst, string value)
    {
        foreach (DebugWaveInfo s in lst)
        {
            if (s.name == value)
            {
                return true;
            }
        }
        return false;
    }

    void IncValueInList(List<DebugWaveInfo> lst, string value)
    {
        foreach (DebugWaveInfo s in lst)
        {
            if (s.name == value)
            {
                s.count++;
            }
        }
    }
}
