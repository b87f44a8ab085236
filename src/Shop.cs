/*
 * Runs the shop screen: two tab pages, a highlight rectangle for the chosen ButtonBuy, gem pack
 * purchases and the chest loot panel. Each tab has a pair of button objects, one shown while the
 * tab is inactive and one while it is active, and ResetButtons restores the inactive look before a
 * page turns on its active one. Gem pack methods add a fixed amount through PlayerManager and log
 * it to analytics.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shop : MonoBehaviour
{
	public GameObject panelPageMoney;

	public GameObject panelPageDiamonds;

	public GameObject buttonMoney1;

	public GameObject buttonMoney2;

	public GameObject buttonDiamonds1;

	public GameObject buttonDiamonds2;

	public RectTransform selectedRect;

	/// <summary>
	/// The last ButtonBuy clicked; clicking it again leaves the highlight as it is.
	/// </summary>
	private ButtonBuy selectedBtnBuy;

	public ChestLoot chestLoot;

	private void Start()
	{
		selectedRect.gameObject.SetActive(value: false);
		selectedBtnBuy = null;
		// Opening the money page also hides the highlight through ResetButtons.
		ClickPageMoney();
		chestLoot.gameObject.SetActive(value: false);
	}

	public void ClickButtonBuy(ButtonBuy btn)
	{
		// The highlight copies only the button's anchored x and keeps its own y.
		if (!(selectedBtnBuy == btn))
		{
			selectedBtnBuy = btn;
			float x = btn.GetComponent<RectTransform>().anchoredPosition.x;
			selectedRect.anchoredPosition = new Vector2(x, selectedRect.anchoredPosition.y);
			selectedRect.gameObject.SetActive(value: true);
		}
	}

	public void ClickBack()
	{
		BaseMainMenu.instance.ClickBack();
	}

	public void ClickPageMoney()
	{
		panelPageMoney.SetActive(value: true);
		panelPageDiamonds.SetActive(value: false);
		// ResetButtons first shows both inactive tab buttons; the next two lines then swap the
		// money tab to its active look.
		ResetButtons();
		buttonMoney1.SetActive(value: false);
		buttonMoney2.SetActive(value: true);
	}

	public void ClickPageDiamonds()
	{
		panelPageMoney.SetActive(value: false);
		panelPageDiamonds.SetActive(value: true);
		ResetButtons();
		buttonDiamonds1.SetActive(value: false);
		buttonDiamonds2.SetActive(value: true);
	}

	private void ResetButtons()
	{
		selectedRect.gameObject.SetActive(value: false);
		buttonMoney1.SetActive(value: true);
		buttonMoney2.SetActive(value: false);
		buttonDiamonds1.SetActive(value: true);
		buttonDiamonds2.SetActive(value: false);
	}

	public void BuyFistfulOfGems()
	{
		// The amount granted and the logged string are written separately, so both must change
		// together.
		PlayerManager.instance.IncGems(100);
		string eventName = "ShopBuyFistfulOfGems";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("gems", "100");
		AnalyticsManager.LogEvent(eventName, parameters, false);
	}

	public void BuyPouchOfGems()
	{
		PlayerManager.instance.IncGems(625);
		string eventName = "ShopBuyPouchOfGems";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("gems", "625");
		AnalyticsManager.LogEvent(eventName, parameters, false);
	}

	public void BuyBucketOfGems()
	{
		PlayerManager.instance.IncGems(1500);
		string eventName = "ShopBuyBucketOfGems";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("gems", "1500");
		AnalyticsManager.LogEvent(eventName, parameters, false);
	}

	public void BuyBarrelOfGems()
	{
		PlayerManager.instance.IncGems(3150);
		string eventName = "ShopBuyBarrelOfGems";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("gems", "3150");
		AnalyticsManager.LogEvent(eventName, parameters, false);
	}

	public void BuyWagonOfGems()
	{
		PlayerManager.instance.IncGems(8100);
		string eventName = "ShopBuyWagonOfGems";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("gems", "8100");
		AnalyticsManager.LogEvent(eventName, parameters, false);
	}

	public void BuyMountainOfGems()
	{
		PlayerManager.instance.IncGems(17500);
		string eventName = "ShopBuyMountainOfGems";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("gems", "17500");
		AnalyticsManager.LogEvent(eventName, parameters, false);
	}

	public void ShowChestLoot()
	{
		if (chestLoot)
		{
			// typeChest is set to Buy before RefreshGenerateLoot runs, so the generated loot uses
			// that chest type.
			chestLoot.gameObject.SetActive(value: true);
			chestLoot.typeChest = TypeChest.Buy;
			chestLoot.RefreshGenerateLoot(-1);
		}
	}

	public void HideChestLoot()
	{
		if (chestLoot)
		{
			chestLoot.gameObject.SetActive(value: false);
		}
	}
}
