/*
 * Drives the upgrade button on the garage screen. RefreshUpgradePrice works out the gold and card
 * cost of the next level of the shown tank, writes the price and sets the button's look and
 * interactability from PlayerManager's availability check. Click then spends that cached cost,
 * raises the level, refreshes the selected garage cell and logs an analytics event. Click depends
 * on RefreshUpgradePrice having run first, because that call fills price, countCardsForUpgrade and
 * selectedTankId.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ButtonUpgradeTank : MonoBehaviour
{
    public Sprite activeSprite;
    public Sprite passiveSprite;

    public Image imageArrowUp;
    public Text textUpgrade;
    public Text textUpgradePrice;
    public GameObject shineGO;

    private Button btn;

    private int price;
    private int countCardsForUpgrade;
    private string selectedTankId;

	void Start ()
	{
		
	}

	/// <summary>
	/// Switches between the active and passive sprites and colours, and sets whether the button can
	/// be pressed. The Button is fetched on first use because Start is empty, so this can run
	/// before anything else has cached it.
	/// </summary>
	private void SetIsActive(bool value)
    {
        if(!btn)
        {
            btn = GetComponent<Button>();
        }

        if(value)
        {
            btn.image.sprite = activeSprite;

            imageArrowUp.color = Color.white;
            // Active label tint, a warm yellow given as 0–255 channel values divided by 255.
            textUpgrade.color = new Color(246f/ 255f, 238f/255f, 111f/255f);
            textUpgradePrice.color = Color.white;
            shineGO.SetActive(true);
        }
        else
        {
            btn.image.sprite = passiveSprite;

            // A single muted grey is shared by the arrow and the label. The price turns red to
            // show it cannot be paid.
            Color tmpColor = new Color(97f / 255f, 115f / 255f, 129f / 255f);
            imageArrowUp.color = tmpColor;
            textUpgrade.color = tmpColor;
            textUpgradePrice.color = Color.red;
            shineGO.SetActive(false);
        }

        // Only an active button is interactable, so Click is reached only when PlayerManager
        // reported the upgrade as available.
        btn.interactable = value;
    }

    public void RefreshUpgradePrice(TankSavedData tankData, TankInfo tankInfo)
    {
        selectedTankId = tankData.id;

        // Both costs are looked up for the next level (level + 1), not the current one, and are
        // cached here for Click.
        price = HeroTanksManager.instance.GetCountGoldForUpgrade(tankInfo.rarity, tankData.level + 1);
        countCardsForUpgrade = HeroTanksManager.instance.GetCountCardsForUpgrade(tankData.level + 1);

        textUpgradePrice.text = "" + price;

        int gold = PlayerManager.instance.inventory.gold;
        int cards = PlayerManager.instance.GetCountCardsForTank(selectedTankId);
        
        RectTransform rctText = textUpgradePrice.GetComponent<RectTransform>();
        if(rctText)
        {
            // Keeps the price text right-aligned against a fixed offset: the wider the text, the
            // further left it starts. For example, a preferredWidth of 40 gives x = -90.
            rctText.anchoredPosition = new Vector2(-50f - textUpgradePrice.preferredWidth, rctText.anchoredPosition.y);
        }

        SetIsActive(PlayerManager.instance.IsAvailableUpgradeTank(tankData.id));
    }

    public void Click()
    {
        // The cost is copied before spending so the analytics event records what was actually
        // charged.
        int paidPrice = price, paidCards = countCardsForUpgrade;
        PlayerManager.instance.IncGold(-price);
        PlayerManager.instance.IncCountCards(selectedTankId, -countCardsForUpgrade);
        // The new level returned here is used only in the analytics event.
        int newTankLevel = PlayerManager.instance.IncreaseTankLevel(PlayerManager.instance.garage.selectedGarageTankId);

        GarageTanksScroll tanksScroll = FindObjectOfType<GarageTanksScroll>();
        if(tanksScroll)
        {
            // Only the selected cell is redrawn, so it shows the new level without rebuilding the
            // scroll.
            tanksScroll.RefreshSelectedCell();
        }

        #region Analytics
        string eventName = "UpgradeTank";
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("TankID", PlayerManager.instance.garage.selectedGarageTankId);
        eventValues.Add("Level", "" + newTankLevel);
        eventValues.Add("PriceCards", "" + paidCards);
        eventValues.Add("PriceGold", "" + paidPrice);

        AnalyticsManager.LogEvent(eventName, eventValues);
        #endregion
    }
}
