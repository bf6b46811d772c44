/*
 * One cell of the knockout progress track. It resizes its three state widgets to the cell height.
 * When a package is set, it shows the first item of the interval reward package, and it switches
 * its state widgets and reward toggle.
 */
using Champion.UI;
using Evdebex;
using Evdebex.KnockOutGame;
using Evdebex.Rewards;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIKnockoutProgressCell : MonoBehaviour
{
	[SerializeField]
	private UIWidget back;

	[SerializeField]
	private UIWidget clear;

	[SerializeField]
	private UIWidget on;

	[SerializeField]
	private UIToggle toggleIsRewarded;

	[SerializeField]
	private UITexture rewardIcon;

	[SerializeField]
	private UILabel labelAmount;

	public void Init(float defaultCellHeight, float cellHeight)
	{
		ResizeWidget(back, defaultCellHeight, cellHeight);
		ResizeWidget(clear, defaultCellHeight, cellHeight);
		ResizeWidget(on, defaultCellHeight, cellHeight);
	}

	public void SetReward(KnockOutGameData data)
	{
		// A package ID of zero means this step has no interval reward, so the reward toggle is
		// hidden.
		if (data == null || data.IntervalRewardPackageID == 0)
		{
			toggleIsRewarded.gameObject.SetActive(false);
			return;
		}
		toggleIsRewarded.gameObject.SetActive(true);
		List<RewardItem> packageItem = RewardTable.Instance.GetPackageItem(data.IntervalRewardPackageID);
		rewardIcon.Set(packageItem[0]);
		labelAmount.text = packageItem[0].VALUE.ToString();
	}

	private void ResizeWidget(UIWidget widget, float defaultCellHeight, float cellHeight)
	{
		float width = widget.localSize.x;
		// Keeps the widget's offset from the cell height. A widget 40 high in a 30-high default
		// cell becomes 70 when the cell is 60. SetRect then centres it on its origin.
		float height = widget.localSize.y + cellHeight - defaultCellHeight;
		widget.SetRect((0f - width) / 2f, (0f - height) / 2f, width, height);
	}

	/// <summary>
	/// The first flag drives both the clear widget and the reward toggle's checked state.
	/// </summary>
	public void SetState(bool isClear, bool isOn)
	{
		clear.gameObject.SetActive(isClear);
		on.gameObject.SetActive(isOn);
		toggleIsRewarded.value = isClear;
	}
}
