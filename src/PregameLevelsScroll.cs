using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PregameLevelsScroll : MonoBehaviour
{
	public RectTransform prefabLevelCell;

	public List<RectTransform> cells;

	private ScrollRect scrollRect;

	private float startBorder = 30f;

	private float spaceBetweenCells = 30f;

	private void Start()
	{
		scrollRect = GetComponent<ScrollRect>();
	}

	public void LoadCells()
	{
		if (!scrollRect)
		{
			scrollRect = GetComponent<ScrollRect>();
		}
		TankUpgradeMenu.RemoveAllChildren(scrollRect.content.transform);
		cells.Clear();
		if ((bool)PlayerManager.instance)
		{
			AddedCells(PlayerManager.instance.GetCurrentLevel() - 1);
		}
	}

	private void AddedCells(int indexSelected)
	{
		ButtonSelectLevel buttonSelectLevel = null;
		float num = startBorder;
		NewMainMenu newMainMenu = Object.FindObjectOfType<NewMainMenu>();
		if ((bool)newMainMenu)
		{
			for (int i = 0; i < Mathf.Min(PlayerManager.instance.GetCountCompleteLevels() + 1, PlayerManager.instance.GetCountLevels()); i++)
			{
				if ((bool)prefabLevelCell)
				{
					RectTransform rectTransform = Object.Instantiate(prefabLevelCell, scrollRect.content);
					rectTransform.anchoredPosition = new Vector2(num, rectTransform.anchoredPosition.y);
					num += rectTransform.rect.width * rectTransform.localScale.x + spaceBetweenCells;
					cells.Add(rectTransform);
					ButtonSelectLevel component = rectTransform.GetComponent<ButtonSelectLevel>();
					if ((bool)component)
					{
						component.SetLevelNumber(i + 1);
						if (i == indexSelected)
						{
							buttonSelectLevel = component;
						}
					}
				}
			}
		}
		scrollRect.content.sizeDelta = new Vector2(num - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);
		Debug.Log("current level = " + PlayerManager.instance.GetCurrentLevel());
		float num2 = (float)PlayerManager.instance.GetCurrentLevel() / (float)cells.Count;
		if (num2 > 0.5f)
		{
			num2 += 1f / (float)cells.Count;
		}
		else
		{
			num2 -= 1f / (float)cells.Count;
		}
		scrollRect.horizontalNormalizedPosition = num2;
		if ((bool)buttonSelectLevel)
		{
			buttonSelectLevel.Click();
		}
	}

	public void SelectedCell(ButtonSelectLevel cellSelected)
	{
		foreach (RectTransform cell in cells)
		{
			ButtonSelectLevel component = cell.GetComponent<ButtonSelectLevel>();
			component.SetSelected(component == cellSelected);
		}
	}

	public ButtonSelectLevel GetSelectedCell()
	{
		foreach (RectTransform cell in cells)
		{
			ButtonSelectLevel component = cell.GetComponent<ButtonSelectLevel>();
			if (component.IsSelected())
			{
				return component;
			}
		}
		return null;
	}
}
