/*
 * Sells a chest for a fixed gem price. Click deducts the gems, asks the Shop to open its chest
 * loot view and logs the price to analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuyChest : MonoBehaviour
{
	public int countGems;

	public Text textCountGems;

	private void Start()
	{
		textCountGems.text = string.Empty + countGems;
		Refresh();
	}

	public void Click()
	{
		if (PlayerManager.instance.inventory.gems >= countGems)
		{
			PlayerManager.instance.IncGems(-countGems);
			// If no Shop is found, the gems are still spent and the event still logged.
			Shop shop = Object.FindObjectOfType<Shop>();
			if (shop)
			{
				shop.ShowChestLoot();
			}
			string eventName = "ShopBuyChest";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("Gems", string.Empty + countGems);
			AnalyticsManager.LogEvent(eventName, parameters, false);
		}
	}

	/// <summary>
	/// Recolors the price label only: pale green when the player can afford it, red otherwise.
	/// </summary>
	public void Refresh()
	{
		if (PlayerManager.instance.inventory.gems >= countGems)
		{
			textCountGems.color = new Color(0.8352941f, 0.99607843f, 0.87058824f);
		}
		else
		{
			textCountGems.color = new Color(1f, 0f, 0f);
		}
	}
}
