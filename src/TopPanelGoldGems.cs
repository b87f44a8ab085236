/*
 * Writes the player's gold and gem counts, lays out the icon, number and plus groups for each in
 * one row, then widens the panel to fit. Refresh runs at Start and again whenever it is called.
 */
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
		float leftMargin = 65f;
		float rightMargin = 75f;
		float spacing = 20f;
		float groupSpacing = 100f;
		// Each element's x is the previous x plus the previous element's preferred width and a
		// gap: 20 inside a group, 100 between groups, 75 after the last. With a 40-wide gold icon,
		// x goes 65, then 125 for the gold number.
		float x = leftMargin;
		imgIconGold.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0f);
		x += imgIconGold.preferredWidth + spacing;
		textCountGold.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0f);
		x += textCountGold.preferredWidth + spacing;
		imgPlusGold.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0f);
		x += imgPlusGold.preferredWidth + groupSpacing;
		imgIconGems.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0f);
		x += imgIconGems.preferredWidth + spacing;
		textCountGems.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0f);
		x += textCountGems.preferredWidth + spacing;
		imgPlusGems.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0f);
		x += imgPlusGems.preferredWidth + rightMargin;
		RectTransform panelRect = GetComponent<RectTransform>();
		panelRect.sizeDelta = new Vector2(x, panelRect.sizeDelta.y);
	}
}
