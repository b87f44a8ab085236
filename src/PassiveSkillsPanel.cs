/*
 * Lays out one button per passive skill in a two-column grid. SetPassiveSkills destroys the
 * previous cells, then adds a cell for each skill whose level-1 data PassiveSkillsManager returns;
 * other skills are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PassiveSkillsPanel : MonoBehaviour
{
	public ButtonPassiveSkillCell cellPrefab;
	private List<ButtonPassiveSkillCell> cells;

	private void Start()
	{
		cells = new List<ButtonPassiveSkillCell>();
	}

	public void SetPassiveSkills(PassiveSkillInfo[] skills)
	{
		Clear();
		foreach (PassiveSkillInfo skill in skills)
		{
			AddCell(skill.id);
		}
	}

	private void Clear()
	{
		foreach (ButtonPassiveSkillCell cell in cells)
		{
			UnityEngine.Object.Destroy(cell.gameObject);
		}
		cells.Clear();
	}

	private void AddCell(string idSkill)
	{
		PassiveSkill passiveSkill = PassiveSkillsManager.instance.GetPassiveSkill(idSkill, 1);
		if (passiveSkill != null && cellPrefab != null)
		{
			// Cells fill rows of two: even indexes go at x -47, odd at x -137, and each pair moves
			// 90 units up, so the third cell (index 2) lands at (-47, 130).
			int count = cells.Count;
			int x = -47;
			int y = 40 + 90 * (count / 2);
			if (count % 2 == 1)
			{
				x = -137;
			}
			ButtonPassiveSkillCell buttonPassiveSkillCell = UnityEngine.Object.Instantiate(cellPrefab, base.transform);
			buttonPassiveSkillCell.gameObject.SetActive(value: true);
			RectTransform cellRect = buttonPassiveSkillCell.GetComponent<RectTransform>();
			buttonPassiveSkillCell.SetPassiveSkill(passiveSkill);
			if (cellRect)
			{
				cellRect.anchoredPosition = new Vector2(x, y);
			}
			cells.Add(buttonPassiveSkillCell);
		}
	}
}
