/*
 * Controls the victory screen: it shows run statistics, switches between the stats panel and the
 * chest contents, and starts the next level. ShowStats fills damage, time and kill counts from
 * GameManager and SuperWaveSpawner; RefreshChestsButtons shows the chest buttons the spawner
 * generated and adds the dropped chests to the inventory.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WinUI : MonoBehaviour
{
    [SerializeField]
    private GameObject stats;

    [SerializeField]
    private GameObject statsButton;

    [SerializeField]
    private GameObject chestsContentObject;

    [SerializeField]
    private GameObject buttonChest1;

    [SerializeField]
    private GameObject buttonChest2;

    public ChestLoot chestLoot;

    public Text damageText;

    public Text timeText;

    public Text killedEnemiesText;

    private void Start()
    {
        ShowStats();
    }

    public void RefreshChestsButtons()
    {
        buttonChest1.SetActive(SuperWaveSpawner.isGenerateFirstChest);
        buttonChest2.SetActive(SuperWaveSpawner.isGenerateSecondChest);
        // Dropped chests go into the inventory as Drop chests under the current level index.
        PlayerManager.instance.AddChestToInventory(TypeChest.Drop, SuperWaveSpawner.GetCountChestDroped(), PlayerManager.instance.CurrentLevelIndex);
    }

    public void ShowChestsContent()
    {
        stats.SetActive(value: false);
        statsButton.SetActive(value: false);
        chestsContentObject.SetActive(value: true);
        chestLoot.RefreshGenerateLoot(-1);
    }

    public void ShowStats()
    {
        statsButton.SetActive(value: false);
        stats.SetActive(value: true);
        if (chestsContentObject)
        {
            chestsContentObject.SetActive(value: false);
        }
        if (damageText)
        {
            damageText.text = GameManager.instance.damageGiven.ToString();
        }
        if (timeText)
        {
            // Seconds are rounded up before formatting, so 125.2 seconds shows as 00:02:06.
            timeText.text = TimeSpan.FromSeconds(Mathf.Ceil(SuperWaveSpawner.instance.timeSpent)).ToString();
        }
        if (killedEnemiesText)
        {
            killedEnemiesText.text = SuperWaveSpawner.killedEnemies.ToString();
        }
    }

    public void CloseStats()
    {
        stats.SetActive(value: false);
        statsButton.SetActive(value: true);
        // The chest panel reappears only if it is hidden and chestLoot already holds saved loot.
        if (chestsContentObject && stats && !chestsContentObject.activeInHierarchy && chestLoot.saveLoot.Count > 0)
        {
            stats.SetActive(value: false);
            chestsContentObject.SetActive(value: true);
        }
    }

    public void ClickNextLevel()
    {
        string nameScene = PlayerManager.instance.GetCurrentLevelInfo().nameScene;
        LoadingScreenManager.LoadScenes(nameScene, NewMainMenu.GetNameMenuInGameScene(nameScene), Color.black);
        // Spawner values are reset only after the load request is made.
        SuperWaveSpawner.ResetValues();
    }
}
