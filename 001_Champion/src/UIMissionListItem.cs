/*
 * One row of the mission list. Init stores the mission ID and reward callback, then fills the
 * title, the first reward and the button state from the achievement table and AchievementManager.
 * Reward clicks forward the ID to the callback only while the mission can be completed. Clicking
 * an unrewarded row opens a collect popup for LeagueCount missions and a guide popup for other
 * types.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Rewards;
using Evdebex.Achievement;
using Evdebex.StringTable;
using Evdebex.GameItem;

public class UIMissionListItem : MonoBehaviour
{

	#region VARIABLE & PROPERTIES .....

	[SerializeField] UILabel _title;

	[SerializeField] UILabel _desc;

	[SerializeField] UILabel _rate;

	[SerializeField] UITexture _rewardTexture;

	[SerializeField] UILabel _rewardAmount;

	[SerializeField] UISprite _gloveRarity;

	[SerializeField] TCImageButton _button;

	[SerializeField] GameObject _rewarded;

	[SerializeField] GameObject _detail;

	[SerializeField] UISlider _slider;

	[SerializeField] GameObject _shadowSprite; //완료이미지

	Action<int> _onReward;

	public int achievementId
	{
		get;
		protected set;
	}

	/// <summary>
	/// Looked up again on each read; it yields null when the ID is not in the table.
	/// </summary>
	protected AchievementData achievementData
	{
		get
		{
			AchievementData achievementData = null;
			AchievementTable.Items.TryGetValue(achievementId, out achievementData);
			return achievementData;
		}
	}

	#endregion

	public void Init(int missionID, Action<int> OnReward)
	{
		achievementId = missionID;
		_onReward = OnReward;
		InitAchievementInfos();

		InitRewardInfos();
		InitRewardButton();
	}

	protected void InitAchievementInfos()
	{
		InitMissionTitle();
	}

	protected void InitMissionTitle()
	{
		string title = null;
		string failTitle = AchievementManager.GetTitleText(achievementId);
		// Repeat missions wrap the base title in the repeat-mission format; other types use it as
		// is.
		if (achievementData.missionType == MissionType.Repeat)
		{
			title = StringTable.Instance.Format("Common_RepeatMissionTitle", failTitle);
		}
		else
		{
			title = failTitle;
		}

		_title.text = title;
	}

	protected void InitRewardInfos()
	{
		// Only the first reward is shown; a null or empty list leaves the reward widgets
		// untouched.
		List<RewardItem> rewardList = achievementData.Rewards;
		if (rewardList == null || rewardList.Count == 0)
		{
			return;
		}

		_rewardTexture.Set(rewardList[0]);
		GearItemData gearData = GameItemTable.Instance.GetGear(rewardList[0].ID);
		// The rarity badge appears only when the reward ID resolves to gear data.
		_gloveRarity.gameObject.SetActive(gearData != null);
		if (gearData != null)
		{
			_gloveRarity.spriteName = gearData.GetRaritySpriteName();
			_gloveRarity.ResetAspectRatio();
		}

		_rewardAmount.text = StringTable.Instance.Format("Popup_MissionGuide_Volume_Color", rewardList[0].GetRewardText(false));
	}

	protected void InitRewardButton()
	{
		// A rewarded mission hides the button and shows the completion shadow. An unrewarded one
		// shows the button: enabled with the reward marker when completable, disabled with the
		// detail marker when not.
		bool isRewarded = MonoSingleton<AchievementManager>.instance.IsRewarded(achievementId);

		_button.gameObject.SetActive(!isRewarded);
		_shadowSprite.SetActive(isRewarded);

		if (!isRewarded)                           //보상수령
		{
			var canReward = MonoSingleton<AchievementManager>.instance.CanComplete(achievementId);

			_rewarded.SetActive(canReward);
			_detail.SetActive(!canReward);
			_button.isEnabled = canReward;
		}
	}

	public void OnRewardClick()
	{
		// Completion is checked again at click time, since the row's state may be stale.
		if (!MonoSingleton<AchievementManager>.instance.CanComplete(achievementId))
			return;

		if (_onReward != null)
			_onReward(achievementId);
	}

	public void OnDisableClick()
	{
		if (MonoSingleton<AchievementManager>.instance.IsRewarded(achievementId))
			return;
		
		if (achievementData.AchievementType == AchievementType.LeagueCount)
		{
			// The collect popup receives the achievement's tab and target value.
			Intent intent = new Intent();
			intent["COLLECT_TYPE"] = achievementData.Tab;
			intent["ACHIEVE_VALUE"] = achievementData.AchievementValue;
			UIPopupUtil.ShowPopup("UIMissionCollectPopup", intent, true);
		}
		else
		{
			ShowDisableGuidePopup(achievementData.AchievementType);
		}
	}

	private void ShowDisableGuidePopup(AchievementType type)
	{
		//스트링 테이블 달라지면 변경 요청
		string descKey = string.Format("Popup_MissionGuide_DetailInformation_Desc_{0}", type.ToString());

		UIPopupUtil.ShowCommonPopup(
			StringTable.Instance.GetItem("Popup_MissionGuide_DetailInformation_Title"),
			StringTable.Instance.GetItem(descKey));
	}

	private bool IsCurrentMin(Achievement achv)
	{
		if (achv == null) return false;

		// True for Rank achievements or any mission type other than Total; false for null.
		return achv.type == AchievementType.Rank || achv.data.missionType != MissionType.Total;
	}
}
