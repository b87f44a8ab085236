/*
 * Builds and lays out the garage's horizontal row of tank cells. Start creates one cell per saved
 * garage tank and clicks the first one. After that, Update moves every cell in the cells list
 * towards its slot on each frame and resizes the content, so reordering the list with SortCells
 * animates the row. SelectedCell marks one cell as selected and swaps the 3D preview for that
 * cell's tank.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GarageTanksScroll : MonoBehaviour
{
	public RectTransform prefabTankCell;
    /// <summary>
    /// Order in this list sets the visual order, because Update places cells by their position in
    /// it.
    /// </summary>
    public List<RectTransform> cells;

    public GameObject viewTankContainer;
    public GameObject tankPreviewObject;

	ScrollRect scrollRect;

    float startBorder = 30f; 
    float spaceBetweenCells = 30f;
	
	void Start()
	{
		scrollRect = GetComponent<ScrollRect>();

        AddedCells(0);
	}
	
	/// <summary>
	/// Targets are recomputed on every frame from the cells' widths and scales. Each cell moves at
	/// up to 3000 units per second, so changes settle over a few frames rather than jumping.
	/// </summary>
	void Update()
	{
        float startPosX = startBorder;
        foreach(RectTransform tmpRect in cells)
	    {
            Vector2 goToPos = new Vector2(startPosX, tmpRect.anchoredPosition.y);
            tmpRect.anchoredPosition = Vector2.MoveTowards(tmpRect.anchoredPosition, goToPos, 3000f * Time.deltaTime);
            startPosX += tmpRect.rect.width * tmpRect.transform.localScale.x + spaceBetweenCells;
	    }

        scrollRect.content.sizeDelta = new Vector2(startPosX - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);
	}

    /// <summary>
    /// Creates the cells and clicks the one at indexSelected so the screen starts with a selection.
    /// Positions and the final content width are left to Update.
    /// </summary>
    private void AddedCells(int indexSelected)
    {
        ButtonTankCell selectedCell = null;
        float startPosX = startBorder;

        for(int i=0; i<PlayerManager.instance.garage.tanks.Count; i++)
        {
            if(prefabTankCell)
            {
                RectTransform tmpRect = Instantiate(prefabTankCell, scrollRect.content);
                cells.Add(tmpRect);

                ButtonTankCell tankCell = tmpRect.GetComponent<ButtonTankCell>();
                if(tankCell)
                {
                    tankCell.SetTankData(PlayerManager.instance.garage.tanks[i]);

                    if (i == indexSelected)
                        selectedCell = tankCell;
                }
            }
        }

        scrollRect.content.sizeDelta = new Vector2(startPosX - spaceBetweenCells + startBorder, scrollRect.content.sizeDelta.y);

        if(selectedCell) selectedCell.Click();
    }

	/// <summary>
	/// Each cell is set as selected or not, so only the passed cell stays highlighted. The old
	/// preview is destroyed before the new one is created, so only one tank model is shown.
	/// </summary>
	public void SelectedCell(ButtonTankCell selectedCell)
	{
		foreach(RectTransform tmpRect in cells)
		{
			ButtonTankCell tmpCell = tmpRect.GetComponent<ButtonTankCell>();
			if(tmpCell == selectedCell)
			{
				tmpCell.SetSelected(true);

                if(viewTankContainer)
                {
                    if(tankPreviewObject)
                    {
                        Destroy(tankPreviewObject);
                        tankPreviewObject = null;
                    }

                    GameObject tankView = Instantiate(tmpCell.tankPrefab, viewTankContainer.transform);
                    tankPreviewObject = tankView;

                    PreviewGarageTank preview = tankView.GetComponent<PreviewGarageTank>();
                    if(preview)
                    {
                        preview.Enabled();
                    }
                }
			}
			else
			{
				tmpCell.SetSelected(false);
			}
		}
	}

    /// <summary>
    /// Rebuilds cells in the order of garage.tanks by matching tank ids. A cell whose tank is no
    /// longer in that list leaves the list but is not destroyed.
    /// </summary>
    public void SortCells()
    {
        List<RectTransform> newCells = new List<RectTransform>();
        List<TankSavedData> savedTanks = PlayerManager.instance.garage.tanks;

        foreach(TankSavedData tmpTank in savedTanks)
        {
            RectTransform tmpRect = null;
            foreach(RectTransform tmpRectTransform in cells)
            {
                ButtonTankCell tmpCell = tmpRectTransform.GetComponent<ButtonTankCell>();
                if(tmpCell.GetTankData().id == tmpTank.id)
                {
                    tmpRect = tmpRectTransform;
                    break;
                }
            }

            if(tmpRect)
            {
                newCells.Add(tmpRect);
            }
        }

        cells = newCells;        
    }

    /// <summary>
    /// Redraws only the cells that report themselves as selected, for example after an upgrade.
    /// </summary>
    public void RefreshSelectedCell()
    {
        foreach (RectTransform cell in cells)
        {
               
            ButtonTankCell tmpCell = cell.GetComponent<ButtonTankCell>();
            if (tmpCell.IsSelected())
            {
                tmpCell.RefreshView();
            }
        }
    }
}
