/*
 * Shows each owned tank (level above zero) as a cell in a horizontal scroll and previews the
 * selected one. Start builds the cells and clicks the first tank's button; Update slides the cells
 * toward packed positions each frame and resizes the content; SelectedCell marks one cell and
 * swaps the preview model under viewTankContainer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PregameTanksScroll : MonoBehaviour
{
	public RectTransform prefabTankCell;

	public List<RectTransform> cells;

	public GameObject viewTankContainer;

	public GameObject tankPreviewObject;

	private ScrollRect scrollRect;

	private float startBorder = 30f;

	private float spaceBetweenCells = 30f;

	private void Start()
	{
		scrollRect = GetComponent<ScrollRect>();
		// Index 0 is a garage index, so a button is clicked only if the first garage tank is
		// owned.
		AddedCells(0);
	}

	private void Update()
	{
		float cellX = startBorder;
		foreach (RectTransform cell in cells)
		{
			Vector2 target = new Vector2(cellX, cell.anchoredPosition.y);
			// Cells move at up to 3000 units per second, so freshly created cells glide into their
			// slots instead of jumping.
			cell.anchoredPosition = Vector2.MoveTowards(cell.anchoredPosition, target, 3000f * Time.deltaTime);
			cellX += cell.rect.width * cell.localScale.x + spaceBetweenCells;
		}
		scrollRect.content.sizeDelta = new Vector2(cellX - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);
	}

	private void AddedCells(int indexSelected)
	{
		ButtonPregameTankCell selectedButton = null;
		float cellX = startBorder;
		for (int i = 0; i < PlayerManager.instance.garage.tanks.Count; i++)
		{
			if (prefabTankCell && PlayerManager.instance.garage.tanks[i].level > 0)
			{
				RectTransform cell = UnityEngine.Object.Instantiate(prefabTankCell, scrollRect.content);
				cells.Add(cell);
				ButtonPregameTankCell tankButton = cell.GetComponent<ButtonPregameTankCell>();
				if (tankButton)
				{
					tankButton.SetTankData(PlayerManager.instance.garage.tanks[i]);
					if (i == indexSelected)
					{
						selectedButton = tankButton;
					}
				}
			}
		}
		// This width covers only the borders; Update sets the real width from the cells on the
		// next frame.
		scrollRect.content.sizeDelta = new Vector2(cellX - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);
		if (selectedButton)
		{
			selectedButton.Click();
		}
	}

	public void SelectedCell(ButtonPregameTankCell selectedCell)
	{
		foreach (RectTransform cell in cells)
		{
			ButtonPregameTankCell tankButton = cell.GetComponent<ButtonPregameTankCell>();
			if (tankButton == selectedCell)
			{
				tankButton.SetSelected(value: true);
				// Without a preview container only the selection flag changes.
				if (!viewTankContainer)
				{
					continue;
				}
				if (tankPreviewObject)
				{
					UnityEngine.Object.Destroy(tankPreviewObject);
					tankPreviewObject = null;
				}
				GameObject tankPreview = UnityEngine.Object.Instantiate(tankButton.tankPrefab, viewTankContainer.transform);
				tankPreviewObject = tankPreview;
				PreviewGarageTank previewTank = tankPreview.GetComponent<PreviewGarageTank>();
				if (previewTank)
				{
					previewTank.Enabled();
				}
			}
			else
			{
				tankButton.SetSelected(value: false);
			}
		}
	}
}
