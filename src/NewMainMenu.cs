/*
 * Drives the main menu: the main panel is shown at start, and the pre-game, boosters, debug waves
 * and chest loot panels are hidden. Button handlers then switch between these panels. Garage, shop
 * and inventory go through the BaseMainMenu singleton, which also hides or shows its own panels
 * when the pre-game or debug waves panel opens or closes. ClickBattle loads the current level with
 * the in-game menu scene, resets the wave spawner's static values and logs an analytics event.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewMainMenu : MonoBehaviour
{
    public GameObject mainPanel;
    public PreGameMenu preGamePanel;
    public GameObject preGameBustersPanel;
    public GameObject debugWavesPanel;

    public PregameLevelsScroll pregameLevelsScroll;

    public ChestLoot chestLoot;

    /// <summary>
    /// The optional panels are null-checked, while preGamePanel is used directly.
    /// </summary>
    void Start()
    {
        if (mainPanel)
        {
            mainPanel.SetActive(true);
        }

        preGamePanel.Hide();

        if (preGameBustersPanel)
        {
            preGameBustersPanel.SetActive(false);
        }

        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(false);
        }

        if (chestLoot)
        {
            chestLoot.gameObject.SetActive(false);
        }
    }

    public void OpenGarage()
    {
        BaseMainMenu.instance.OpenGarage();
    }

    public void OpenShop()
    {
        BaseMainMenu.instance.OpenShop();
    }

    public void OpenInventory()
    {
        BaseMainMenu.instance.OpenInventory();
    }

    /// <summary>
    /// Opening pre-game also closes the debug waves panel, so only one overlay sits over the hidden
    /// base panels.
    /// </summary>
    public void OpenPreGame()
    {
        preGamePanel.Show();
        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(false);
        }

        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.HidePanels();
        }
    }

    /// <summary>
    /// Has the same effect as ClickShowBusters.
    /// </summary>
    public void OpenPreGameBusters()
    {
        preGamePanel.Hide();
        preGameBustersPanel.SetActive(true);
    }

    public void ClosePreGame()
    {
        preGamePanel.Hide();

        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(false);
        }

        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.ShowPanels();
        }
    }

    /// <summary>
    /// Returns from the boosters panel to level and tank selection.
    /// </summary>
    public void BackToSelectLevelAndTank()
    {
        preGamePanel.Show();
        preGameBustersPanel.SetActive(false);
    }

    public void ClickShowBusters()
    {
        preGamePanel.Hide();
        preGameBustersPanel.SetActive(true);
    }

    /// <summary>
    /// A battle starts only when a level scroll is assigned. The level itself comes from the
    /// player's current level info.
    /// </summary>
    public void ClickBattle()
    {
        if (pregameLevelsScroll)
        {
            string levelSceneName = PlayerManager.instance.GetCurrentLevelInfo().nameScene;
            // Loads the level scene together with the in-game menu scene and passes black as the
            // colour.
            LoadingScreenManager.LoadScenes(levelSceneName, GetNameMenuInGameScene(levelSceneName), Color.black);
            // Resets the wave spawner's static values for the new battle.
            SuperWaveSpawner.ResetValues();

            //send log for analytics
            string eventName = "GameStarted";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("Level", PlayerManager.instance.GetCurrentLevelInfo().nameScene);
            // The event records the level scene name and the selected tank id.
            parameters.Add("Tank", PlayerManager.instance.garage.selectedPlayTankId );
            AnalyticsManager.LogEvent(eventName, parameters);
        }
    }

    public void OpenDebugWaves()
    {
        if (preGamePanel)
        {
            preGamePanel.Hide();
        }

        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(true);
        }

        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.HidePanels();
        }
    }

    /// <summary>
    /// Unlike OpenDebugWaves, this calls preGamePanel without a null check.
    /// </summary>
    public void CloseDebugWaves()
    {
        preGamePanel.Hide();

        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(false);
        }

        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.ShowPanels();
        }
    }

    /// <summary>
    /// The chest type is set before the loot is regenerated so the contents follow it. The
    /// SetActive call is guarded, but chestLoot is used afterwards without a check.
    /// </summary>
    public void ShowChestLoot(TypeChest typeChest)
    {
        if (chestLoot)
        {
            chestLoot.gameObject.SetActive(true);
        }

        chestLoot.typeChest = typeChest;
        chestLoot.RefreshGenerateLoot(-1);
    }

    public void HideChestLoot()
    {
        if (chestLoot)
        {
            chestLoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the same in-game menu scene for every level; the parameter does not change the
    /// result.
    /// </summary>
    public static string GetNameMenuInGameScene(string levelSceneName)
    {
        return "InGameMenu";
    }
}
