/*
 * Builds a horizontal scroll of level buttons, one per unlocked level, and selects the current
 * one. LoadCells empties the content, then AddedCells lays the cells out left to right, sizes the
 * content, scrolls near the current level and clicks its button. SelectedCell and GetSelectedCell
 * let the buttons mark and query the selection.
 */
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
		// LoadCells may run before Start, so the ScrollRect is fetched here as well.
		if (!scrollRect)
		{
			scrollRect = GetComponent<ScrollRect>();
		}
		TankUpgradeMenu.RemoveAllChildren(scrollRect.content.transform);
		cells.Clear();
		if (PlayerManager.instance)
		{
			AddedCells(PlayerManager.instance.GetCurrentLevel() - 1);
		}
	}

	private void AddedCells(int indexSelected)
	{
		ButtonSelectLevel selectedButton = null;
		float cellX = startBorder;
		NewMainMenu newMainMenu = Object.FindObjectOfType<NewMainMenu>();
		if (newMainMenu)
		{
			// Cells are built only when a NewMainMenu exists; the count is completed levels plus
			// one, capped at the level total, so 4 completed of 10 gives 5 cells.
			for (int i = 0; i < Mathf.Min(PlayerManager.instance.GetCountCompleteLevels() + 1, PlayerManager.instance.GetCountLevels()); i++)
			{
				if (prefabLevelCell)
				{
					RectTransform cell = Object.Instantiate(prefabLevelCell, scrollRect.content);
					cell.anchoredPosition = new Vector2(cellX, cell.anchoredPosition.y);
					cellX += cell.rect.width * cell.localScale.x + spaceBetweenCells;
					cells.Add(cell);
					ButtonSelectLevel levelButton = cell.GetComponent<ButtonSelectLevel>();
					if (levelButton)
					{
						levelButton.SetLevelNumber(i + 1);
						if (i == indexSelected)
						{
							selectedButton = levelButton;
						}
					}
				}
			}
		}
		// The width drops the last gap and adds the end border: three cells 100 wide give 30 + 390
		// - 30 + 30 = 420.
		scrollRect.content.sizeDelta = new Vector2(cellX - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);
		Debug.Log("current level = " + PlayerManager.instance.GetCurrentLevel());
		// Scroll position is the current level over the cell count, pushed one cell away from the
		// center: level 4 of 5 gives 0.8 + 0.2 = 1.0.
		float scrollPosition = (float)PlayerManager.instance.GetCurrentLevel() / (float)cells.Count;
		if (scrollPosition > 0.5f)
		{
			scrollPosition += 1f / (float)cells.Count;
		}
		else
		{
			scrollPosition -= 1f / (float)cells.Count;
		}
		scrollRect.horizontalNormalizedPosition = scrollPosition;
		if (selectedButton)
		{
			selectedButton.Click();
		}
	}

	public void SelectedCell(ButtonSelectLevel cellSelected)
	{
		foreach (RectTransform cell in cells)
		{
			ButtonSelectLevel levelButton = cell.GetComponent<ButtonSelectLevel>();
			levelButton.SetSelected(levelButton == cellSelected);
		}
	}

	public ButtonSelectLevel GetSelectedCell()
	{
		foreach (RectTransform cell in cells)
		{
			ButtonSelectLevel levelButton = cell.GetComponent<ButtonSelectLevel>();
			if (levelButton.IsSelected())
			{
				return levelButton;
			}
		}
		return null;
	}
}
