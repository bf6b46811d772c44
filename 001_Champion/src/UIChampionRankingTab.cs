/*
 * Shows the player's current division league ranking as a recycling scroll list, with a banner for
 * grade, rank, reward and remaining period, and lets the player start a ranker match or buy more
 * ranker match points. OnEnterPanel builds the list only once: it works out a rank band around the
 * player's own rank, and its scroll callback sets up each row, records it in cachedList and
 * remembers the player's own row. Row clicks come back through OnUserClick and OnRankerMatchClick,
 * and both ignore input while the list is still moving or a panel is being brought up. A ranker
 * match pick either switches the game into the wait mode or disables the row's button and shows
 * the matching popup. Buying points runs from a confirmation popup to RequestPurchaseRankPoint,
 * then PurchaseRankPoint, which calls InitRankMatchUI again to show the new count.
 */
using Champion.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIChampionRankingTab : UITabPanel
{
    [SerializeField]
    private UILabel leagueInfoLabel;
    [SerializeField]
    private UIRecyclingScrollView scrollView;
    [SerializeField]
    private UILabel leagueGrade;
    [SerializeField]
    private UITexture rewardTexture;
    [SerializeField]
    private UILabel rewardLabel;
    [SerializeField]
    private GameObject TopUI;
    [SerializeField]
    private GameObject noLeagueInfoUI;
    [SerializeField]
    private GameObject _rankerMatch;
    [SerializeField]
    private UILabel _rankerMatchTitle;
    [SerializeField]
    private UILabel _rankerMatchDailyTitle;
    [SerializeField]
    private UILabel _rankerMatchPoint;
    [SerializeField]
    private GameObject _rootPopup;
    /// <summary>
    /// Rows handed out by the scroll callback; each run of the callback appends the row it set up,
    /// and OnCreateCompleted forwards to every entry.
    /// </summary>
    private List<UIChampionLeagueListItem> cachedList;
    /// <summary>
    /// Ranking snapshot read from DivisionLeagueManager when the list is first built; the row
    /// callback, the band checks and GetScrollIndex all read this same object.
    /// </summary>
    private DivisionRanking CurRanking;
    /// <summary>
    /// Row whose member index equals the local player's; it is null until the callback has set up
    /// that row.
    /// </summary>
    private UIChampionLeagueListItem myRankListItem;
    /// <summary>
    /// Set only after a non-empty ranking was built, so a later entry with an empty or null ranking
    /// tries again.
    /// </summary>
    private bool isCreatedList;
    /// <summary>
    /// Optional member to scroll to, taken from the intent key SELECT_INDEX; null means scroll to
    /// the player's own rank.
    /// </summary>
    private int? selectMemberIdx;
    private string cachedInfoString;

    /// <summary>
    /// The list is created here so that OnCreateCompleted can loop over it even if the list was
    /// never built.
    /// </summary>
    public UIChampionRankingTab()
    {
        this.cachedInfoString = string.Empty;
        this.cachedList = new List<UIChampionLeagueListItem>();
    }

    /// <summary>
    /// When the tab is shown again, the player's own row is refreshed; before the first build the
    /// reference is null and this is skipped.
    /// </summary>
    private void OnEnable()
    {
        if (this.myRankListItem != null)
        {
            this.myRankListItem.RefreshReply();
        }
    }

    protected override void OnEnterPanel(Intent intent)
    {
        // Later entries keep the list that was already built, along with its band and ranker match
        // flags.
        if (this.isCreatedList)
        {
            return;
        }
        if (intent.Contains("SELECT_INDEX"))
        {
            // Unboxes to int?; the stored value must be a boxed int or null, or the cast throws.
            this.selectMemberIdx = (int?) intent["SELECT_INDEX"];
        }
        this.CurRanking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
        // A null ranking and an empty ranking both take the else branch, which shows the no-league
        // view.
        if ((this.CurRanking != null) && (this.CurRanking.Count != 0))
        {
            // Reward items for the current week and the player's division; they are looked up now
            // and applied after the labels are set.
            List<Evdebex.Rewards.RewardItem> rewardItems = Evdebex.Xml.BaseTable<int, Evdebex.DivisionLeague.DivisionLeagueGrade, Evdebex.DivisionLeague.DivisionLeagueContainer, Evdebex.DivisionLeague.DivisionLeagueTable>.Instance.GetRewardItem((int) Constants.CurWeekIdx, CurRanking.MyData.DIVISION, 1, 0, false);
            this.SetLeagueInfo(true);
            // Upper bound of the band of ranks the player may challenge. The table constant is a
            // double truncated to int. With MyRank 10 and a constant of 3, the bound is 7.
            int rankerMatchMaxUp = this.CurRanking.MyRank - (int) Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.MATCH_BAND_UP_PLUS_RANK);
            // Clamped so the band never starts above rank 1, e.g. MyRank 2 with a constant of 3
            // gives -1, which becomes 1.
            rankerMatchMaxUp = (rankerMatchMaxUp > 0) ? rankerMatchMaxUp : 1;
            int rankerMatchMaxDown = this.CurRanking.MyRank + (int) Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.MATCH_BAND_DOWN_PLUS_RANK);
            // Lower bound capped at the ranking size, e.g. MyRank 10 plus 5 gives 15, which
            // becomes 12 if only 12 members exist.
            rankerMatchMaxDown = (rankerMatchMaxDown > this.CurRanking.Count) ? this.CurRanking.Count : rankerMatchMaxDown;
            // Called by the recycling view with a zero-based index, so rank is index + 1.
            UIRecyclingScrollView.OnChangeIndexCallback callback = delegate (UIRecyclingListItem item, int index) {
                if ((item != null) && (item.target != null))
                {
                    UIChampionLeagueListItem leagueListItem = item.target.GetComponent<UIChampionLeagueListItem>();
                    TCRankingProfile profile = DivisionLeagueManager.TranslateRankingProfile(index + 1, CurRanking[index]);
                    bool showRankerMatch = false;
                    bool disableRankerMatch = false;
                    // The button shows only for other members inside the inclusive band; with band
                    // 7..15 and MyRank 10, ranks 7 and 15 show it, while 10 and 16 do not.
                    if (((CurRanking.MyRank != profile.Rank) && (rankerMatchMaxUp <= profile.Rank)) && (profile.Rank <= rankerMatchMaxDown))
                    {
                        showRankerMatch = true;
                        // The button is disabled while the member's recharge window is still open
                        // (LastSessionUpdateTime plus the recharge minutes is after now), while
                        // their super protection has not expired, or if they were already attacked
                        // today in ranker match mode. All of these comparisons use UTC.
                        if ((DateTime.UtcNow < CurRanking[index].LastSessionUpdateTime.AddMinutes(Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance[Evdebex.Constants.ConstantsType.MATCH_FIND_PLAYER_RECHARGE_TIME])) || ((DateTime.UtcNow < CurRanking[index].ExpireSuperProtect) || MonoSingleton<RevengeMatchManager>.instance.isTodayAttacked(CurRanking[index].MEMBER_IDX, Evdebex.MatchRound.eModeType.RANKER_MATCH)))
                        {
                            disableRankerMatch = true;
                        }
                    }
                    leagueListItem.InitListItem(profile, this, this.scrollView, showRankerMatch, disableRankerMatch, index);
                    // Keeps a reference to the player's own row so OnEnable can refresh it.
                    if (profile.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
                    {
                        this.myRankListItem = leagueListItem;
                    }
                    this.cachedList.Add(leagueListItem);
                }
            };
            // Gives the view the total row count; the callback above fills in each row it shows.
            this.scrollView.Initialization(this.CurRanking.Count, callback);
            // The string key includes the division number.
            string key = string.Format("Common_ChampionGradeLevel_{0}", this.CurRanking.MyData.DIVISION);
            // Two lines: the period guide text, then the value text filled with the time left
            // until the next ranking.
            this.leagueInfoLabel.text = string.Format("{0}\n{1}", Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_Period_Guide"), Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_ChampionLeagueRank_Period_Value", new object[] { GetRemainTimeString() }));
            // Grade name and own rank are joined with no separator, so any spacing must come from
            // the string table.
            this.leagueGrade.text = string.Format("{0}{1}", Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_ChampionLeagueRank_BannerTitle_Grade", new object[] { Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(key) }), Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_ChampionLeagueRank_BannerMyRank", new object[] { this.CurRanking.MyRank }));
            // The guide string is a format whose {0} and {1} take the band's upper and lower rank
            // bounds.
            this._rankerMatchTitle.text = string.Format(Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_RankerMatch_MatchGuide"), rankerMatchMaxUp, rankerMatchMaxDown);
            this.InitRankMatchUI();
            // Only the first reward is shown; with no rewards, the texture and label keep their
            // previous content.
            if ((rewardItems != null) && (rewardItems.Count > 0))
            {
                this.rewardTexture.Set(rewardItems[0]);
                this.rewardLabel.text = rewardItems[0].GetRewardText(true);
            }
            // Scrolls to the selected or own row, and once scrolling completes, pulls the content
            // back inside the view's bounds.
            this.scrollView.AutoScroll(this.GetScrollIndex(), float.MaxValue, () => this.scrollView.RestrictWithinBounds(true));
            UIPanel[] childPanels = base.GetComponentsInChildren<UIPanel>();
            for (int i = 0; i < childPanels.Length; i++)
            {
                // Refreshes every child panel so the new labels and rows are redrawn.
                childPanels[i].Refresh();
            }
            this.isCreatedList = true;
        }
        else
        {
            // The list flag stays false here, so the next entry tries to build again.
            this.SetLeagueInfo(false);
        }
    }

    /// <summary>
    /// Called on build and after each successful point purchase, so the shown point count follows
    /// PCDataManager.
    /// </summary>
    protected void InitRankMatchUI()
    {
        this._rankerMatchDailyTitle.text = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_RankerMatch_MatchCountGuide");
        this._rankerMatchPoint.text = string.Format(Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_ChampionLeagueRank_RankerMatch_MatchCountValue"), MonoSingleton<PCDataManager>.instance.RankerMatchPoint);
    }

    /// <summary>
    /// Passes the panel's creation-complete event to each cached row.
    /// </summary>
    protected override void OnCreateCompleted()
    {
        for (int i = 0; i < this.cachedList.Count; i++)
        {
            this.cachedList[i].OnCreateCompleted();
        }
    }

    /// <summary>
    /// Opens the league help popup on its first tab, not the clan variant; OnRankClick opens the
    /// same popup on tab 1.
    /// </summary>
    public void OnRewardClick(GameObject target)
    {
        Intent intent = new Intent();
        intent["SELECT_TAB_INDEX"] = 0;
        intent["IS_CLAN_HELP_POPUP"] = false;
        UIPopupUtil.ShowPopup("LeagueHelpPopup", intent, true);
    }

    public void OnRankClick()
    {
        Intent intent = new Intent();
        intent["SELECT_TAB_INDEX"] = 1;
        intent["IS_CLAN_HELP_POPUP"] = false;
        UIPopupUtil.ShowPopup("LeagueHelpPopup", intent, true);
    }

    /// <summary>
    /// The banner and the ranker match area are shown together, and the no-league view only when
    /// they are hidden.
    /// </summary>
    private void SetLeagueInfo(bool isLeagueExist)
    {
        this.TopUI.SetActive(isLeagueExist);
        this.noLeagueInfoUI.SetActive(!isLeagueExist);
        this._rankerMatch.SetActive(isLeagueExist);
    }

    /// <summary>
    /// Static, so it formats the time left from the manager without needing a tab instance.
    /// </summary>
    public static string GetRemainTimeString()
    {
        TimeSpan nextRankingRemainTime = MonoSingleton<DivisionLeagueManager>.instance.NextRankingRemainTime;
        return Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetRemainTimeString(nextRankingRemainTime);
    }

    protected override void OnLeavePanel()
    {
    }

    protected override void OnClose()
    {
    }

    public void OnUserClick(long memberIdx)
    {
        // Clicks are ignored while the list still has scroll momentum or a panel is being brought
        // up, so a drag does not open a profile.
        if (((this.scrollView != null) && this.scrollView.currentMomentum.Equals(Vector3.zero)) && !MonoSingleton<UIPanelManager>.instance.isBringing)
        {
            // Opens the profile first, then closes the popup that is currently on top.
            UIPanelManager.ShowProfilePanel(memberIdx);
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
        }
    }

    public void OnRankerMatchClick(UIChampionLeagueListItem listItem)
    {
        // Same drag and panel guard as OnUserClick.
        if ((this.scrollView != null) && (this.scrollView.currentMomentum.Equals(Vector3.zero) && !MonoSingleton<UIPanelManager>.instance.isBringing))
        {
            // Picking the player's own entry does nothing.
            if (MonoSingleton<PCDataManager>.instance.MEMBER_IDX == listItem.rankData.MemberIdx)
            {
                return;
            }
            RankerMatchService.PickUser(listItem.rankData.MemberIdx, delegate (TelteRex.MaldivesResult result, PcCharacterData enemy, List<Evdebex.Skill.SkillItem> enemySkills, List<Evdebex.Skill.SkillSlotItem> enemySlots, List<Evdebex.Clan.ClanSkillItem> clan_skill_list, Evdebex.Clan.ClanSkillSlotItem clan_skill_slot) {
                if (result.isSuccess)
                {
                    // If no enemy object exists, a successful pick is dropped with no UI change.
                    if (GameManager.enemy == null)
                    {
                        return;
                    }
                    // The picked enemy's data, equipment and default skills are applied and the
                    // NPC is selected before the mode changes to the ranker match wait mode.
                    MonoSingleton<GameManager>.instance.searchedData = enemy;
                    enemy.RefreshEquipData(GameManager.enemy, true);
                    GameManager.enemy.skillSystem.SetSkills(Champion.Skill.SkillGroup.Default, enemy.skills);
                    MonoSingleton<Npc>.instance.SelectNpc(enemy);
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.RankerMatchWaitMode);
                    if (this.CurRanking != null)
                    {
                        Evdebex.DivisionLeague.DivisionRankingProfileData item = this.CurRanking.Get(listItem.rankData.MemberIdx);
                        // Unless the member counts as logged out, their session time is set back
                        // by exactly the recharge minutes. The row's recharge test then reads as
                        // expired: with 30 minutes, last = now - 30 and last + 30 = now.
                        if ((item != null) && !MarlboroExtension.IsLogout(item.LastSessionUpdateTime))
                        {
                            item.LastSessionUpdateTime = DateTime.UtcNow.AddMinutes(-Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance[Evdebex.Constants.ConstantsType.MATCH_FIND_PLAYER_RECHARGE_TIME]);
                        }
                    }
                    MonoSingleton<UIPopupManager>.instance.ClosePopup();
                }
                else
                {
                    // The target is in a match login state: the row's button is disabled and a
                    // popup explains why.
                    if (result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.MATCH_LOGIN_USER)
                    {
                        listItem.SendMessage("RankerMatchButtonDisabled", true);
                        if (this.CurRanking != null)
                        {
                            Evdebex.DivisionLeague.DivisionRankingProfileData item = this.CurRanking.Get(listItem.rankData.MemberIdx);
                            if (item != null)
                            {
                                // The session time is pushed forward by the recharge minutes, so
                                // the row test stays true for twice that span. With 10 minutes,
                                // last + 10 = now + 20.
                                item.LastSessionUpdateTime = DateTime.UtcNow.AddMinutes(Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance[Evdebex.Constants.ConstantsType.MATCH_FIND_PLAYER_RECHARGE_TIME]);
                            }
                        }
                        UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
                    }
                    else if (result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.RANKER_MATCH_PROTECTION)
                    {
                        // Protected target: the row's button is disabled and the same can't-start
                        // popup is shown.
                        listItem.SendMessage("RankerMatchButtonDisabled", true);
                        if (this.CurRanking != null)
                        {
                            Evdebex.DivisionLeague.DivisionRankingProfileData item = this.CurRanking.Get(listItem.rankData.MemberIdx);
                        }
                        UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
                    }
                    else if (result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.RANKER_MATCH_NOT_ENOUGH_LEADER_SCORE)
                    {
                        // Leader score too low: the row's button is disabled.
                        listItem.SendMessage("RankerMatchButtonDisabled", true);
                        UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
                    }
                    else if (result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.MATCH_NOT_ENOUGH_RANKER_POINT)
                    {
                        // Out of ranker points: only the popup is shown, and the row's button
                        // stays usable.
                        UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
                    }
                    else if (result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.MATCH_ALREADY_FIGHT_USER)
                    {
                        // Already fought this member: the row's button is disabled.
                        listItem.SendMessage("RankerMatchButtonDisabled", true);
                        UIPopupShortcut.CanNotStartRankerMatchPopup(result.errorCode);
                    }
                    else if (result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.PLAYER_SUPER_PROTECTION)
                    {
                        // Super-protected target: the button is disabled and an image popup is
                        // shown instead of the can't-start popup.
                        listItem.SendMessage("RankerMatchButtonDisabled", true);
                        string title = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_SuperShielderGuide_Title");
                        string msgStr = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_SuperShielderGuide_Desc");
                        UIPopupUtil.ShowImagePopup(title, msgStr, ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Battleshield", null, null, true);
                    }
                    else
                    {
                        // Any other error code gets the generic request-failed popup.
                        UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
                    }
                    // After every failure, the member's ranking profile is requested again; the
                    // completion callback does nothing.
                    MonoSingleton<DivisionLeagueManager>.instance.GetDivisionRankingProfileData(listItem.rankData.MemberIdx, delegate {
                    });
                }
            });
        }
    }

    /// <summary>
    /// Returns a zero-based row index. With no selection and MyRank 5 it gives 4; a selected member
    /// found with Tierrank 12 gives 11; a selected member that isn't found falls back to the
    /// own-rank index.
    /// </summary>
    private int GetScrollIndex()
    {
        if (!this.selectMemberIdx.HasValue)
        {
            return (this.CurRanking.MyRank - 1);
        }
        Evdebex.DivisionLeague.DivisionRankingProfileData item = null;
        if (this.selectMemberIdx.HasValue)
        {
            item = this.CurRanking.Get(this.selectMemberIdx.Value);
        }
        if (item != null)
        {
            return (item.Tierrank - 1);
        }
        return (this.CurRanking.MyRank - 1);
    }

    /// <summary>
    /// An overload with no parameters; it reads the player's entry from the manager's current
    /// ranking and returns when that entry is null.
    /// </summary>
    private void SetLeagueInfo()
    {
        Evdebex.DivisionLeague.DivisionRankingProfileData myData = MonoSingleton<DivisionLeagueManager>.instance.curRanking.MyData;
        if (myData == null)
        {
            return;
        }
    }

    public void OnPurchaseRankMatchPoint()
    {
        // Once the number of uses reaches the table maximum, a popup showing that maximum is shown
        // instead of the purchase.
        if (MonoSingleton<PCDataManager>.instance.RankerMatchUseCount >= Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetRankerMatchPointUseMax())
        {
            UIPopupUtil.ShowCommonPopup(Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_RankerMatchChanceRechargeImpossible_Title"), Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_RankerMatchChanceRechargeImpossible_Desc", new object[] { Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetRankerMatchPointUseMax() }), true, null);
        }
        else
        {
            int rankerMatchChargeProductID = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetRankerMatchChargeProductID();
            Evdebex.GameItem.ShopItemData data = Evdebex.Xml.BaseTable<int, Evdebex.GameItem.ShopItemData, Evdebex.GameItem.ShopItemContainer, Evdebex.GameItem.ShopItemTable>.Instance.Get(rankerMatchChargeProductID);
            Intent intent = new Intent();
            intent.AddIntentData<eReaffirmedType>("ReaffirmedType", eReaffirmedType.RankMatchPointCharge);
            // The price type "C" maps to Cash; every other price type maps to BlackGold.
            intent.AddIntentData<eResourceType>("ResourceType", (data.priceType == "C") ? eResourceType.Cash : eResourceType.BlackGold);
            intent.AddIntentData<int>("PRODUCT_ID", rankerMatchChargeProductID);
            // The confirmation popup's OK button calls RequestPurchaseRankPoint.
            intent.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", new UIPopupActivity.OnClickAction(this.RequestPurchaseRankPoint));
            UIPopupUtil.ShowPopup("CommonReaffirmedPopup", intent, true);
        }
    }

    /// <summary>
    /// Buys only when GameItemManager's CheckBuyItem passes for the charge product.
    /// </summary>
    private void RequestPurchaseRankPoint()
    {
        int rankerMatchChargeProductID = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetRankerMatchChargeProductID();
        Evdebex.GameItem.ShopItemData data = Evdebex.Xml.BaseTable<int, Evdebex.GameItem.ShopItemData, Evdebex.GameItem.ShopItemContainer, Evdebex.GameItem.ShopItemTable>.Instance.Get(rankerMatchChargeProductID);
        Evdebex.GameItem.InAppItemData itemData = Evdebex.Xml.BaseTable<KeyValuePair<string, int>, Evdebex.GameItem.InAppItemData, Evdebex.GameItem.InAppItemContainer, Evdebex.GameItem.InAppItemTable>.Instance.GetItemData(rankerMatchChargeProductID.ToString(), 0);
        if (MonoSingleton<GameItemManager>.instance.CheckBuyItem(rankerMatchChargeProductID, true, null, null, null))
        {
            this.PurchaseRankPoint();
        }
    }

    /// <summary>
    /// Closes the popup that is currently on top.
    /// </summary>
    private void OnChangeInappShop()
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }

    /// <summary>
    /// Buys the charge product through the game shop. On success it refreshes achievements and the
    /// point label, then shows how many items the shop entry grants. On failure the callback does
    /// nothing.
    /// </summary>
    private void PurchaseRankPoint()
    {
        int rankerMatchChargeProductID = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetRankerMatchChargeProductID();
        Evdebex.GameItem.ShopItemData itemData = Evdebex.Xml.BaseTable<int, Evdebex.GameItem.ShopItemData, Evdebex.GameItem.ShopItemContainer, Evdebex.GameItem.ShopItemTable>.Instance.Get(rankerMatchChargeProductID);
        TelteRex.MaldivesGameShop.Instance.PurchaseGameShopProduct(rankerMatchChargeProductID, delegate (TelteRex.MaldivesResult result, Evdebex.GameItem.InventoryItem purchaseItem, long? resultblackGold, Evdebex.Clan.ClanExpChangeInfo clanExpInfo) {
            if (result.isSuccess)
            {
                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();
                this.InitRankMatchUI();
                UIPopupUtil.ShowCommonPopup(Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_RankerMatchChanceRechargeEnd_Title"), Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_RankerMatchChanceRechargeEnd_Desc", new object[] { itemData.itemCount }), true, null);
            }
        });
    }
}
