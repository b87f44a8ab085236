/*
 * Runs the in-game HUD and its panels. Start sets up the skill buttons from the current level's
 * info and resets which panels are visible. The click handlers pause, resume, restart or leave the
 * level, and ShowGameOver and ShowWin log an analytics event and switch to the end panel. Game
 * over waits two seconds and is dropped if the win panel has appeared by then, so a win during
 * that delay takes precedence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuInGame : MonoBehaviour {

    public GameObject buttonSkill1;
    public GameObject buttonSkill2;
    public GameObject buttonPerkUpgrade;

    [Space]
	public Animator waveProgressBarAnimator;
	public Text waveProgressBarText;
    public Image waveProgressBarImage;
    public Image waveProgressBarPoint;

    [Space]
    public GameObject mainPanel;
	public GameObject upgradePanel;
    public GameObject pausePanel;
    public GameOverUI gameOverPanel;
    public WinUI winPanel1;
    public GameObject debugParamsPanel;
    public Text textCountEnemies;

    // Use this for initialization
    void Start () {

        // Without a PlayerManager, the skill buttons keep their scene state and no combat music
        // starts; the panel setup below still runs.
        if (PlayerManager.instance != null) {
            LevelInfo levelInfo = PlayerManager.instance.GetCurrentLevelInfo();
            buttonSkill1.SetActive(levelInfo.isShowButtonSkill1);
            buttonSkill2.SetActive(levelInfo.isShowButtonSkill2);
            buttonPerkUpgrade.SetActive(levelInfo.isShowButtonPerk);
            SettingsManager.Sound.PlayCombatMusic();
        } else {
            Debug.LogError("PlayerManager instance has no attribute, MenuInGame", this);
        }
        
        mainPanel.SetActive(true);
        upgradePanel.SetActive(false);
        gameOverPanel.gameObject.SetActive(false);
        winPanel1.gameObject.SetActive(false);
        pausePanel.SetActive(false);
        debugParamsPanel.SetActive(false);
	}

	public void ClickPause() {
		pausePanel.SetActive (true);
		if (GameManager.instance) {
			GameManager.instance.PauseGame ();
		}
	}

    public void ClickMenu() {
        Debug.Log("MenuInGame ClickMenu");
        LoadingScreenManager.LoadScene("MainScene", Color.black);
        GameManager.instance.ResumeGame();
    }

	public void ClickRestart() {
        Debug.Log("MenuInGame ClickRestart");

		string screenName = "Restart";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(AnalyticsParams.LEVEL_NAME, PlayerManager.instance.GetCurrentLevelInfo().nameScene);
		AnalyticsManager.LogEvent(screenName, parameters);
        string nameScene = PlayerManager.instance.GetCurrentLevelInfo().nameScene;
		// Loads the level scene together with the in-game menu scene named for it.
		LoadingScreenManager.LoadScenes(nameScene, NewMainMenu.GetNameMenuInGameScene(nameScene), Color.black);
        // The spawner's counters are reset so the reloaded level starts with no time spent.
        SuperWaveSpawner.ResetValues();
        SuperWaveSpawner.instance.timeSpent = 0;
        GameManager.instance.ResumeGame();
	}

	public void ClickPlay() {
		pausePanel.SetActive (false);
        debugParamsPanel.SetActive(false);
        GameManager.instance.ResumeGame ();
	}

    public void ClickDebugParams() {
        debugParamsPanel.SetActive(true);
        if (GameManager.instance) {
            GameManager.instance.PauseGame();
        }
    }

    public void SetTextCountEnemies(int value) {
        if (textCountEnemies) {
            textCountEnemies.text = string.Empty + value;
        }
    }

    public void ShowGameOver() {
        string screenName = "Failed";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(AnalyticsParams.LEVEL_NAME, PlayerManager.instance.GetCurrentLevelInfo().nameScene);
        // The number of chests dropped so far is sent as a string, along with the level name.
        parameters.Add("CountChestDroped", string.Empty + SuperWaveSpawner.GetCountChestDroped());
        AnalyticsManager.LogEvent(screenName, parameters);

        mainPanel.SetActive(false);
        // Invoke counts scaled time, so this delay stretches or stops with Time.timeScale.
        Invoke("WaitBeforeGameOver", 2);
    }

    void WaitBeforeGameOver() {
        // Skipped when ShowWin ran during the delay, so the win panel is never covered by the
        // game-over panel.
        if (!winPanel1.gameObject.activeSelf) {
            gameOverPanel.gameObject.SetActive(true);
            GameManager.instance.PauseGame();
        }
    }

    public void ShowWin() {
        string screenName = "Win";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(AnalyticsParams.LEVEL_NAME, PlayerManager.instance.GetCurrentLevelInfo().nameScene);
        parameters.Add("CountChestDroped", string.Empty + SuperWaveSpawner.GetCountChestDroped());
        AnalyticsManager.LogEvent(screenName, parameters);

        mainPanel.SetActive(false);
        winPanel1.gameObject.SetActive(true);
        winPanel1.RefreshChestsButtons();

        // The level is marked complete and play is resumed behind the win panel. The hero's
        // joystick input is cleared and the hero is made immortal.
        PlayerManager.instance.CompleteLevel(PlayerManager.instance.GetCurrentLevel());
        GameManager.instance.ResumeGame();
        GameManager.instance.hero.joystickDir = Vector3.zero;
        GameManager.instance.hero.heroParams.isImmortal = true;
    }
}
