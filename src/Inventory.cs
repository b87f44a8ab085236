/*
 * Builds the inventory screen as a grid of cells in a scroll area. Refresh clears the grid and
 * adds owned tank cards first, then chests. Each helper takes the next free grid index and returns
 * it, so the two lists follow on without gaps. It also opens and closes the chest loot panel with
 * a given chest type and level.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : MonoBehaviour 
{
    public ButtonInventoryCell buttonInventoryCellPrefab;
    public RectTransform scrollContent;

    public ChestLoot chestLoot;

    public int border = 30;
    public int gridSize = 5;
    public float spaceBetweenRows = 10;

	void Start ()
	{
        Refresh();
	}

    public void ClickBack()
    {
        BaseMainMenu.instance.ClickBack();
    }

	/// <summary>
	/// Fills the grid with 55 placeholder card cells, numbered by index, to check the layout.
	/// </summary>
	void TestRefresh()
	{
		TankUpgradeMenu.RemoveAllChildren(scrollContent.transform);

		for(int i=0; i<55; i++)
		{
            AddCell(i, null, i, ButtonInventoryCell.TYPE.Card);
		}
	}

    public void Refresh()
    {
        int index = 0;
        TankUpgradeMenu.RemoveAllChildren(scrollContent.transform);

        index = AddCellsCards(index);
        index = AddCellsChest(index);
    }

    private int AddCellsCards(int index)
    {
        Dictionary<string, int> cards = PlayerManager.instance.inventory.cards;

        foreach(KeyValuePair<string, int> tmpPair in cards)
        {
            TankInfo tmpTank = HeroTanksManager.instance.GetTankInfo(tmpPair.Key);
            // Entries with zero cards are skipped without using up a grid index.
            if(tmpPair.Value > 0)
            {
                AddCell(index, tmpTank.icon, tmpPair.Value, ButtonInventoryCell.TYPE.Card);
                index++;
            }
        }
        return index;
    }

    private int AddCellsChest(int index)
    {
        List<ChestData> chests = PlayerManager.instance.inventory.chests;

        foreach (ChestData tmpData in chests)
        {
            ChestInfo tmpChest = HeroTanksManager.instance.GetChestInfo(tmpData.name);
            if (tmpData.count > 0)
            {
                AddCell(index, tmpChest.icon, tmpData.count, ButtonInventoryCell.TYPE.Chest, tmpData.level);
                index++;
            }
        }
        return index;
    }

    public void HideChestLoot()
    {
        if (chestLoot)
        {
            chestLoot.gameObject.SetActive(false);
        }
    }

    public void ShowChestLoot(TypeChest typeChest, int chestLevel = -1)
    {
        if (chestLoot)
        {
            chestLoot.gameObject.SetActive(true);

            chestLoot.typeChest = typeChest;
            chestLoot.RefreshGenerateLoot(chestLevel);
        }
    }
	
    /// <summary>
    /// Places cell number index in a grid gridSize columns wide. With gridSize 5, index 7 lands in
    /// column 2, row 1.
    /// </summary>
    private void AddCell(int index, Sprite icon, int count, ButtonInventoryCell.TYPE type, int level = -1)
    {
        int x = index % gridSize;
        int y = index / gridSize;

        ButtonInventoryCell inventoryCell = Instantiate(buttonInventoryCellPrefab, scrollContent);
        inventoryCell.SetData(icon, count, type, level);

        RectTransform tmpRect = inventoryCell.GetComponent<RectTransform>();

        // The columns are spread evenly: whatever width is left after the cells and both borders
        // is split into gridSize - 1 gaps.
        float spaceBetweenX = (scrollContent.rect.width - gridSize * tmpRect.rect.width - 2 * border) / (gridSize - 1);

        float tmpX = border + x * (tmpRect.rect.width + spaceBetweenX);
        float tmpY = border + y * tmpRect.rect.height + y * spaceBetweenRows;

        tmpRect.anchoredPosition = new Vector2(tmpX, -tmpY);

        // The content height grows to the bottom of the newest row plus the border, so the last
        // row stays scrollable.
        scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, tmpY + tmpRect.rect.height + border);
    }
}
