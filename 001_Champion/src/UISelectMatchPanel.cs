/*
 * Drives the match selection screen. It shows which leagues are unlocked, the champion grade and
 * event league schedule texts, and the mail and mission badges, and it routes button clicks to
 * game modes, popups and the in-app purchase panel. OnEnter computes the two lock flags first,
 * because the label, bonus and icon refreshes read them. Remote refreshes update only the labels
 * and badges, not the locks or event league info. After a week change with a previous award
 * available, a guide popup appears once, and confirming it calls
 * TelteRexController.Instance.Restart.
 */
using UnityEngine;
using NorveVan;
using TelteRex;
using Evdebex;
using Evdebex.StringTable;
using Evdebex.DivisionLeague;
using Champion.Game;
using Evdebex.EventLeague;

public class UISelectMatchPanel : UIPanelActivity
{
    [SerializeField]
    private UILabel _championDesc;

    [SerializeField]
    private GameObject _championLocked;

    [SerializeField]
    private GameObject _championUnlocked;

    [SerializeField]
    private GameObject _eventLeagueLocked;

    [SerializeField]
    private GameObject _eventLeagueUnlocked;

    [SerializeField]
    private GameObject noteNoticeObject;
    
    [SerializeField]
    private GameObject missionNoticeObject;

    [SerializeField]
    UISlideLabel _championInfo;

    [SerializeField]
    UISlideLabel _eventLeagueInfo;

    [SerializeField]
    GameObject _championBonusObject;

    [SerializeField]
    GameObject _eventLeagueBonusObject;

    [SerializeField]
    Color _eventLeagueIconUnlockColor = Color.gray;

    [SerializeField]
    UITexture _eventLeagueIcon;

    [SerializeField]
    UITexture _eventLeaguePressIcon;

    [SerializeField]
    UILabelHelper _eventLeagueTitle;

    [SerializeField]
    string _eventLeagueDefaultImage;

    /// <summary>
    /// Set by initLockedSetting from the content unlock keys and read by the refresh methods.
    /// </summary>
    bool isLockedChampion = false;
    bool isLockedEventLeague = false;

    public override void OnEnter()
    {
        base.OnEnter();

        // Must run before the refreshes below, which branch on the lock flags.
        initLockedSetting();
        RefreshMatchLabels();
        RefreshMailCount();
        RefreshMissionIcon();

        ChampionInfoRefresh();
        EventLeagueInfoRefresh();

        GameResultMode mode = (GameResultMode)MonoSingleton<GameManager>.instance.FindModeByType(GameType.GameResult);
        // The mode is looked up by type and may be absent. isWeekChanged is cleared before the
        // popup opens, so the guide appears only once per change.
        if (mode != null && mode.isWeekChanged && MonoSingleton<DivisionLeagueManager>.instance.IsPossiblePrevAward)
        {
            mode.isWeekChanged = false;
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_LeagueResetGuide_Title"), StringTable.Instance.GetItem("Popup_LeagueResetGuide_Desc"), true, delegate
            {
                TelteRexController.Instance.Restart();
            });
        }
    }


    private void initLockedSetting()
    {
        // A mode counts as locked when ContentsUnlock does not report its key as unlocked.
        isLockedChampion = !ContentsUnlock.IsUnlock("LeaguePlayerSearch");
        isLockedEventLeague = !ContentsUnlock.IsUnlock("EventDifficultySelectMode");

        // Each locked/unlocked pair shows exactly one of its two objects.
        _championLocked.SetActive(isLockedChampion);
        _championUnlocked.SetActive(!isLockedChampion);

        _eventLeagueLocked.SetActive(isLockedEventLeague);
        _eventLeagueUnlocked.SetActive(!isLockedEventLeague);
    }

    public void EventLeagueInfoRefresh()
    {
        // Selecting first makes selectedEventLeagueInfo current; it is read here and by the three
        // Get helpers below.
        MonoSingleton<EventLeagueManager>.instance.SelectEventLeagueIdx();

        EventLeagueInfo info = MonoSingleton<EventLeagueManager>.instance.selectedEventLeagueInfo;

        // The bonus marker needs both a running event league and an unlocked mode.
        bool isContinue = info != null && !isLockedEventLeague;
        _eventLeagueBonusObject.SetActive(isContinue);

        if (info != null)
        {
            string key = "Scene_Main_Button_EventLeagueDesc_EndSchedule";
            // The remaining time is formatted into the schedule text. With no event league, the
            // waiting guide is set as static text instead.
            string langText = StringTable.Instance.Format(key, MonoSingleton<EventLeagueManager>.instance.remainTimeString);
            _eventLeagueInfo.StartLabelAction(langText);
        }
        else
        {
            _eventLeagueInfo.Text = StringTable.Instance.GetItem("Scene_Main_Button_EventLeague_WaitingGuide");
        }

        string name = GetEventLeagueImage();
        _eventLeagueIcon.mainTexture = TextureExtensions.LoadEventLeagueIcon(name);
        // The pressed icon's name is the base name plus "_click", e.g. "foo" gives "foo_click".
        _eventLeaguePressIcon.mainTexture = TextureExtensions.LoadEventLeagueIcon(string.Format("{0}_click", name));
        _eventLeagueIcon.color = GetEventLeagueColor();
        _eventLeagueTitle.DoRefresh(GetEventLeagueTitle());
    }

    private void ChampionInfoRefresh()
    {
        if (_championInfo == null)
            return;

        string key = "Scene_Main_Button_ChampionLeagueDesc_EndSchedule";
        string langText = StringTable.Instance.Format(key, UIChampionRankingTab.GetRemainTimeString());
        _championInfo.StartLabelAction(langText);

        // Reads the same unlock key as isLockedChampion again.
        bool isContinue = ContentsUnlock.IsUnlock("LeaguePlayerSearch");
        _championBonusObject.SetActive(isContinue);
    }

    private void RefreshMatchLabels()
    {
        // Three cases: locked, unranked or ranked. When the mode is unlocked but there is no
        // current ranking, the label keeps its previous text.
        if (isLockedChampion)
        {
            _championDesc.text = StringTable.Instance.GetItem("Scene_Main_Button_ChampionLeagueDesc_LockedDesc");
        }
        else if(MonoSingleton<DivisionLeagueManager>.instance.curRanking != null)
        {
			// 미확정
			if(MonoSingleton<DivisionLeagueManager>.instance.curRanking.MyData == null)
			{
				_championDesc.text = StringTable.Instance.GetItem("Scene_Main_Button_ChampionLeagueDesc_NoneGrade");
			}
			else
			{
				DivisionRanking rank = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
				// DIVISION picks the grade name key, e.g. 3 gives Common_ChampionGradeLevel_3, and
				// that text is formatted into the current-grade description.
				string langId = string.Format("Common_ChampionGradeLevel_{0}", ((DivisionRankingItem)rank.MyData).DIVISION);
				_championDesc.text = StringTable.Instance.Format("Scene_Main_Button_ChampionLeagueDesc_NowGrade", StringTable.Instance.GetItem(langId));
			}
        }
    }

    Color GetEventLeagueColor()
    {
        EventLeagueInfo info = MonoSingleton<EventLeagueManager>.instance.selectedEventLeagueInfo;
        // A locked or missing event league tints the icon with _eventLeagueIconUnlockColor;
        // otherwise the icon is white.
        return isLockedEventLeague || info == null ? _eventLeagueIconUnlockColor : Color.white;
    }

    string GetEventLeagueTitle()
    {
        EventLeagueInfo info = MonoSingleton<EventLeagueManager>.instance.selectedEventLeagueInfo;
        // Falls back to the generic event mode name when no league is selected.
        return info == null ? StringTable.Instance.GetItem("Common_GameModeName_EVENT") : info.EventTItle;
    }

    string GetEventLeagueImage()
    {
        EventLeagueInfo info = MonoSingleton<EventLeagueManager>.instance.selectedEventLeagueInfo;
        // Falls back to _eventLeagueDefaultImage when no league is selected.
        return info == null ? _eventLeagueDefaultImage : info.EventImageName;
    }

    /// <summary>
    /// Runs through the OnRefresh service attribute; an inactive panel ignores it.
    /// </summary>
    [MaldivesService(eMaldivesService.OnRefresh)]
    public void OnRemoteRefresh()
    {
        if (!gameObject.activeSelf)
            return;

        RefreshMatchLabels();
        RefreshMailCount();
        RefreshMissionIcon();
    }

    private void RefreshMailCount()
    {
        if(MaldivesMailPost.Available)
        {
            // The badge shows when any mail exists or rewards need refreshing; it is left
            // unchanged while the mail service is unavailable.
            noteNoticeObject.SetActive(MaldivesMailPost.Instance.MailCount > 0 ||
                MonoSingleton<GameItemManager>.instance.needRefreshReward);
        }
        
    }

    public void RefreshMissionIcon()
    {
        if (AchievementManager.available)
        {
            // The mission badge shows when any completed mission exists, and is left unchanged
            // while the manager is unavailable.
            bool isExist = MonoSingleton<AchievementManager>.instance.IsExistCompleteMission();
            missionNoticeObject.SetActive(isExist);
        }
    }

    public void OnAcadeLeagueClick() {
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ArcadeWorldMap);
    }

    public void OnTutorialClick() {
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.InGameTutorialSelectMode);
    }

    public void OnClickEventInfo()
    {
        UIPopupShortcut.ShowRankInfoPopup(2);
    }

    private void OnSocialRankClick()
    {
        UIPopupUtil.ShowPopup("FriendListPopup");
    }

    private void OnLeagueRankClick()
	{
        UIPopupUtil.ShowPopup("ChampionLeaguePopup");
    }

    private void OnGoldClick()
    {
        // The selected goods type is stored statically before the purchase panel opens with the
        // same type as an int.
        UIInAppPanel.selectIAPGoodsType = Evdebex.GameItem.eIAPGoodsType.GOLD;
        UIPanelManager.ShowInAppPurchase((int)Evdebex.GameItem.eIAPGoodsType.GOLD);
    }

    private void OnStarClick()
    {
        UIInAppPanel.selectIAPGoodsType = Evdebex.GameItem.eIAPGoodsType.star;
        UIPanelManager.ShowInAppPurchase((int)Evdebex.GameItem.eIAPGoodsType.star);
    }

    public void OnOptionClick()
    {
        UIPopupUtil.ShowPopup("OptionPopup");
    }

    void OnMatchClick() { }
    void OnNoticeClick() { }

    void OnShowAttend()
    {
        UIPopupUtil.ShowPopup("UIAttendPopup");
    }
    
    public void OnStaminaClick()
    {
        UIInAppPanel.selectIAPGoodsType = Evdebex.GameItem.eIAPGoodsType.Stamina;
        UIPanelManager.ShowInAppPurchase((int)Evdebex.GameItem.eIAPGoodsType.Stamina);
    }

    public void OnNoteClick()
    {
        UIPopupUtil.ShowPopup("MailPopup");
    }

    public void OnProfileClick()
    {
        UIPanelManager.ShowProfilePanel(PCDataManager.instance.MEMBER_IDX);
    }

    public void OnRankingClick()
    {
        UIPopupUtil.ShowPopup("ChampionLeaguePopup");
    }

    public void OnFriendClick()
    {
        UIPopupUtil.ShowPopup("FriendListPopup");
    }
    
    public void OnSkillShowClick() {
        // Does nothing when the game manager singleton is not available.
        if (!MonoSingleton<GameManager>.available)
            return;

        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillShopMode);
    }

	public void OnTrainingClick () {
        if (!MonoSingleton<GameManager>.available)
            return;

        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.Training);
    }

    public void OnShopClick()
    {
        if (!MonoSingleton<GameManager>.available)
            return;

        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShopSelect);
    }

    public void OnMissionClick()
    {
        UIPopupUtil.ShowPopup("UIMissionPopup");
    }

    public void OnGoldProtect()
    {
        UIInAppPanel.selectIAPGoodsType = Evdebex.GameItem.eIAPGoodsType.gold_protect;
        UIPanelManager.ShowInAppPurchase((int)Evdebex.GameItem.eIAPGoodsType.Stamina);
    }
}
