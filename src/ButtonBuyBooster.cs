/*
 * Buys one booster of a set type for gems and shows how many of that booster the player owns.
 * OnEnable fills both labels, and Click spends gems through PlayerManager, adds one booster, logs
 * an analytics event and then refreshes the count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuyBooster : MonoBehaviour
{
	public int costInGems;

	public BoosterType boosterType;

	[SerializeField]
	private Text counterText;

	[SerializeField]
	private Text costText;

	private void OnEnable()
	{
		RefreshCounter();
		costText.text = costInGems.ToString();
	}

	public void Click()
	{
		// A purchase needs at least costInGems gems; with 30 gems and a cost of 50 nothing is
		// bought, but the counter below still refreshes.
		if (PlayerManager.instance.inventory.gems >= costInGems)
		{
			PlayerManager.instance.IncGems(-costInGems);
			PlayerManager.instance.IncBoosters(1, boosterType);
			string eventName = "ShopBuyBooster";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("Booster", boosterType.ToString());
			AnalyticsManager.LogEvent(eventName, parameters, false);
		}
		RefreshCounter();
	}

	private void RefreshCounter()
	{
		int boosterCount = 0;
		// Any booster type not listed here shows 0.
		switch (boosterType)
		{
		case BoosterType.FreeLevel:
			boosterCount = PlayerManager.instance.boosters.freeLevel;
			break;
		case BoosterType.LastChanse:
			boosterCount = PlayerManager.instance.boosters.lastChanse;
			break;
		case BoosterType.ExtraCash:
			boosterCount = PlayerManager.instance.boosters.extraCash;
			break;
		case BoosterType.ExtraDrop:
			boosterCount = PlayerManager.instance.boosters.extraDrop;
			break;
		case BoosterType.ExtraChest:
			boosterCount = PlayerManager.instance.boosters.extraChest;
			break;
		case BoosterType.RandomStartWeapon:
			boosterCount = PlayerManager.instance.boosters.randomStartWeapon;
			break;
		}
		counterText.text = boosterCount.ToString();
	}
}
