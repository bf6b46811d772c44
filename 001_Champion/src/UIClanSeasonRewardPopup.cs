/*
 * Shows the clan's season reward for the stored season id and rank. It sets both labels, then
 * creates one grid entry for each of the three reward slots that has a non-empty image path. Each
 * entry is a clone of the template item, filled with the slot's localized string and a texture
 * loaded from Resources. The mark object passed under END_EVENT is kept so that claiming can hide
 * it. Claiming sends the request, clears the local HasSeasonReward flag right after the call,
 * refreshes the notification icon and closes the popup.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Evdebex.Clan;
using Evdebex.Xml;
using Evdebex.Box;
using Evdebex.StringTable;

public class UIClanSeasonRewardPopup : UIPopupActivity
{

	[SerializeField] private UILabelHelper _labelTitle;
	[SerializeField] private UILabelHelper _labelRank;
	[SerializeField] private UIGrid _grid;
	[SerializeField] private GameObject _rewardItem;

	private GameObject _seasonRewardMark;

	public override void OnCreate(Intent it)
	{
		int cycleId = MonoSingleton<ClanManager>.instance.clanRewardInfo.SeasonId;
		int rank = MonoSingleton<ClanManager>.instance.clanRewardInfo.SeasonRank;
        
        _labelTitle.DoRefresh(cycleId);
		_labelRank.DoRefresh(rank);

		var data = ClanRewardTable.Instance.GetSeasonReward(cycleId, rank);
		GameObject rewardObj = null; 

		if (!string.IsNullOrEmpty(data.RewardImg1))
		{
			rewardObj = GameObject.Instantiate(_rewardItem);
			rewardObj.GetComponent<UIClanSeasonRewardItem>().SetData(
				StringTable.Instance.GetItem(data.RewardString1), Resources.Load(data.RewardImg1) as Texture);
			rewardObj.SetActive(true);
			// SetParent keeps the world transform by default, so local scale and position are
			// reset afterwards.
			rewardObj.transform.SetParent(_grid.transform);
			rewardObj.transform.localScale = Vector3.one;
			rewardObj.transform.localPosition = Vector3.zero;
		}

		if (!string.IsNullOrEmpty(data.RewardImg2))
		{
			rewardObj = GameObject.Instantiate(_rewardItem);
			rewardObj.GetComponent<UIClanSeasonRewardItem>().SetData(
				StringTable.Instance.GetItem(data.RewardString2), Resources.Load(data.RewardImg2) as Texture);
			rewardObj.SetActive(true);
			rewardObj.transform.SetParent(_grid.transform);
			rewardObj.transform.localScale = Vector3.one;
			rewardObj.transform.localPosition = Vector3.zero;
		}

		if (!string.IsNullOrEmpty(data.RewardImg3))
		{
			rewardObj = GameObject.Instantiate(_rewardItem);
			rewardObj.GetComponent<UIClanSeasonRewardItem>().SetData(
				StringTable.Instance.GetItem(data.RewardString3), Resources.Load(data.RewardImg3) as Texture);
			rewardObj.SetActive(true);
			rewardObj.transform.SetParent(_grid.transform);
			rewardObj.transform.localScale = Vector3.one;
			rewardObj.transform.localPosition = Vector3.zero;
        }

		// Reposition runs once after all slots are added and lays out whichever of the three were
		// created.
		_grid.Reposition();

		// The "as" cast leaves the field null unless a GameObject is passed under END_EVENT, and
		// claiming then skips the hide.
		_seasonRewardMark = it["END_EVENT"] as GameObject;
	}

	public void OnGetSeasonRewardItem()
	{
		MonoSingleton<ClanManager>.instance.RequestGetSeasonReward();
		MonoSingleton<ClanManager>.instance.clanRewardInfo.HasSeasonReward = false;
		UIClanNotificationIcon.Refresh();
		if (_seasonRewardMark != null)
		{
			_seasonRewardMark.SetActive(false);
		}
		
		base.OnCancel();
	}

	public override void OnCancel()
	{
		base.OnCancel();
	}

	public override void OnClose()
	{
		
	}
}
