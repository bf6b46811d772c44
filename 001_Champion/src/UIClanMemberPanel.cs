/*
 * Shows one of two views when the panel is entered: a clan-member view or a no-clan view, chosen
 * by the player's clan index. OnEnter first loads the clan league ranking if ClanManager has no
 * division info, then runs InitClanMemberPanel. That picks InitMember or InitNoneMember and
 * refreshes the mail, friend, mission and gold-shield indicators. Both child views receive this
 * panel through Initialization, and the no-clan view later calls InitMember on it. The
 * extra-income countdown is redrawn every 30 seconds from Update, and the shield label on every
 * FixedUpdate. OnRemoteRefresh reruns all indicator refreshes while the panel is active.
 */
using UnityEngine;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Clan;
using Evdebex.ExtraIncome;
using Assets.Scripts.Maldives_PH2;
using TelteRex;


public class UIClanMemberPanel : UIPanelActivity
{
	[SerializeField] private UIClanNoneMember noneMemberParent;
	[SerializeField] private UIClanMember memberParent;

	[SerializeField] private TCImageButton clanInfoBtn;
	[SerializeField] private TCImageButton trainingBtn;
	[SerializeField] private TCImageButton skillBtn;
	[SerializeField] private TCImageButton gloveBtn;
	[SerializeField] private TCImageButton costumeBtn;
	[SerializeField] private TCImageButton shopBtn;

	[SerializeField] private UISprite _extraIncomeSprite;
	[SerializeField] private Animation _extraIncomeAnimation;
	[SerializeField] private UILabel _extraIncomeRemainTime;

	[SerializeField] private UISprite _goldProtectSprite;
	[SerializeField] private UILabel _goldProtectLabel;

	[SerializeField] private GameObject noteNoticeIcon;
	[SerializeField] private GameObject missionNoticeIcon;
	[SerializeField] private GameObject friendNoticeIcon;
	[SerializeField] private GameObject extraIncomeNoticeIcon;

	/// <summary>
	/// Refresh interval for the extra-income countdown; Update compares refreshDeltaTime against
	/// its 30 seconds.
	/// </summary>
	private readonly System.TimeSpan refreshTerm = new System.TimeSpan(0, 0, 30);
	/// <summary>
	/// Seconds accumulated toward the next countdown refresh; OnEnable seeds it so refreshes land
	/// when the remaining time is a multiple of 30 seconds.
	/// </summary>
	private float refreshDeltaTime = 0f;

	public override void OnEnter()
	{
		// A null division info is treated as the league ranking not being loaded yet, so the panel
		// contents are set up only once the ranking request's callback runs.
		if (MonoSingleton<ClanManager>.instance.clanDivisionInfo == null)
		{
			MonoSingleton<ClanManager>.instance.RefreshClanLeagueRanking(InitClanMemberPanel);
		}
		else
		{
			InitClanMemberPanel();
		}
	}

	private void InitClanMemberPanel()
	{
		// A positive ClanIdx means the player is in a clan. If PCDataManager is not available,
		// neither view is set up, but the indicator refreshes and the war tab reset below still
		// run.
		if (MonoSingleton<PCDataManager>.available)
		{
			if (MonoSingleton<PCDataManager>.instance.ClanIdx > 0)
			{
				InitMember();
			}
			else
			{
				InitNoneMember();
			}
		}

		RefreshFriendCount();
		RefreshGoldProtect();
		RefreshMailCount();
		RefreshMissionIcon();

		MonoSingleton<ClanManager>.instance.lastWarTabIdx = 0;
	}

	private void OnEnable()
	{
		RefreshExtraIncomeRemainTime();

		if (MonoSingleton<PCDataManager>.available)
		{
			// Starts the timer so the next refresh comes remaining % 30 seconds from now. For 95 s
			// remaining, 95 % 30 = 5, so the timer starts at 25 and Update refreshes after 5 more
			// seconds, at 90 s remaining.
			refreshDeltaTime = Mathf.Max(0, (float)(refreshTerm.TotalSeconds - (MonoSingleton<PCDataManager>.instance.ExtraIncomeRemainTime.TotalSeconds % refreshTerm.TotalSeconds)));
		}
	}

	public void InitNoneMember()
	{
		noneMemberParent.gameObject.SetActive(true);
		memberParent.gameObject.SetActive(false);

		// These three buttons are disabled only when the player has no clan, and OnOpenClanMenu
		// re-enables them; the skill, costume and shop buttons are left as they are.
		if (MonoSingleton<PCDataManager>.instance.ClanIdx <= 0)
		{
			clanInfoBtn.SetEnableImageButton(false);
			trainingBtn.SetEnableImageButton(false);
			gloveBtn.SetEnableImageButton(false);
		}

		noneMemberParent.Initialization(this);
	}

	public void InitMember()
	{
		if (MonoSingleton<PCDataManager>.instance.ClanIdx > 0)
		{
			// The switch to the member view waits for the clan info request; on failure the panel
			// keeps whatever view it showed before.
			MonoSingleton<ClanManager>.instance.GetMyClanInfo(MonoSingleton<PCDataManager>.instance.ClanIdx, (info_result, info, members, matchingInfo, stampInfo, skillSlotInfoList, clanSkillItems) =>
			{
				if (info_result.isSuccess)
				{
					OnOpenClanMenu();
				}
			});
		}
	}

	private void OnOpenClanMenu()
	{
		noneMemberParent.gameObject.SetActive(false);
		memberParent.gameObject.SetActive(true);

		clanInfoBtn.SetEnableImageButton(true);

		trainingBtn.SetEnableImageButton(true);
		gloveBtn.SetEnableImageButton(true);

		memberParent.Initialization(this);
	}

	public void GetClanProfileInfo(long clanIdx)
	{
		// For the player's own clan with no inventory cached, the inventory is fetched before the
		// profile. The profile request runs whatever the inventory result, and only a successful
		// profile changes the game mode.
		if (MonoSingleton<ClanManager>.instance.ClanIdx == clanIdx && MonoSingleton<ClanManager>.instance.myClanInventory == null)
		{
			MonoSingleton<ClanManager>.instance.GetClanInventory((result, inventory) =>
			{
				MonoSingleton<ClanManager>.instance.GetClanProfileInfo(clanIdx, (info_result, profileInfo) =>
				{
					if (info_result.isSuccess)
					{
						MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanProfileMode);
					}
				});
			});
		}
		else
		{
			MonoSingleton<ClanManager>.instance.GetClanProfileInfo(clanIdx, (info_result, profileInfo) =>
			{
				if (info_result.isSuccess)
				{
					MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanProfileMode);
				}
			});
		}
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	public void OnClanInfoClick()
	{
		UIPanelManager.ShowProfilePanel(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
	}

	public void OnTrainingClick()
	{
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.Training);
	}

	public void OnSkillClick()
	{
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillShopMode);
	}

	public void OnGloveClick()
	{
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShowGloveShop);
	}

	public void OnCostumeClick()
	{
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShowCostumeShop);
	}

	public void OnShopClick()
	{
		UIPanelManager.ShowInAppPurchase();
	}

	public void OnNoteClick()
	{
		UIPopupUtil.ShowPopup("MailPopup");
	}

	public void OnFriendClick()
	{
		UIPopupUtil.ShowPopup("FriendListPopup");
	}

	public void OnMissionClick()
	{
		UIPopupUtil.ShowPopup("UIMissionPopup");
	}

	public void OnShieldProtectClick()
	{
		// Sets the shared goods selection before opening the consumable purchase panel.
		UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.SHIELD;
		UIPanelManager.ShowInAppPurchase((int)IAP_PANEL_TYPE.CONSUME);
	}

	public void OnExtraIncomeClick()
	{
		// When no reward is available, the click is refused with a sound and the button animation,
		// and no request is sent.
		if (MonoSingleton<PCDataManager>.instance.CanExtraIncome == false)
		{
			AudioController.Play("UI_Button_Refuse");
			_extraIncomeAnimation.Play();
			return;
		}

		MonoSingleton<PCDataManager>.instance.GetExraIncomeReward(
			(result, reward_data) =>
			{
				// On success, the reward popup gets the reward data and the Gold income type, and
				// then the achievement checks run.
				if (result.isSuccess)
				{
					Intent intent = new Intent();
					intent["SELECTED_ITEM_DATA"] = reward_data;
					intent["EXTRA_INCOME_TYPE"] = eIncomePopupType.Gold;

					UIPopupUtil.ShowPopup("ExtraIncomeRewardPopup", intent);
					AchievementManager.OnEtcUpdate();
					AchievementManager.OnAlways();
				}
			});
	}

	void Update()
	{
		// The timer does not advance while any popup is showing, so the countdown refresh is
		// delayed by the time the popup stays on screen.
		if (MonoSingleton<UIPopupManager>.instance.showing)
		{
			return;
		}

		refreshDeltaTime += Time.deltaTime;

		if (refreshDeltaTime > refreshTerm.TotalSeconds)
		{
			RefreshExtraIncomeRemainTime();

			refreshDeltaTime = 0;
		}
	}

	void FixedUpdate()
	{
		// The shield label and tint are rebuilt on every physics step, independent of the
		// 30-second countdown timer.
		RefreshGoldProtect();
	}

	[MaldivesService(eMaldivesService.OnRefresh)]
	public void OnRemoteRefresh()
	{
		// Skips the refresh while the panel object is inactive; OnEnter and OnEnable update the
		// indicators when it is shown again.
		if (gameObject.activeSelf == false)
		{
			return;
		}

		RefreshMailCount();
		RefreshFriendCount();
		RefreshMissionIcon();
		RefreshGoldProtect();
		RefreshExtraIncomeRemainTime();
	}

	private void RefreshMailCount()
	{
		if (MaldivesMailPost.Available)
		{
			noteNoticeIcon.SetActive(MaldivesMailPost.Instance.MailCount > 0);
		}
	}

	private void RefreshFriendCount()
	{
		if (friendNoticeIcon == null)
		{
			return;
		}

		bool bFriendPointMail = false;

		// The friend icon shows only when there is pending friend-point mail; if the mail service
		// is not available, the icon is hidden.
		if (MaldivesMailPost.Available && 0 < MaldivesMailPost.Instance.FriendPointMailCount)
		{
			bFriendPointMail = true;
		}

		friendNoticeIcon.SetActive(bFriendPointMail);
	}

	private void RefreshMissionIcon()
	{
		if (MonoSingleton<AchievementManager>.available)
		{
			bool isCompleteMission = MonoSingleton<AchievementManager>.instance.IsExistCompleteMission();
			missionNoticeIcon.SetActive(isCompleteMission);
		}
	}

	private void RefreshGoldProtect()
	{
		bool bProtecting = MonoSingleton<PCDataManager>.instance.IsGoldProtect;
		string ret = Evdebex.StringTable.StringTable.Instance.GetItem("Scene_Main_GoldShield_TimeOffGuide");

		// Defaults to the time-off guide in gray; only active protection with more than zero
		// seconds left switches to the white countdown text.
		Color retColor = Color.gray;

		if (bProtecting)
		{
			System.TimeSpan remainTime = MonoSingleton<PCDataManager>.instance.GoldProtectRemainTime;

			if (remainTime.TotalSeconds > 0.0d)
			{
				ret = MarlboroExtension.GetShieldRemainTimeString(remainTime, "Scene_Main_Shield_RemainTime");
				retColor = Color.white;
			}
		}

		_goldProtectSprite.color = retColor;
		_goldProtectLabel.text = ret;
	}

	private void RefreshExtraIncomeRemainTime()
	{
		System.TimeSpan resultTime = MonoSingleton<PCDataManager>.instance.ExtraIncomeRemainTime;

		// The icon and tint follow CanExtraIncome alone, so they can disagree with the text below,
		// which is derived from the remaining time.
		extraIncomeNoticeIcon.SetActive(MonoSingleton<PCDataManager>.instance.CanExtraIncome);

		_extraIncomeSprite.color = MonoSingleton<PCDataManager>.instance.CanExtraIncome ? Color.white : Color.grey;

		// A next income time of DateTime.MaxValue is shown as an error marker instead of a
		// countdown.
		if (MonoSingleton<PCDataManager>.instance.NextExtraIncomeTime == System.DateTime.MaxValue)
		{
			_extraIncomeRemainTime.text = "[ERROR]";
		}
		else if (resultTime.TotalSeconds <= 0.0d)
		{
			// Zero or negative remaining time shows the done text.
			_extraIncomeRemainTime.text = Evdebex.StringTable.StringTable.Instance.GetItem("ExtraIncome_Time_Done");
		}
		else
		{
			_extraIncomeRemainTime.text = MarlboroExtension.GetExtraIncomeRemainTimeString(resultTime);
		}
	}
}
