/*
 * Rolls chest rewards and lists them in a horizontal scroll. RefreshGenerateLoot calls
 * GenerateLoot, which looks up the chest settings for typeChest and the chosen level. It grants
 * gold, may grant gems, picks a set of distinct tank cards, then spreads the remaining card count
 * over those tanks by rarity weight. The result goes into the player's inventory at once. For drop
 * chests opened outside the inventory screen, it is also added to saveLoot, and DoubleLoot can
 * later grant one entry again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class ChestLoot : MonoBehaviour
{
    GameProgressData gameProgress;
    [HideInInspector]
    public bool rewarded = false;

    /// <summary>
    /// Set in Start when an Inventory component exists in the scene. It stops drop-chest loot from
    /// building up in saveLoot.
    /// </summary>
    [HideInInspector]
    public bool inInventory = false;

    [Space]
    public RectTransform prefabLootChestCell;
    public ScrollRect scrollRect;

    [Space]
    public Sprite spriteIconGems;
    public Sprite spriteIconGold;

    /// <summary>
    /// Must be set before RefreshGenerateLoot, because it selects which ChestInfo entries
    /// GenerateLoot uses.
    /// </summary>
    public TypeChest typeChest = TypeChest.Unknown;

    /// <summary>
    /// Used for cell layout: padding before the first cell and after the last, and the gap between
    /// cells.
    /// </summary>
    float startBorder = 30f; 
    float spaceBetweenCells = 30f;

    //список для сохранения лута (при закрытии меню)
    [HideInInspector]
    public Dictionary<string, int> saveLoot = new Dictionary<string, int>();

    private void Start()
    {
        if(FindObjectOfType<Inventory>() != null)
        {
            inInventory = true;
        }
    }

    /// <summary>
    /// Returns a map from reward key to amount. Keys are "gold", "gems" or a tank id. If no chest
    /// entry matches, or the level is outside lootFromLevels, the map comes back empty.
    /// </summary>
    private Dictionary<string, int> GenerateLoot(int level)
    {
        Dictionary<string, int> loot = new Dictionary<string, int>();

        foreach(ChestInfo tmpInfo in HeroTanksManager.instance.chests)
        {
            if(tmpInfo.typeChest == typeChest)
            {
                // A level of -1 means work it out from the player's progress. Drop chests use the
                // current level index, and other chests use the current level minus one. The
                // result is written back into level, so any later matching entry uses the same
                // value.
                if(level == -1)
                {
                    if(tmpInfo.typeChest == TypeChest.Drop) level = PlayerManager.instance.CurrentLevelIndex;
                    else level = PlayerManager.instance.GetCurrentLevel() - 1;
                }

                if(level >= 0 && level < tmpInfo.lootFromLevels.Length)
                {
                    LootChestInfo lootInfo = tmpInfo.lootFromLevels[level];

                    HashSet<TankInfo> cards = new HashSet<TankInfo>();
                    loot["gold"] = lootInfo.countGold;

                    // Random.Range with ints excludes the upper bound, so the dice is 0–99. A
                    // chancePercentage of 30 therefore gives gems on 30 of the 100 values, and the
                    // +1 makes maxGems itself reachable.
                    int diceThrown = Random.Range(0, 100);
                    if(diceThrown < lootInfo.chancePercentage) loot["gems"] = Random.Range(lootInfo.minGems, lootInfo.maxGems + 1);

                    for(int i=0; i<lootInfo.countGuaranteedCardTypes; i++)
                    {
                        Rarity tmpRarity = GetRandomCard(lootInfo.weightCommon, lootInfo.weightRare, lootInfo.weightEpic, lootInfo.weightLegendary);
                        // For card slot i, a rarity listed in guaranteedRarityCards overrides the
                        // weighted roll. Slots beyond that list keep the random rarity.
                        if(lootInfo.guaranteedRarityCards.Count > 0 && i < lootInfo.guaranteedRarityCards.Count)
                        {
                            tmpRarity = lootInfo.guaranteedRarityCards[i];
                        }
                        // Retries up to 100 times to find a tank not already picked. If every try
                        // repeats one, the slot adds nothing and fewer distinct cards result.
                        for(int j=0; j<100; j++)
                        {
                            if(cards.Add(GetRandomTank(tmpRarity))) break;
                        }
                    }

                    // One weight per picked card, in the HashSet's enumeration order. The set is
                    // not changed before the draw below, so index j here matches ElementAt(j)
                    // there.
                    List<int> weights = new List<int>();
                    foreach(TankInfo tmpTank in cards)
                    {
                        switch(tmpTank.rarity)
                        {
                            case Rarity.Common:
                                weights.Add(lootInfo.weightCommon);
                                break;
                            case Rarity.Rare:
                                weights.Add(lootInfo.weightRare);
                                break;
                            case Rarity.Epic:
                                weights.Add(lootInfo.weightEpic);
                                break;
                            case Rarity.Legendary:
                                weights.Add(lootInfo.weightLegendary);
                                break;
                        }
                    }

                    int sumWeight = 0;
                    foreach(int weight in weights)
                    {
                        sumWeight += weight;
                    }

                    foreach(TankInfo tmpTank in cards)
                    {
                        // Each picked tank starts with one card.
                        loot[tmpTank.id] = 1;
                    }

                    // The rest of the card total is shared out by weight. With countCard 5 and 2
                    // distinct tanks, 3 more draws follow.
                    int countCards = lootInfo.countCard - cards.Count;
                    for(int i=0; i<countCards; i++)
                    {
                        TankInfo selectedTank = null;

                        // Weighted pick over running sums. With weights [10, 2] and rnd 10, the
                        // sum is 10 after the first card, which is not above 10, and 12 after the
                        // second, so the second tank is chosen.
                        int rnd = Random.Range(0, sumWeight);
                        int sum = 0;
                        for(int j=0; j<weights.Count; j++)
                        {
                            sum += weights[j];

                            if(sum > rnd)
                            {
                                selectedTank = cards.ElementAt(j);
                                break;
                            }
                        }
                        
                        if(selectedTank != null)
                        {
                            if(loot.ContainsKey(selectedTank.id)) loot[selectedTank.id]++;
                        }
                        else
                        {
                            // Reached when no running sum exceeds rnd, for example when all
                            // weights are zero and the range collapses to 0.
                            Debug.LogError("something goes wrong during random card generation");
                        }
                    }
                }
            }
        }

        return loot;
    }

    /// <summary>
    /// Picks a rarity from four weights using cumulative thresholds. With 60/30/9/1, rnd runs 0–99,
    /// and a roll of 95 fails the checks against 60 and 90 but passes the one against 99, giving
    /// Epic.
    /// </summary>
    private Rarity GetRandomCard(int wCommon, int wRare, int wEpic, int wLegendary)
    {
        int rnd = Random.Range(0, wCommon + wRare + wEpic + wLegendary);

        if(rnd < wCommon)
        {
            return Rarity.Common;
        }
        else if(rnd < wCommon + wRare)
        {
            return Rarity.Rare;
        }
        else if(rnd < wCommon + wRare + wEpic)
        {
            return Rarity.Epic;
        }
        else
        {
            return Rarity.Legendary;
        }
    }

    /// <summary>
    /// Picks a tank of the given rarity uniformly from HeroTanksManager's list. Returns null if no
    /// tank has that rarity.
    /// </summary>
    private TankInfo GetRandomTank(Rarity rarity)
    {
        List<TankInfo> tmpTanks = new List<TankInfo>();

        foreach(TankInfo info in HeroTanksManager.instance.tanks)
        {
            if(info.rarity == rarity)
            {
                tmpTanks.Add(info);
            }
        }

        if(tmpTanks.Count > 0)
        {
            int rnd = Random.Range(0, tmpTanks.Count);
            return tmpTanks[rnd];
        }

        return null;
    }

    /// <summary>
    /// Grants the saved amount for key once more, then doubles the stored figure so the list
    /// matches what was received. The key must already be in saveLoot, or the indexer throws.
    /// </summary>
    public void DoubleLoot(string key)
    {
        PlayerManager plrManager = PlayerManager.instance;
        Dictionary<string, int> tmpItem = new Dictionary<string, int>();

        tmpItem.Add(key, saveLoot[key]);
        plrManager.AddLootToInventory(tmpItem);

        saveLoot[key] = saveLoot[key] * 2;

        rewarded = true;
    }

    /// <summary>
    /// Generates loot, grants it at once, then rebuilds the cell row. Gold and gems use fixed
    /// icons, and any other key is treated as a tank id.
    /// </summary>
    public void RefreshGenerateLoot(int chestLevel = -1)
    {
        float startPosX = startBorder;

        Dictionary<string, int> loot = GenerateLoot(chestLevel);
        PlayerManager.instance.AddLootToInventory(loot);

        // Drop-chest loot builds up over repeated calls: earlier totals are added to the new roll.
        // After this, saveLoot and loot are the same dictionary, so the list shows the running
        // totals.
        if(typeChest == TypeChest.Drop && !inInventory)			
        {
            if(saveLoot.Count != 0)
            {
                foreach(string key in saveLoot.Keys)
                {
                    if(loot.ContainsKey(key))
                    {
                        loot[key] += saveLoot[key];
                    }
                    else
                    {
                        loot.Add(key, saveLoot[key]);
                    }
                }
            }	
            saveLoot = loot;
        }

        TankUpgradeMenu.RemoveAllChildren(scrollRect.content.transform);
        foreach(KeyValuePair<string, int> tmpLoot in loot)
        {
            if(prefabLootChestCell)
            {
                RectTransform tmpRectLoot = Instantiate(prefabLootChestCell, scrollRect.content);
                tmpRectLoot.anchoredPosition = new Vector2(startPosX, tmpRectLoot.anchoredPosition.y);
                // Each cell's scaled width plus the gap moves the next cell right. Two cells of
                // width 100 start at x 30 and 160.
                startPosX += tmpRectLoot.rect.width * tmpRectLoot.transform.localScale.x + spaceBetweenCells;

                LootFromChestCell lootFromChestCell = tmpRectLoot.GetComponent<LootFromChestCell>();
                if(lootFromChestCell)
                {
                    Sprite icon = null;
                    if(tmpLoot.Key == "gold")
                    {
                        icon = spriteIconGold;
                    }
                    else if(tmpLoot.Key == "gems")
                    {
                        icon = spriteIconGems;
                    }
                    else
                    {
                        TankInfo tank = HeroTanksManager.instance.GetTankInfo(tmpLoot.Key);
                        icon = tank.icon;
                    }

                    lootFromChestCell.SetData(tmpLoot.Key, tmpLoot.Value, icon);
                }
            }
        }
        
        // The content width is the end of the last cell plus the border. For the two cells above:
        // 290 - 30 + 30 = 290.
        scrollRect.content.sizeDelta = new Vector2(startPosX - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);
    }
}
