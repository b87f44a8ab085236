/*
 * Describes an enemy wave as groups of tank slots, each group with its own spawn pause. waveWeight
 * is a read-only total that OnValidate recomputes when the component is edited.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PresetSlot
{
    public EnemyTank tank;
    public int count = 1;
    
}

[System.Serializable]
public class PresetGroup
{
    public float groupSpawnPauseTime = 5;

    public List<PresetSlot> presetGroup = new List<PresetSlot>();    
}

public class WavePreset : MonoBehaviour
{
    [ReadOnly]
    public int waveWeight;

    public List<PresetGroup> presetGroups = new List<PresetGroup>();
    
    private void OnValidate()
    {
        waveWeight = 0;

        foreach(PresetGroup group in presetGroups)
        {
            foreach (PresetSlot presetSlot in group.presetGroup)
            {
                // Each slot adds tank weight times count: three tanks of weight 2 plus one of
                // weight 5 give 11.
                if (presetSlot.tank)
                    waveWeight += presetSlot.tank.weight * presetSlot.count;
            }
        }
    }
}
