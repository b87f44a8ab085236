/*
 * One perk choice in the upgrade window. Refresh records its slot index and shows that perk's
 * title, description and icon, and Click passes the recorded index to the scene's LevelUpButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerkUpgradeButton : MonoBehaviour {

    public Image iconImage;
    public Text titleText;
    public Text descriptionText;

    /// <summary>
    /// Stays -1 until Refresh is called.
    /// </summary>
    private int currentIndex = -1;

    // Use this for initialization
    void Start () {
	}
	
	public void Click() {
        LevelUpButton levelUpButton = FindObjectOfType<LevelUpButton>();
        if (levelUpButton) {
            levelUpButton.ClickUpgradeSpell(currentIndex);
        }
    }

    public void Refresh(int index) {
        currentIndex = index;
        titleText.text = PerksManager.instance.GetTitlePerk(index);
        descriptionText.text = PerksManager.instance.GetDescriptionPerk(index);
        iconImage.sprite = PerksManager.instance.GetIconPerk(index);
    }
}
