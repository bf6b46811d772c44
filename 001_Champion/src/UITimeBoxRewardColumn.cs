/*
 * One reward column in a box's reward list. SetRewardColumn shows the column, fills its sprite and
 * its kind and amount labels from string table ids in the group data, and hides the column when
 * the amount text ends up empty.
 */
using UnityEngine;

using System;

using Evdebex;
using Evdebex.Box;
using Evdebex.StringTable;
using Evdebex.Xml;

using Champion;
using Champion.UI;
using Champion.Util;


public class UITimeBoxRewardColumn : MonoBehaviour
{
	[SerializeField] private UISprite imgReward;
	[SerializeField] private UILabelHelper labelReward;
	[SerializeField] private UILabelHelper labelRewardVal;

	public enum WidthPreset
	{
		Single, Double, DEFAULT, DEFAULT_WIDTH, MAX, MIN, ONLY_ONE, SMALL_WIDTH
	}

	/// <summary>Column places of a box's reward list: the secret and legend rows' first and fourth columns (three places apart).</summary>
	public enum SlotEnum
	{
		SECRET0 = 1, LEGEND0 = 2, SECRET3 = 4, LEGEND3 = 5
	}

	/// <summary>
	/// Only Double (520) and Single (260) change the first label's width; every other preset leaves
	/// it unchanged.
	/// </summary>
	public void SetLabelValWidth(WidthPreset preset)
	{
		switch (preset)
		{
			case WidthPreset.Double:
				labelRewardVal.Labels[0].width = 520;
				break;

			case WidthPreset.Single:
				labelRewardVal.Labels[0].width = 260;
				break;
		}
	}

	public void SetRewardColumn(BoxRateGroupData groupData)
	{
		// Shown first, so null data leaves the column visible with its previous contents.
		gameObject.SetActive(true);

		if (groupData == null)
		{
			return;
		}

		if (imgReward != null)
		{
			imgReward.spriteName = groupData.image;
		}
		if (labelReward != null)
		{
			string kind = string.Empty;
			// An empty id yields an empty label rather than a table lookup.
			if (!String.IsNullOrEmpty(groupData.kindId))
			{
				kind = BaseStringTable.Instance.GetItem(groupData.kindId);
			}
			labelReward.DoRefresh(kind);
		}
		if (labelRewardVal != null)
		{
			string amount = string.Empty;
			if (!String.IsNullOrEmpty(groupData.amountId))
			{
				amount = BaseStringTable.Instance.GetItem(groupData.amountId);
			}
			labelRewardVal.DoRefresh(amount);

			// Visibility follows the label's final text; when the amount label is unassigned, the
			// column stays shown.
			gameObject.SetActive(!String.IsNullOrEmpty(labelRewardVal.Text));
		}
	}
}
