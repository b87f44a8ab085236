/*
 * Counts pending perk upgrades and runs the upgrade window. The button shows img2 and the count
 * while upgrades are waiting, and img1 otherwise. Opening the window pauses the game, and each
 * pick activates a perk and lowers the count. The window closes and resumes the game when none
 * remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpButton : MonoBehaviour {

	public Image img1;
	public Image img2;
	public Text countUpgradesText;
	public Text countUpgradesText2;
	public GameObject upgradePanel;
    public PerkUpgradeButton perkUpgradeButton1;
    public PerkUpgradeButton perkUpgradeButton2;
    public PerkUpgradeButton perkUpgradeButton3;

	/// <summary>
	/// Grows through AddNewUpgrades and drops by one for each chosen perk.
	/// </summary>
	private int countAvailableUpgrades = 0;

	// Use this for initialization
	void Start () {
		upgradePanel.SetActive (false);
		RefreshButton (); 
	}

	private void RefreshButton() {
		bool isUpgrade = false;
		if (countAvailableUpgrades > 0) {
			isUpgrade = true;
		}
		SetActive (img1.gameObject, !isUpgrade);
		SetActive (img2.gameObject, isUpgrade);
		SetActive (countUpgradesText.gameObject, isUpgrade);
		countUpgradesText.text = countAvailableUpgrades.ToString();
		countUpgradesText2.text = countUpgradesText.text;
	}

	private void SetActive(GameObject go, bool value) {
		if (go) {
			go.SetActive(value);
		}
	}

	public void AddNewUpgrades(int count) {
		countAvailableUpgrades += count;
		RefreshButton ();
	}

	public void ClickOpenUpgradeWindow() {
		if (countAvailableUpgrades > 0) {
			upgradePanel.SetActive (true);
			upgradePanel.GetComponent<Animator> ().SetTrigger ("Show");
			GameManager.instance.PauseGame();
			RefreshLabels ();
		}
	}

	/// <summary>
	/// index is the slot 0 to 2 sent by a PerkUpgradeButton. New perks are generated and the labels
	/// redrawn before the count drops.
	/// </summary>
	public void ClickUpgradeSpell(int index) {
        PerksManager.instance.ActivePerk (index);
        PerksManager.instance.GeneratePerksForNextLevel();
        RefreshLabels ();

        countAvailableUpgrades--;
		if (countAvailableUpgrades <= 0) {
			ClickCloseUpgradeWindow ();
		} else {
			RefreshButton ();
		}
	}

	public void ClickCloseUpgradeWindow() {
		RefreshButton ();
		upgradePanel.SetActive (false);
		upgradePanel.GetComponent<Animator> ().SetTrigger ("Hide");
		GameManager.instance.ResumeGame();
	}

	/// <summary>
	/// GetPerksForLevel runs first so the three buttons read the current perk set.
	/// </summary>
	private void RefreshLabels() {
        if(PerksManager.instance) {
            PerksManager.instance.GetPerksForLevel();
            perkUpgradeButton1.Refresh(0);
            perkUpgradeButton2.Refresh(1);
            perkUpgradeButton3.Refresh(2);
        }
	}

	// Update is called once per frame
	void Update () {
		// Pressing L grants one upgrade.
		if(Input.GetKeyDown(KeyCode.L)) {
			AddNewUpgrades (1);
		}
	}
}
