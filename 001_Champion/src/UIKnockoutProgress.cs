/*
 * Builds a vertical progress track with one cell per opponent in a group, each showing that step's
 * interval reward, and marks cells by the current match. The track keeps the total height of
 * defaultCellCount cells at the prefab height, and the cells shrink or stretch to fill it.
 */
using Evdebex;
using Evdebex.KnockOutGame;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIKnockoutProgress : MonoBehaviour
{
	[SerializeField]
	private GameObject cellPrefab;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UILabelHelper groupId;

	[SerializeField]
	private UILabelHelper matchNumber;

	[SerializeField]
	private int defaultCellCount = 20;

	private float defaultCellHeight;

	private List<UIKnockoutProgressCell> cells = new List<UIKnockoutProgressCell>();

	private void Awake()
	{
		defaultCellHeight = grid.cellHeight;
		Init();
	}

	public void Init()
	{
		int knockoutOppoGroupCount = MonoSingleton<Constants>.instance.KnockoutOppoGroupCount;
		// With 20 default cells of height 30 and 10 opponents, each cell is 20 * 30 / 10 = 60
		// high.
		float cellHeight = (float)defaultCellCount * defaultCellHeight / (float)knockoutOppoGroupCount;
		grid.cellHeight = cellHeight;
		// Cells are created from the last opponent down, and the list is then reversed so that
		// cells[0] matches opponent 1.
		for (int opIdx = knockoutOppoGroupCount; opIdx > 0; opIdx--)
		{
			GameObject cellObject = UnityEngine.Object.Instantiate(cellPrefab, grid.transform);
			UIKnockoutProgressCell cell = cellObject.GetComponent<UIKnockoutProgressCell>();
			if (cell != null)
			{
				cell.Init(defaultCellHeight, cellHeight);
				cell.SetReward(KnockOutGameTable.Instance.GetKoutData(opIdx));
				cells.Add(cell);
			}
		}
		cells.Reverse();
		grid.Reposition();
	}

	public void SetState(int groupIdx, int opIdx)
	{
		groupId.DoRefresh(groupIdx);
		matchNumber.DoRefresh(opIdx);
		// The match label is capped at the opponent count, so opIdx 11 with 10 opponents shows 10;
		// the cell loop below still uses the raw value.
		if (opIdx > MonoSingleton<Constants>.instance.KnockoutOppoGroupCount)
		{
			matchNumber.DoRefresh(MonoSingleton<Constants>.instance.KnockoutOppoGroupCount);
		}
		// With opIdx 3, cells 0 and 1 get the first argument true and cell 2 the second. In the
		// cell, the first argument drives the clear widget and the reward toggle, and the second
		// drives the on widget.
		for (int i = 0; i < cells.Count; i++)
		{
			bool isOn = i + 1 < opIdx;
			bool isClear = i + 1 == opIdx;
			cells[i].SetState(isOn, isClear);
		}
	}
}
