/*
 * Shows the final standings of a closed division league: a recycling list of ranked entries, the
 * player's grade tier, and a reward icon, then scrolls toward the player's row. The ranking and
 * reward arrive in the intent, and Backup writes them back so the popup can be rebuilt from its
 * own intent. Without a ranking in the intent, OnCreate returns before building anything.
 */
using UnityEngine;

using Evdebex;
using Evdebex.DivisionLeague;
using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.StringTable;

using Champion;
using System.Collections.Generic;

using TelteRex;

public class UILeagueClosedPopup : UIPopupActivity
{
	#region Inspector members
	[SerializeField]
	private UILabel grade;
	[SerializeField]
	private UIRecyclingScrollView scrollView;
	#endregion

	#region Private members
	private DivisionRanking prevRanking = null;
	private List<RewardItem> prevReward = null;
	[SerializeField]
	private Transform _commonRewardIconPos;   // 보상 정보 생성 위치

	private Vector3 panelCenter = Vector3.zero;

	/// <summary>
	/// Row index to scroll to; -1 means it is derived from the player's rank.
	/// </summary>
	private int selectIndex = -1;
	#endregion

	#region Public methods
	public override void OnCreate(Intent it)
	{
		prevRanking = it["DIVISION_RANKING"] as DivisionRanking;
		prevReward = it["DIVISION_REWARD"] as List<RewardItem>;
		if(it.Contains("SELECT_INDEX")) {
			selectIndex = (int)it["SELECT_INDEX"];
		}
		
		if(prevRanking == null) {
			return;
		}
		CreateRankingList();
			
		if(prevRanking != null && prevRanking.MyData != null) {
			string gradeKey = string.Format("Common_ChampionGradeLevel_{0}", prevRanking.MyData.DIVISION);
			grade.text = StringTable.Instance.Format("Popup_WeeklyRewardGuide_RewardsInfo_BoxTier", StringTable.Instance.GetItem(gradeKey));

			List<RewardItem> reward = null;
			// From week 2 on, the reward is looked up for the previous week by the player's
			// division and rank; before that, the reward passed in the intent is shown.
			if(Constants.CurWeekIdx - 1 >= 1)
			{
				reward = DivisionLeagueTable.Instance.GetRewardItem(Constants.CurWeekIdx - 1, prevRanking.MyData.DIVISION, prevRanking.MyRank, 0, false);
				
				if(reward != null && reward.Count > 0) {
					// 보상 표시
					CreateCommonRewardIcon(reward);
				}
			}
			else
			{
				if(prevReward != null && prevReward.Count > 0) {
					// 보상 표시
					CreateCommonRewardIcon(prevReward);
				}
			}
			
			// After the scroll finishes, the view is pulled back within bounds, and the panels are
			// refreshed so the new content is drawn.
			scrollView.AutoScroll(GetSelectIndex(), float.MaxValue, delegate () {
				scrollView.RestrictWithinBounds(true);
			});
			foreach(UIPanel panel in GetComponentsInChildren<UIPanel>()) {
				panel.Refresh();
			}
		}
		MaldivesBase<MaldivesMailPost>.Instance.Invalidate();
	}

	// 보상 정보 생성
	void CreateCommonRewardIcon(List<RewardItem> data)
	{
		if(data != null)
		{
			// The icon prefab is instantiated only once under the anchor; later calls reuse the
			// first child and just reinitialize it with the new rewards.
			if(_commonRewardIconPos.transform.childCount == 0)
			{
				string assetPath = string.Format("Prefabs/UI/UIItems/CommonRewardIcon");
				GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(assetPath)) as GameObject;
				UICommonRewardIcon icon = obj.GetComponent<UICommonRewardIcon>();
				if(icon != null)
				{
					icon.Init(data);
				}
				// Local rotation, position and scale are reset after parenting so the icon sits
				// exactly at the anchor.
				obj.transform.SetParent(_commonRewardIconPos.transform);
				obj.transform.localEulerAngles = Vector3.zero;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
			}
			else
			{
				UICommonRewardIcon icon = _commonRewardIconPos.GetChild(0).GetComponent<UICommonRewardIcon>();
				if(icon != null)
				{
					icon.Init(data);
				}
			}
		}
	}
	
	public override void OnClose()
	{

	}

	public override void OnCancel()
	{
		base.OnCancel();
	}

	public override void OnUpdate()
	{
	}
	
	public override Intent Backup()
	{
		Intent intent = base.Backup();
		intent["DIVISION_RANKING"] = prevRanking;
		intent["DIVISION_REWARD"] = prevReward;
		return intent;
	}
	#endregion
	
	#region Private methods
	// 리스팅
	void CreateRankingList()
	{
		// The recycling view asks for rows by index, and each row gets rank index + 1, e.g. index
		// 0 is shown as rank 1.
		scrollView.Initialization(prevRanking.Count, delegate (UIRecyclingListItem item, int index)
		{
			if(item != null && item.target != null)
			{
				UILeagueClosePopupListItem listitem = item.target.GetComponent<UILeagueClosePopupListItem>();
				if(listitem != null)
				{
					TCRankingProfile profile = DivisionLeagueManager.TranslateRankingProfile(index + 1, prevRanking[index]);
					listitem.InitListItem(profile, this, scrollView, index);
				}
			}
		});
	}
	// 유저 리스팅
	public void OnUserClick(long memberIdx)
	{
		// 이동 모멘텀이 없을 때만 클릭되게 처리
		if(scrollView != null)
		{
			// 스크롤이 움직이는 중에는 패널을 이동하지 않는다
			if(scrollView.currentMomentum.Equals(Vector3.zero))
			{
				// 사전로드 중일때는 처리 하지 않는다.
				if(!UIPanelManager.instance.isBringing)
				{
					// The profile panel is opened before this popup is closed.
					UIPanelManager.ShowProfilePanel(memberIdx);
					UIPopupManager.instance.ClosePopup();
				}
			}
		}
	}

	private int GetSelectIndex()
	{
		// Without a given index, the view aims two rows above the player's row, so rank 10 gives
		// index 7; ranks 1 and 2 map straight to index 0 and 1.
		if(prevRanking.MyRank > 2) {
			return selectIndex >= 0 ? selectIndex : 
				prevRanking.MyRank - 1 - 2;
		} else {
			return selectIndex >= 0 ? selectIndex : 
				prevRanking.MyRank - 1;
		}
	}
	#endregion
}
