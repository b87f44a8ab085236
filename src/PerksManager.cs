/*
 * Offers the player up to three random perks and applies the chosen one to the hero. Each perk is
 * a list of options taken in order, and an option's isActive flag marks it as already taken.
 * GeneratePerksForNextLevel fills perksForNextLevel, and the index-based getters and ActivePerk
 * read that list. Those calls are only valid after it has been generated, which Start does once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PerkOption
{
    public string name;
    public string description;
    public float value;
    /// <summary>
    /// Set to true once this option has been applied; the first option still false is the one on
    /// offer.
    /// </summary>
    public bool isActive;
}

[System.Serializable]
public class PerkInfo
{
    public string name;
    public PerkOption[] options;
    public Sprite icon;
}

public class PerksManager : MonoBehaviour
{
    public static PerksManager instance = null;
    public PerkInfo[] perks;


    public List<PerkInfo> perksForNextLevel = new List<PerkInfo>();

    /// <summary>
    /// Unlike the other managers, this one takes the instance slot without any duplicate check and
    /// does not survive scene loads.
    /// </summary>
    void Awake () {
        instance = this;
    }
    
    /// <summary>
    /// Clears the static reference so nothing keeps using a destroyed manager.
    /// </summary>
    public void OnDestroy() {
        instance = null;
        Debug.Log("PerksManager OnDestroy");
    }

    public void Start()
    {
        GeneratePerksForNextLevel();
    }

    public void GeneratePerksForNextLevel()
    {
        perksForNextLevel.Clear();
        List<PerkInfo> availablePerks = new List<PerkInfo>();

        // A perk stays eligible while at least one option is still inactive; fully taken perks
        // drop out.
        foreach (var p in perks)
        {
            bool isAvailable = false;
            foreach (var option in p.options)
            {
                if(!option.isActive){
                    isAvailable = true;
                    break;
                }
            }

            if(isAvailable) availablePerks.Add(p);
        }

        int count = 3;
        // Draws without replacement, so the picks are distinct. Fewer than three eligible perks
        // give a shorter list, and none gives an empty one. Random.Range with ints excludes the
        // upper bound.
        while (perksForNextLevel.Count < count && availablePerks.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, availablePerks.Count);
            perksForNextLevel.Add(availablePerks[index]);
            availablePerks.RemoveAt(index);
        }
    }

    public List<PerkInfo> GetPerksForLevel()
    {
        return perksForNextLevel;
    }

    public string GetTitlePerk(int index)
    {
        // Uses the first inactive option, the same one ActivePerk will apply. It returns an empty
        // string when every option is taken.
        foreach (var option in perksForNextLevel[index].options)
        {
            if(!option.isActive){
                return option.name;
            }
        }

        return string.Empty;
    }

    public string GetDescriptionPerk(int index)
    {
        foreach (var option in perksForNextLevel[index].options)
        {
            if(!option.isActive){
                return option.description;
            }
        }

        return string.Empty;
    }

    public Sprite GetIconPerk(int index)
    {
        return perksForNextLevel[index].icon;
    }

    public void ActivePerk(int index)
    {
        PerkInfo info = perksForNextLevel[index];

        // Option values are treated as running totals, so only the difference from the previous
        // option is added. For example, values 10, 25, 40 add 10, then 15, then 15.
        float prevValue = 0f;

        foreach (var option in info.options)
        {
            if(!option.isActive){
                option.isActive = true;
                GameManager.instance.hero.heroParams.IncreaseParam(info.name, option.value - prevValue);
                return;
            }

            prevValue = option.value;
        }
    }
}
