/*
 * Fills a horizontal row of reward cards, one per donation level starting at 1. Each card shows
 * the box that its level's reward package gives at the player's league tier grade. A card fills
 * its labels from the string table, gives each reward column one rate group of the box, sets two
 * column widths from whether columns 4 and 5 are active, then extends and realigns its layout
 * widgets. Only the card for the current donation level gets the enabled background. The scroll
 * panel then springs to that card, or to the first card for levels 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Evdebex.Box;
using Evdebex.Clan;
using Evdebex.Rewards;
using Evdebex.StringTable;


public class UIClanRewardScrollItem : MonoBehaviour
{
	[SerializeField] private GameObject _enableBG;
	[SerializeField] private GameObject _disableBG;
	[SerializeField] private UITexture _rewardBoxImg;
	[SerializeField] private UILabelHelper _labelTier;
	[SerializeField] private UIWidgetExtender _topgroupwidget;
	[SerializeField] private UIWidgetAligner _widgetAligner;
	[SerializeField] private UILabelHelper _labelItemCount;
	[SerializeField] private UILabelHelper _donateLabel;
	[SerializeField] private UILabelHelper _heartLabel;
	[SerializeField] private UILabelHelper _labelName; // '뭐뭐' Box
	[SerializeField] private List<UITimeBoxRewardColumn> listReward = new List<UITimeBoxRewardColumn>();

	private const int HEIGHT_TOPGROUP = 114; //기본 Height

	public void SetContentUI(BoxData boxData, int donateLv)
	{
		_labelTier.DoRefresh(StringTable.Instance.GetItem(boxData.BoxTier));
		_labelName.DoRefresh(StringTable.Instance.GetItem(boxData.BoxName));
		_labelItemCount.DoRefresh(StringTable.Instance.GetItem(boxData.Info_Title_Pcs));
		_rewardBoxImg.SetTexture(boxData.BoxImage);
	
		// String ids are built from the level; for example, level 3 gives
		// Popup_HappyBoxForDonationLvl_InfoLv3_LV.
		_donateLabel.SetTextWithId(string.Format("Popup_HappyBoxForDonationLvl_InfoLv{0}_LV", donateLv));
		_heartLabel.SetTextWithId(string.Format("Popup_HappyBoxForDonationLvl_InfoLv{0}_SWP", donateLv));
	

        if (boxData != null)
        {
            for (int i = 0; i < listReward.Count; ++i)
			{
				UITimeBoxRewardColumn column = listReward[i];
                // Column i shows rate group i of the box.
                column.SetRewardColumn(boxData.GetRateGroup(i));
            }

            // Column 1 takes the MAX width when column 4 is active in the hierarchy and MIN
            // otherwise; column 2 pairs with column 5 the same way. Both checks run after the
            // loop, so they see every column after it has been set.
            listReward[1].SetLabelValWidth(listReward[4].gameObject.activeInHierarchy == true ? UITimeBoxRewardColumn.WidthPreset.MAX : UITimeBoxRewardColumn.WidthPreset.MIN);
			listReward[2].SetLabelValWidth(listReward[5].gameObject.activeInHierarchy == true ? UITimeBoxRewardColumn.WidthPreset.MAX : UITimeBoxRewardColumn.WidthPreset.MIN);
        }

        if (_topgroupwidget != null)
        {
           _topgroupwidget.Extend();
        }                

        if (_widgetAligner != null)
        {
           _widgetAligner.Align();
        }
	}

	public void SetBackGround(bool active)
	{
		_enableBG.SetActive(active);
		_disableBG.SetActive(!active);
	}
}
  
public class UIClanRewardScrollPopup : UIPopupActivity
{
	[SerializeField] private List<UIClanRewardScrollItem> listObject;
	[SerializeField] private UIScrollView scrollView;


	public override void OnCreate(Intent it)
	{
		int donateLv = ClanRewardTable.Instance.GetDonationLevel(MonoSingleton<ClanManager>.instance.clanInfo.DonationPoint);
		int donationLevelReward = 0;
		List<RewardItem> itmeList = null;
		BoxData boxData = null;

		for (int i = 0; i < listObject.Count; i++)
		{
			// Card i is for level i+1. Its package id depends on that level and the player's tier
			// grade, and only the first item of the package is looked up as the box.
			donationLevelReward = ClanRewardTable.Instance.GetDonationLevelReward(i + 1, MonoSingleton<DivisionLeagueManager>.instance.myTierGrade);
			itmeList = RewardTable.Instance.GetPackageItem(donationLevelReward);
			boxData = BoxTable.Instance.GetBoxData(itmeList[0].ID);
			listObject[i].SetContentUI(boxData, i + 1);    

			// Only the card at index donateLv-1 is highlighted, so level 0 highlights none.
			listObject[i].SetBackGround(donateLv - 1 == i);
		
		}		

		// Levels 0 and 1 both scroll to card 1; any other level N scrolls to card N.
		if (donateLv == 0 || donateLv == 1)
		{
			AutoScroll(1);
		}
		else
		{
			AutoScroll(donateLv);
		}
	}

	private void AutoScroll(int index)
	{
		// i counts from 1 to match the 1-based level, so an index past the last card moves
		// nothing.
		int i = 1;
		foreach (UIClanRewardScrollItem data in listObject)
		{
			if (i == index)
			{
				// Springing the panel to the negative of the card's local x brings that card to
				// the panel's origin, with strength 20.
				float xPos = data.transform.localPosition.x * -1;
				SpringPanel.Begin(scrollView.gameObject, new Vector3(xPos, 0, 0), 20);
			}
			i++;
		}
	}

	public override void OnClose()
	{
	}
}
