using UnityEngine;
using UnityEngine.UI;

public class TopPanelGoldGems : MonoBehaviour
{
	public Image imgIconGold;

	public Text textCountGold;

	public Image imgPlusGold;

	[Space]
	public Image imgIconGems;

	public Text textCountGems;

	public Image imgPlusGems;

	private void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		textCountGold.text = string.Empty + PlayerManager.instance.inventory.gold;
		textCountGems.text = string.Empty + PlayerManager.instance.inventory.gems;
		float num = 65f;
		float num2 = 75f;
		float num3 = 20f;
		float num4 = 100f;
		float num5 = num;
		imgIconGold.GetComponent<RectTransform>().anchoredPosition = new Vector2(num5, 0f);
		num5 += (float)imgIconGold.preferredWidth + num3;
		textCountGold.GetComponent<RectTransform>().anchoredPosition = new Vector2(num5, 0f);
		num5 += (float)textCountGold.preferredWidth + num3;
		imgPlusGold.GetComponent<RectTransform>().anchoredPosition = new Vector2(num5, 0f);
		num5 += (float)imgPlusGold.preferredWidth + num4;
		imgIconGems.GetComponent<RectTransform>().anchoredPosition = new Vector2(num5, 0f);
		num5 += (float)imgIconGems.preferredWidth + num3;
		textCountGems.GetComponent<RectTransform>().anchoredPosition = new Vector2(num5, 0f);
		num5 += (float)textCountGems.preferredWidth + num3;
		imgPlusGems.GetComponent<RectTransform>().anchoredPosition = new Vector2(num5, 0f);
		num5 += (float)imgPlusGems.preferredWidth + num2;
		RectTransform component = GetComponent<RectTransform>();
		component.sizeDelta = new Vector2(num5, component.sizeDelta.y);
	}
}
