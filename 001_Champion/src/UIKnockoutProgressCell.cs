using Champion.UI;
using Evdebex;
using Evdebex.KnockOutGame;
using Evdebex.Rewards;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A single progress cell: background, clear and on widgets, plus an optional interval reward.
/// </summary>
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
		// Group data that is missing, or has a package ID of 0, means this cell gives no reward,
		// so the reward toggle is hidden.
		if (data == null || data.IntervalRewardPackageID == 0)
		{
			((Component)toggleIsRewarded).gameObject.SetActive(value: false);
			return;
		}
		((Component)toggleIsRewarded).gameObject.SetActive(value: true);
		List<RewardItem> packageItem = RewardTable.Instance.GetPackageItem(data.IntervalRewardPackageID);
		// Only the first item of the package is shown, as its icon and its amount.
		rewardIcon.Set(packageItem[0]);
		labelAmount.text = packageItem[0].VALUE.ToString();
	}

	/// <summary>
	/// Adds the height change to the widget's own height and keeps it centred. Example: a 40 px
	/// widget with default 30 and new 60 becomes 70 px.
	/// </summary>
	private void ResizeWidget(UIWidget widget, float defaultCellHeight, float cellHeight)
	{
		float x = widget.localSize.x;
		float num = widget.localSize.y + cellHeight - defaultCellHeight;
		widget.SetRect((0f - x) / 2f, (0f - num) / 2f, x, num);
	}

	/// <summary>
	/// The rewarded toggle follows the first argument.
	/// </summary>
	public void SetState(bool isClear, bool isOn)
	{
		((Component)clear).gameObject.SetActive(isClear);
		((Component)on).gameObject.SetActive(isOn);
		toggleIsRewarded.value = isClear;
	}
}
