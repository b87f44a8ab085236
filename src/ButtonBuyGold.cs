/*
 * Trades a fixed number of gems for a fixed amount of gold. Start writes both amounts into their
 * labels and colors the price by affordability; Click checks the balance, moves both currencies
 * through PlayerManager and logs both amounts to analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuyGold : MonoBehaviour
{
	public int countGems;

	public int countGold;

	public Text textCountGems;

	public Text textCountGold;

	private void Start()
	{
		textCountGems.text = string.Empty + countGems;
		textCountGold.text = string.Empty + countGold;
		Refresh();
	}

	public void Click()
	{
		// With too few gems the click does nothing, not even a log entry.
		if (PlayerManager.instance.inventory.gems >= countGems)
		{
			PlayerManager.instance.IncGems(-countGems);
			PlayerManager.instance.IncGold(countGold);
			string eventName = "ShopBuyGold";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("PriceGems", string.Empty + countGems);
			parameters.Add("RewardGold", string.Empty + countGold);
			AnalyticsManager.LogEvent(eventName, parameters, false);
		}
	}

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
