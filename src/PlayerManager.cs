/*
 * Stores the player's inventory, boosters, garage and level progress, one binary file per section
 * under Application.persistentDataPath. A single persistent instance loads every section in Awake.
 * Each mutating method changes the data in memory, rewrites that section's file and refreshes the
 * matching UI objects it finds in the open scene. Tank definitions come from HeroTanksManager,
 * which is used to add tanks missing from the save and to rank tanks for the garage order. Levels
 * are addressed by 1-based number through the levels array.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;
using System;


[Serializable]
public class CardData
{
    public string name;
    public int count;
}

[Serializable]
public class ChestData
{
    public string name;
    public int count;
    public int level;
}

[Obsolete]
public class BoosterData
{
    public string name;
    public int count;
}

/// <summary>
/// OptionalField lets files written before a field existed still deserialize; the missing counters
/// come back as 0.
/// </summary>
[Serializable]
public class BoostersData
{
	[OptionalField]
	public int freeLevel;

	[OptionalField]
	public int lastChanse;

	[OptionalField]
	public int extraCash;

	[OptionalField]
	public int extraDrop;

	[OptionalField]
	public int extraChest;

	[OptionalField]
	public int randomStartWeapon;
}

[Serializable]
public class InventoryData
{
    public int gold;
    public int gems;
    public List<ChestData> chests;
    public List<BoosterData> boosters;
    /// <summary>
    /// Maps a tank id to the number of cards owned for it.
    /// </summary>
    public Dictionary<string, int> cards = new Dictionary<string, int>();
}

[Serializable]
public class TankSavedData
{
    public string id = "unknown";
    /// <summary>
    /// Level 0 leaves a tank out of power sorting and upgrade checks.
    /// </summary>
    public int level;
    public int countCards;
}

[Serializable]
public class GarageData
{
    public List<TankSavedData> tanks;

    public string selectedGarageTankId;
    public string selectedPlayTankId;
}

[Serializable]
public class GameProgressData
{
    public int countCompleteLevels;
    /// <summary>
    /// Level numbers are 1-based, so a fresh progress record points at the first level.
    /// </summary>
    public int currentLevel = 1;
}

[Serializable]
public class LevelInfo
{
    public string nameScene;
    public float hpMultiplier = 1f;
    public float damageMultiplier = 1f;
    public float expMultiplier = 1f;

    [Space]
    public bool isShowButtonSkill1 = true;
    public bool isShowButtonSkill2 = true;
    public bool isShowButtonPerk = true;
}

public class PlayerManager : MonoBehaviour
{
	public static PlayerManager instance;
	
	/// <summary>
	/// Zero-based index from the most recent GetLevelInfo call, set even when that number was out
	/// of range.
	/// </summary>
	[HideInInspector]
	public int CurrentLevelIndex;
	public InventoryData inventory;
    public BoostersData boosters;
    public GarageData garage;
    /// <summary>
    /// Always assigned by LoadGameProgress, either from the file or as a new record.
    /// </summary>
    private GameProgressData gameProgress; 
    
     [Space]
     public LevelInfo[] levels;


    /// <summary>
    /// A duplicate created by a later scene destroys itself before Init, so save data is loaded
    /// only once.
    /// </summary>
    private void Awake()
	{
        if(instance != null && instance != this){
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);

		Init();
	}

    /// <summary>
    /// Sorting runs in Start, after Awake has loaded the garage.
    /// </summary>
    private void Start()
    {
        SortTanks();
        RefreshView();
    }

    

    private void Init()
    {
        // The file check must come before the save below, because SaveInventory creates the file
        // and would hide that this is a first run.
        bool isNewInventory = !File.Exists(GetSavedFilenameInventory());
        LoadInventory();

        if (isNewInventory)
        {
            inventory.gems = 999888777; // FOR DEBUG
            inventory.gold = 999888777; // FOR DEBUG
        }

        // Writes the inventory back immediately, so a save file exists from the first launch on.
        SaveInventory();


        LoadBoosters();
        LoadGarage();
        LoadGameProgress();
    }

    /// <summary>
    /// Deletes the four save files and quits. The data already in memory is left as it is, so
    /// defaults only return on the next launch.
    /// </summary>
    public void ClickResetData()
    {
        Debug.Log("ClickResetData");

        if (File.Exists(GetSavedFilenameInventory()))
        {
            File.Delete(GetSavedFilenameInventory());
        }

        if (File.Exists(GetSavedFilenameGarage()))
        {
            File.Delete(GetSavedFilenameGarage());
        }

        if (File.Exists(GetSavedFilenameGameProgress()))
        {
            File.Delete(GetSavedFilenameGameProgress());
        }

        if (File.Exists(Application.persistentDataPath + "/" + "Boosters" + ".gd"))
        {
            File.Delete(Application.persistentDataPath + "/" + "Boosters" + ".gd");
        }

        RefreshView();

        UnityEngine.Application.Quit();
    }


    /// <summary>
    /// With no file present, inventory keeps the value assigned in the inspector.
    /// </summary>
    private void LoadInventory()
	{
		if (File.Exists(GetSavedFilenameInventory()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Open(GetSavedFilenameInventory(), FileMode.Open);
			inventory = (InventoryData)bf.Deserialize(file);
			file.Close();
		}
	}

    /// <summary>
    /// Drops every chest entry, then persists and refreshes like the other inventory mutators.
    /// </summary>
    public void ResetChestData()
    {
        inventory.chests.Clear();
        SaveInventory();
        RefreshView();
    }

	private void SaveInventory()
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(GetSavedFilenameInventory());
		bf.Serialize(file, inventory);
		file.Close();
	}

	string GetSavedFilenameInventory()
	{
		return Application.persistentDataPath + "/" + "Inventory" + ".gd";
	}

    private void LoadBoosters()
    {
        if (File.Exists(Application.persistentDataPath + "/" + "Boosters" + ".gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Open(Application.persistentDataPath + "/" + "Boosters" + ".gd", FileMode.Open);
            boosters = (BoostersData)bf.Deserialize(file);
            file.Close();
        }
    }

    private void SaveBoosters()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + "Boosters" + ".gd");
        bf.Serialize(file, boosters);
        file.Close();
    }
    
    /// <summary>
    /// As with the inventory, a missing file leaves the inspector-assigned garage in place.
    /// </summary>
    private void LoadGarage()
	{
		if (File.Exists(GetSavedFilenameGarage()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Open(GetSavedFilenameGarage(), FileMode.Open);
			garage = (GarageData)bf.Deserialize(file);
			file.Close();
		}

        // Merging new tanks first ensures the fallback below has at least the configured tanks to
        // pick from.
        CheckNewTanks();

        // Only an empty string triggers the fallback to the first tank in the list.
        if(garage.selectedGarageTankId == string.Empty)
        {
            garage.selectedGarageTankId = garage.tanks[0].id;
        }
	}

    /// <summary>
    /// Adds a zero-level entry for each tank defined in HeroTanksManager that the save does not yet
    /// contain. If the static instance is not set yet, it falls back to searching the scene.
    /// </summary>
    private void CheckNewTanks()
    {
        HeroTanksManager heroManager = HeroTanksManager.instance;

        if(!heroManager){
            heroManager = FindObjectOfType<HeroTanksManager>();
        }

        foreach (var tankInfo in heroManager.tanks)
        {
            bool isDetected = false;
            foreach (var data in garage.tanks)
            {
                if(data.id == tankInfo.id) {
                    isDetected = true;
                    break;
                }
            }

            if(!isDetected){
                TankSavedData newData = new TankSavedData();
                newData.id = tankInfo.id;

                Debug.Log("ADD NEW TANK = " + tankInfo.id);

                // This one id starts at level 1, which makes it the one tank sorted by power on a
                // fresh save.
                if(newData.id == "Tank1") newData.level = 1;
                
                garage.tanks.Add(newData);
            }
        }
    }

	private void SaveGarage()
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(GetSavedFilenameGarage());
		bf.Serialize(file, garage);
		file.Close();
	}

	string GetSavedFilenameGarage()
	{
		return Application.persistentDataPath + "/" + "Garage" + ".gd";
	}
	
    
    private void LoadGameProgress()
	{
		if (File.Exists(GetSavedFilenameGameProgress()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Open(GetSavedFilenameGameProgress(), FileMode.Open);
			gameProgress = (GameProgressData)bf.Deserialize(file);
            Debug.Log("LoadGameProgress = " + gameProgress);
			file.Close();
		}
        else {
            gameProgress = new GameProgressData();
        }
	}

	private void SaveGameProgress()
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(GetSavedFilenameGameProgress());
		bf.Serialize(file, gameProgress);
		file.Close();

        Debug.Log("SaveGameProgress");
	}

	string GetSavedFilenameGameProgress()
	{
		return Application.persistentDataPath + "/" + "GameProgress" + ".gd";
	}

    /// <summary>
    /// Adds to every matching entry that has a positive count. Matching entries with a count of 0
    /// or less are removed. If nothing was added to, a fresh entry is appended. For example, an
    /// entry Drop at level 2 with count 0 plus IncDropChest("Drop", 3, 2) leaves one new entry with
    /// count 3.
    /// </summary>
    public void IncDropChest(string name, int value, int chestLevel)
    {
        bool isAdd = false;

        ChestData newChest = new ChestData();
        newChest.name = name;
        newChest.count = value;
        newChest.level = chestLevel;

        // Loops over a copy so the Remove call inside does not change the list being enumerated.
        foreach (var chest in new List<ChestData>(inventory.chests))
        {
            if (chest.level == chestLevel && chest.name == name)
            {
                if (chest.count > 0)
                {
                    chest.count += value;
                    isAdd = true;
                }
                else {
                    inventory.chests.Remove(chest);
                }
            }
        }

        if (!isAdd)
        {
            inventory.chests.Add(newChest);
        }

        SaveInventory();
        RefreshView();
    }

    public void IncGold(int value)
    {
        inventory.gold += value;
        SaveInventory();
        RefreshView();
    }

    public void IncGems(int value)
    {
        inventory.gems += value;
        SaveInventory();
        RefreshView();
    }

    /// <summary>
    /// An unrecognized type changes nothing, but the boosters file is still rewritten.
    /// </summary>
    public void IncBoosters(int value, BoosterType type)
    {
        switch (type)
        {
            case BoosterType.FreeLevel: boosters.freeLevel += value; break;
            case BoosterType.LastChanse: boosters.lastChanse += value; break;
            case BoosterType.ExtraCash: boosters.extraCash += value; break;
            case BoosterType.ExtraDrop: boosters.extraDrop += value; break;
            case BoosterType.ExtraChest: boosters.extraChest += value; break;
            case BoosterType.RandomStartWeapon: boosters.randomStartWeapon += value; break;
            default: break;
        }

        SaveBoosters();
    }

    /// <summary>
    /// Looks up each UI type across the whole scene on every call, then updates the availability
    /// badges, which depend on gold.
    /// </summary>
    public void RefreshView()
    {
        GoldText[] texts = FindObjectsOfType<GoldText>();
        foreach (var t in texts)
        {
            t.Refresh();
        }

        GemsText[] gemsTexts = FindObjectsOfType<GemsText>();
        foreach (var t in gemsTexts)
        {
            t.Refresh();
        }

        ButtonBuyGold[] gold_buttons = FindObjectsOfType<ButtonBuyGold>();
        foreach (var b in gold_buttons)
        {
            b.Refresh();
        }

        ButtonBuyChest[] chest_buttons = FindObjectsOfType<ButtonBuyChest>();
        foreach (var b in chest_buttons)
        {
            b.Refresh();
        }

        TopPanelGoldGems top_panel = FindObjectOfType<TopPanelGoldGems>();
        if(top_panel){
            top_panel.Refresh();
        }

        RefreshAllAvailablesBadges();
    }

    /// <summary>
    /// Linear search by id; returns null for an unknown id.
    /// </summary>
    public TankSavedData GetTankData(string id)
    {
        foreach (var tankData in garage.tanks)
        {
            if(tankData.id == id) return tankData;
        }

        return null;
    }

    /// <summary>
    /// Raises the level by one, capped at the tank's maxLevel. It then re-sorts and saves the
    /// garage and returns the resulting level.
    /// </summary>
    public int IncreaseTankLevel(string id)
    {
        TankSavedData data = GetTankData(id);

        TankInfo info = HeroTanksManager.instance.GetTankInfo(id);

        data.level = Mathf.Min(data.level + 1, info.maxLevel);

        RefreshGarage();
        SortTanks();
        SaveGarage();
        RefreshAllAvailablesBadges();

        return data.level;
    }

    public void RefreshGarage()
    {
        Garage garage = FindObjectOfType<Garage>();
        if(garage){
            garage.RefreshParams();
        }
    }

    /// <summary>
    /// A selection sort that repeatedly moves the best remaining tank into a new list until
    /// GetBestTank returns null. It empties garage.tanks as it goes, so the field must be replaced
    /// with the rebuilt list.
    /// </summary>
    public void SortTanks()
    {
        List<TankSavedData> tanks = new List<TankSavedData>();

        TankSavedData bestTank = GetBestTank(garage.tanks);
        while (bestTank != null)
        {
            tanks.Add(bestTank);
            garage.tanks.Remove(bestTank);
            bestTank = GetBestTank(garage.tanks);
        }

        garage.tanks = tanks;

        GarageTanksScroll tanksScroll = FindObjectOfType<GarageTanksScroll>();
        if(tanksScroll){
            tanksScroll.SortCells();
        }
    }

    /// <summary>
    /// Among tanks with level above 0, picks the one with the highest health times power. A later
    /// tank must be strictly higher to win, so ties keep the earlier one. Returns null only for an
    /// empty list. Together with SortTanks this puts every levelled tank ahead of every level-0
    /// tank.
    /// </summary>
    public TankSavedData GetBestTank(List<TankSavedData> tanks)
    {
        TankSavedData bestTank = null;

        if (tanks.Count > 0)
        {
            foreach (var tank in tanks)
            {
                if (tank.level > 0)
                {
                    if (bestTank == null)
                    {
                        bestTank = tank;
                    }
                    else
                    {
                        if (CalculateTankPowerForGarageSort(tank) > CalculateTankPowerForGarageSort(bestTank))
                        {
                            bestTank = tank;
                        }
                    }
                }
            }

            //If no level up => sort rarity
            if (bestTank == null)
            {
                // Reached only when every remaining tank is at level 0; they are then ordered by
                // rarity alone.
                foreach (var tank in tanks)
                {
                    if (bestTank == null)
                    {
                        bestTank = tank;
                    }
                    else
                    {
                        TankInfo tankInfo1 = HeroTanksManager.instance.GetTankInfo(bestTank.id);
                        TankInfo tankInfo2 = HeroTanksManager.instance.GetTankInfo(tank.id);

                        // The challenger replaces the current pick only when CompareRarity returns
                        // a negative value; equal rarities keep list order.
                        if (TankInfo.CompareRarity(tankInfo2.rarity, tankInfo1.rarity) < 0)
                        {
                            bestTank = tank;
                        }
                    }
                }
            }
        }

        return bestTank;
    }

    /// <summary>
    /// Ranks a tank by its health multiplied by its power at its saved level.
    /// </summary>
    private float CalculateTankPowerForGarageSort(TankSavedData data)
    {
        TankInfo info = HeroTanksManager.instance.GetTankInfo(data.id);
        return HeroTanksManager.instance.GetTankHealth(info, data.level) * HeroTanksManager.instance.GetTankPower(info, data.level);
    }

    /// <summary>
    /// Every level number gets the same count of 5 waves.
    /// </summary>
    public int GetCountWavesInLevel(int levelNumber)
    {
        return 5;
    }

    public void SetCurrentLevel(int level)
    {
        gameProgress.currentLevel = level;
        SaveGameProgress();
    }

    public int GetCurrentLevel()
    {
        return gameProgress.currentLevel;
    }

    public LevelInfo GetCurrentLevelInfo()
    {
        return GetLevelInfo(gameProgress.currentLevel);
    }

    public LevelInfo GetNextLevelInfo()
    {
        // GetLevelInfo overwrites CurrentLevelIndex as a side effect, so it is saved and restored
        // to keep this look-ahead from moving it.
        int currentLevelIndex = CurrentLevelIndex;
        LevelInfo info = GetLevelInfo(gameProgress.currentLevel + 1);
        CurrentLevelIndex = currentLevelIndex;
        if(info != null) return info;

        // Past the last level, the current level's info is returned instead of null.
        return GetLevelInfo(gameProgress.currentLevel);
    }

    public int GetCountCardsForTank(string tankId)
    {
        if(inventory.cards.ContainsKey(tankId))
        {
            return inventory.cards[tankId];
        }

        return 0;
    }

    public void AddChestToInventory(TypeChest typeChest, int count, int level)
    {
		if (typeChest == TypeChest.Drop)
		{
			IncDropChest("Drop", count, level);
        }
    }

    /// <summary>
    /// The keys "gold" and "gems" go through IncGold and IncGems, which each save and refresh on
    /// their own. Every other key is treated as a card id and added to, or created in, the card
    /// counts. The final save covers the card changes.
    /// </summary>
    public void AddLootToInventory(Dictionary<string, int> loot)
    {
        foreach (var item in loot)
        {
            if(item.Key == "gold"){
                IncGold(item.Value);
            }
            else if(item.Key == "gems"){
                IncGems(item.Value);
            }
            else {
                if(inventory.cards.ContainsKey(item.Key)){
                    inventory.cards[item.Key] += item.Value;
                }
                else {
                    inventory.cards[item.Key] = item.Value;
                }
            }
        }

        SaveInventory();

        RefreshView();
    }

    /// <summary>
    /// Only adds to ids already present in cards; an id with no entry yet stays absent, though the
    /// inventory is still saved.
    /// </summary>
    public void IncCountCards(string tankId, int count)
    {
        if(inventory.cards.ContainsKey(tankId))
        {
            inventory.cards[tankId] += count;
        }

        SaveInventory();

        RefreshView();
    }

    /// <summary>
    /// Returns false without checking anything when HeroTanksManager has no instance.
    /// </summary>
    public bool IsAvailableUpgradeAnyTank()
    {
        if(HeroTanksManager.instance)
        {
            foreach (var tankInfo in HeroTanksManager.instance.tanks)
            {
                if(IsAvailableUpgradeTank(tankInfo.id)) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A tank qualifies when it is at level 1 or higher and the player holds at least the gold and
    /// cards priced for the next level. Unknown ids are logged and return false.
    /// </summary>
    public bool IsAvailableUpgradeTank(string tankId)
    {
        TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(tankId);
        TankSavedData tankData = GetTankData(tankId);

		if (tankInfo != null && tankData != null)
		{
			if (tankData.level > 0)
			{
				int countGold = HeroTanksManager.instance.GetCountGoldForUpgrade(tankInfo.rarity, tankData.level + 1);
				int cards = HeroTanksManager.instance.GetCountCardsForUpgrade(tankData.level + 1);

				int hasGold = PlayerManager.instance.inventory.gold;
				int hasCards = PlayerManager.instance.GetCountCardsForTank(tankId);

				return hasGold >= countGold && hasCards >= cards;
			}
		}
		else {
			Debug.Log("ERROR tankId = " + tankId + "   tankInfo = " + tankInfo + "   tankData = " + tankData);
		}

		return false;
    }

    public void RefreshAllAvailablesBadges()
    {
        AvailableSomething[] availables = FindObjectsOfType<AvailableSomething>();
        foreach (var available in availables)
        {
            available.Refresh();
        }
    }

    /// <summary>
    /// Counts card entries with a positive count; zero entries left in the dictionary do not take a
    /// slot.
    /// </summary>
    public int GetCountInventorySlots()
    {
        int count = 0;

        foreach (var card in inventory.cards)
        {
            if(card.Value > 0) count++;
        }

        return count;
    }

    // By number, starting from 1
    public LevelInfo GetLevelInfo(int number){
        // For example, number 1 maps to index 0. Numbers below 1 or above levels.Length return
        // null.
        int index = number - 1;
        CurrentLevelIndex = index;

        if (index >= 0 && index < levels.Length)
        {
            return levels[index];
        }
        return null;
    }

    public int GetCountLevels(){
        return levels.Length;
    }

    public int GetCountCompleteLevels(){
        return gameProgress.countCompleteLevels;
    }

    // By number, starting from 1
    public void CompleteLevel(int levelNumber){
        // The completed count never goes down and never exceeds the number of levels. For example,
        // with 10 levels and 3 completed, CompleteLevel(5) sets 5, and replaying level 2 later
        // keeps 5.
        gameProgress.countCompleteLevels = Mathf.Min(Mathf.Max(levelNumber, gameProgress.countCompleteLevels), levels.Length);
        
        // The current level then moves to the one after the completed count, capped at the last
        // level; finishing level 10 of 10 leaves it at 10.
        gameProgress.currentLevel = Mathf.Min(gameProgress.countCompleteLevels + 1, levels.Length);

        SaveGameProgress();
    }

    public void TestCompleteCurrentLevel(){
        // Marks the next uncompleted level as done, as if it had just been won.
        CompleteLevel(gameProgress.countCompleteLevels + 1);
    }

}
