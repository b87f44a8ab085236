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
		if (PlayerManager.instance.inventory.gems >= costInGems)
		{
			PlayerManager.instance.IncGems(-costInGems);
			PlayerManager.instance.IncBoosters(1, boosterType);
			string eventName = "ShopBuyBooster";
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("Booster", boosterType.ToString());
			AnalyticsManager.LogEvent(eventName, dictionary, false);
		}
		RefreshCounter();
	}

	private void RefreshCounter()
	{
		int num = 0;
		switch (boosterType)
		{
		case BoosterType.FreeLevel:
			num = PlayerManager.instance.boosters.freeLevel;
			break;
		case BoosterType.LastChanse:
			num = PlayerManager.instance.boosters.lastChanse;
			break;
		case BoosterType.ExtraCash:
			num = PlayerManager.instance.boosters.extraCash;
			break;
		case BoosterType.ExtraDrop:
			num = PlayerManager.instance.boosters.extraDrop;
			break;
		case BoosterType.ExtraChest:
			num = PlayerManager.instance.boosters.extraChest;
			break;
		case BoosterType.RandomStartWeapon:
			num = PlayerManager.instance.boosters.randomStartWeapon;
			break;
		}
		counterText.text = num.ToString();
	}
}
