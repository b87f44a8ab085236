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
		AddedCells(0);
	}

	private void Update()
	{
		float num = startBorder;
		foreach (RectTransform cell in cells)
		{
			Vector2 target = new Vector2(num, cell.anchoredPosition.y);
			cell.anchoredPosition = Vector2.MoveTowards(cell.anchoredPosition, target, 3000f * Time.deltaTime);
			num += cell.rect.width * cell.localScale.x + spaceBetweenCells;
		}
		scrollRect.content.sizeDelta = new Vector2(num - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);
	}

	private void AddedCells(int indexSelected)
	{
		ButtonPregameTankCell buttonPregameTankCell = null;
		float num = startBorder;
		for (int i = 0; i < PlayerManager.instance.garage.tanks.Count; i++)
		{
			if ((bool)prefabTankCell && PlayerManager.instance.garage.tanks[i].level > 0)
			{
				RectTransform rectTransform = UnityEngine.Object.Instantiate(prefabTankCell, scrollRect.content);
				cells.Add(rectTransform);
				ButtonPregameTankCell component = rectTransform.GetComponent<ButtonPregameTankCell>();
				if ((bool)component)
				{
					component.SetTankData(PlayerManager.instance.garage.tanks[i]);
					if (i == indexSelected)
					{
						buttonPregameTankCell = component;
					}
				}
			}
		}
		scrollRect.content.sizeDelta = new Vector2(num - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);
		if ((bool)buttonPregameTankCell)
		{
			buttonPregameTankCell.Click();
		}
	}

	public void SelectedCell(ButtonPregameTankCell selectedCell)
	{
		foreach (RectTransform cell in cells)
		{
			ButtonPregameTankCell component = cell.GetComponent<ButtonPregameTankCell>();
			if (component == selectedCell)
			{
				component.SetSelected(value: true);
				if (!viewTankContainer)
				{
					continue;
				}
				if ((bool)tankPreviewObject)
				{
					UnityEngine.Object.Destroy(tankPreviewObject);
					tankPreviewObject = null;
				}
				GameObject gameObject = UnityEngine.Object.Instantiate(component.tankPrefab, viewTankContainer.transform);
				tankPreviewObject = gameObject;
				PreviewGarageTank component2 = gameObject.GetComponent<PreviewGarageTank>();
				if ((bool)component2)
				{
					component2.Enabled();
				}
			}
			else
			{
				component.SetSelected(value: false);
			}
		}
	}
}
