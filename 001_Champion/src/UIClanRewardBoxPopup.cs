/*
 * Shows the daily clan reward box for the player's league tier. OnCreate maps myTierGrade to a
 * clan reward id, reads that package's items and uses the first item's ID as the box to display.
 * The box tier, image, name and piece count fill the header, and each reward column gets the rate
 * group matching its position. The aligner lays the widgets out last.
 */
using System.Collections.Generic;
using Evdebex.Box;
using Evdebex.Clan;
using Evdebex.Rewards;
using Evdebex.Shop;
using Evdebex.Xml;
using UnityEngine;

public class UIClanRewardBoxPopup : UIPopupActivity
{
	[SerializeField]
	private UITexture rewardBoxImg;

	[SerializeField]
	private UILabelHelper labelTier;

	[SerializeField]
	private UILabelHelper labelBoxName;

	[SerializeField]
	private UILabelHelper labelItemCount;

	[SerializeField] 
	private UIWidgetAligner uiAligner;

	[SerializeField]
	private List<UITimeBoxRewardColumn> listReward = new List<UITimeBoxRewardColumn>();

	public override void OnCreate(Intent it)
	{
		int clan_reward_id = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
			.Instance
			.GetDailyClanReward(MonoSingleton<DivisionLeagueManager>.instance.myTierGrade);

		List<RewardItem> packageItem = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>
			.Instance
			.GetPackageItem(clan_reward_id);

		BoxData boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>
			.Instance
			.GetBoxData(packageItem[0].ID);

		labelTier.SetTextWithId(boxData.BoxTier);
		Champion.UI.UITextureExtension.SetTexture(rewardBoxImg, boxData.BoxImage);
		labelBoxName.DoRefresh(BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(boxData.BoxName));
		
		labelItemCount.SetTextWithId(boxData.Info_Title_Pcs);
		
		if (boxData != null)
		{
			for (int i = 0; i < listReward.Count; i++)
			{
				// Column i shows rate group i, so the order of listReward must follow the rate
				// groups.
				listReward[i].SetRewardColumn(boxData.GetRateGroup(i));
			}

			// 여러개 표기 되는 column은 좌우 최대치가 달라서 별도 설정
			listReward[(int) UITimeBoxRewardColumn.SlotEnum.SECRET0]
				.SetLabelValWidth(listReward[(int)UITimeBoxRewardColumn.SlotEnum.SECRET3].gameObject.activeInHierarchy
					? UITimeBoxRewardColumn.WidthPreset.DEFAULT
					: UITimeBoxRewardColumn.WidthPreset.ONLY_ONE);
			
			// LEGEND0 gets the same treatment, switching to ONLY_ONE when LEGEND3 is inactive.
			listReward[(int)UITimeBoxRewardColumn.SlotEnum.LEGEND0]
				.SetLabelValWidth(listReward[(int)UITimeBoxRewardColumn.SlotEnum.LEGEND3].gameObject.activeInHierarchy
					? UITimeBoxRewardColumn.WidthPreset.DEFAULT
					: UITimeBoxRewardColumn.WidthPreset.ONLY_ONE);
		}
		
		// Alignment runs after every column is set, because their active states and widths feed
		// the layout.
		uiAligner.Align();
	}

	public override void OnCancel()
	{
		base.OnCancel();
	}

	public override void OnClose()
	{
	}
}
