/*
 * Fills in the garage screen for the tank selected in PlayerManager's garage. RefreshParams reads
 * the tank's stats, scales its health and power bars against the highest values among all tanks,
 * and shows the gain at the next level. It shows either the upgrade or the buy button and fills in
 * the skill buttons. Skill clicks toggle a shared popup, and at most one active or passive skill
 * is selected at a time. Upgrade and buy clicks are passed on to the button components.
 */
using UnityEngine;
using UnityEngine.UI;

public class Garage : MonoBehaviour 
{
    /// <summary>
    /// Cached in Start and used as the denominators for the bar fill amounts. RefreshParams assumes
    /// Start has already run.
    /// </summary>
    private float maxHealthAllTanks;
    private float maxPowerAllTanks;

	[Header("Rarity")]
    public Text textTitleRarity;

    [Header("Params")]
    public Image imageUpHealth;
    public Image imageUpPower;
    public Text textHealthIncrease;
    public Text textPowerIncrease;
    public Text textHealth;
    public Text textPower;
    public Image imageBarHealth;
    public Image imageBarPower;
    public Text textLevel;
    [SerializeField]
    private ParticleSystem levelUpPS;
    public ButtonWithSkill buttonActiveSkill1;
    public ButtonWithSkill buttonActiveSkill2;
    public PassiveSkillsPanel passiveSkillsPanel;
    public ButtonUpgradeTank buttonUpgrade;
    public ButtonBuyTank buttonBuyTank;

    [Header("Pop up")]
    public GameObject popUpGameObject;
    public Image imageIcon;
    public Text textTitle;
    public Text textType;
    public Text textDescription;
    public Text textLevelOpened;

    BaseSkill selectedActiveSkill;
    PassiveSkill selectedPassiveSkill;

	// Use this for initialization
	void Start ()
	{
        maxHealthAllTanks = HeroTanksManager.instance.GetMaxHealthAllTanks();
        maxPowerAllTanks = HeroTanksManager.instance.GetMaxPowerAllTanks();

        Debug.Log("maxHealthAllTanks = " + maxHealthAllTanks);
        Debug.Log("maxPowerAllTanks = " + maxPowerAllTanks);

		HidePopup();
	}

	public void ClickBack()
	{
        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.OpenMainMenu();
        }
	}
	
	public void RefreshParams()
	{
		string tankId = PlayerManager.instance.garage.selectedGarageTankId;
		TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(tankId);
		TankSavedData savedData = PlayerManager.instance.GetTankData(tankId);
        
        // Stats at the current level and the next one. Their difference is the increase shown next
        // to the up arrows.
        int health = (int)HeroTanksManager.instance.GetTankHealth(tankInfo, savedData.level);
        int power = (int)HeroTanksManager.instance.GetTankPower(tankInfo, savedData.level);

        int healthOnAnotherLevels = (int)HeroTanksManager.instance.GetTankHealth(tankInfo, savedData.level + 1);
        int powerOnAnotherLevels = (int)HeroTanksManager.instance.GetTankPower(tankInfo, savedData.level + 1);

        // A fill of 1 means this tank matches the highest value among all tanks.
        imageBarHealth.fillAmount = health / maxHealthAllTanks;
        imageBarPower.fillAmount = power / maxPowerAllTanks;
        
        textHealth.text = "" + health;
        textPower.text = "" + power;

        textHealthIncrease.text = "" + (healthOnAnotherLevels - health);
        textPowerIncrease.text = "" + (powerOnAnotherLevels - power);

        // At max level the arrows and the upgrade button are hidden. The branch below shows the
        // upgrade button again only while the level is below max.
        if(savedData.level == tankInfo.maxLevel)
        {
		    textLevel.text = "MAX";
            imageUpPower.gameObject.SetActive(false);
            imageUpHealth.gameObject.SetActive(false);
            buttonUpgrade.gameObject.SetActive(false);
        }
        else
        {
		    textLevel.text = "" + savedData.level;
            imageUpPower.gameObject.SetActive(true);
            imageUpHealth.gameObject.SetActive(true);
        }
		
		// Level 0 means the tank is not owned yet, so the buy button shows in place of the upgrade
		// button.
		if(savedData.level > 0)
		{
            if(savedData.level < tankInfo.maxLevel)
            {
                buttonUpgrade.gameObject.SetActive(true);
                buttonUpgrade.RefreshUpgradePrice(savedData, tankInfo);
            }
            buttonBuyTank.gameObject.SetActive(false);
		}
		else
		{
            buttonUpgrade.gameObject.SetActive(false);
            buttonBuyTank.gameObject.SetActive(true);
            buttonBuyTank.RefreshBuyPrice(savedData, tankInfo);
		}

        switch(tankInfo.rarity)
        {
            case Rarity.Common:
                textTitleRarity.text = "common";
                break;

            case Rarity.Rare:
                textTitleRarity.text = "rare";
                break;

            case Rarity.Epic:
                textTitleRarity.text = "epic";
                break;

            case Rarity.Legendary:
                textTitleRarity.text = "legendary";
                break;
        }

        buttonActiveSkill1.SetSkill(tankInfo.skill1);
        buttonActiveSkill2.SetSkill(tankInfo.skill2);
        passiveSkillsPanel.SetPassiveSkills(tankInfo.passiveSkills);
	}

    /// <summary>
    /// Restarting the effect cancels any pending hide, so repeated upgrades keep it visible for a
    /// full 11 seconds after the last click.
    /// </summary>
    public void ClickUpgrade()
    {
        levelUpPS.gameObject.SetActive(true);
        levelUpPS.Play();
        if (IsInvoking("DisablePS")) CancelInvoke("DisablePS");
        Invoke("DisablePS", 11f);

        buttonUpgrade.Click();
    }

    public void ClickBuy()
    {
        buttonBuyTank.Click();
    }

    void DisablePS()
    {
        levelUpPS.gameObject.SetActive(false);
    }

    public void ClickNecessary()
    {
    }

    /// <summary>
    /// Clicking the same active skill twice closes the popup. The passive selection is cleared
    /// first so ShowPopup reads the active skill.
    /// </summary>
    public void ClickSkill(ButtonWithSkill btn)
    {
        selectedPassiveSkill = null;

        if(selectedActiveSkill == btn.GetSkill())
        {
            selectedActiveSkill = null;

            HidePopup();
        }
        else
        {
            selectedActiveSkill = btn.GetSkill();

            ShowPopup();
        }
    }

    /// <summary>
    /// The passive version of the same toggle. It clears the active selection so the passive branch
    /// in ShowPopup is used.
    /// </summary>
    public void ClickSkill(PassiveSkill skill)
    {
        selectedActiveSkill = null;

        if(selectedPassiveSkill == skill)
        {
            selectedPassiveSkill = null;

            HidePopup();
        }
        else
        {
            selectedPassiveSkill = skill;

            ShowPopup();
        }
    }

    /// <summary>
    /// An active skill wins if both are set. For a passive skill, a positive next-open level is
    /// shown, and anything else reads as max level.
    /// </summary>
    private void ShowPopup()
    {
        popUpGameObject.SetActive(true);

        if(selectedActiveSkill)
        {
            imageIcon.sprite = selectedActiveSkill.iconLarge;
            textTitle.text = selectedActiveSkill.title;
            textType.text = "ACTIVE SKILL";
            textDescription.text = selectedActiveSkill.description;

            textLevelOpened.text = "";
        }
        else if(selectedPassiveSkill != null)
        {
            imageIcon.sprite = selectedPassiveSkill.icon;
    		textTitle.text = selectedPassiveSkill.title;
            textType.text = "PASSIVE SKILL";
            textDescription.text = selectedPassiveSkill.description;

            int levelOpened = PassiveSkillsManager.instance.GetNextLevelOpened(selectedPassiveSkill);
            if(levelOpened > 0)
            {
                textLevelOpened.text = "OPENED IN " + levelOpened + " LEVEL";
            }
            else
            {
                textLevelOpened.text = "MAX LEVEL";
            }
        }
    }

    private void HidePopup()
    {
        popUpGameObject.SetActive(false);
    }
}
