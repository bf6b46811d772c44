/*
 * Drives one stage entry in the clan war battle map, showing a member's profile, flag, arrival
 * order, clan mark, stat level, win points and attack state. Initialization is the single entry
 * point: it stores the stage data and parent panel, then builds or reuses child items (clan mark,
 * win point icons, two defense slots) before starting the two coroutines that finish the display.
 * OnDelayInitialization sets the attacker banner and win or lose marks, and OnDisableAttacker
 * hides the banner once the attack time passes. OnWinPointAnimation compares the score with a
 * saved per-member value so only newly earned points animate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evdebex.Clan;
using Evdebex.Xml;
using Evdebex.Constants;
using TelteRex.Util;
using Evdebex.GameCustomData;
using LocalizedStrings = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

public class UIClanWarStageInfoItem : MonoBehaviour
{
    #region UnityEditor Fields
    [SerializeField] private UITexture profileImage; // Player 프로필 이미지
    [SerializeField] private UISprite nationalityImage; // 국기 이미지

    [SerializeField] private UILabel playerName; // Player 닉네임
    [SerializeField] private UILabel allStatLv; // Player 총 스텟 Lv
    [SerializeField] private UILabel winScoreCount; // Player 승리 포인트

    [SerializeField] private GameObject clanMarkParent; // 클랜 마크 생성
    [SerializeField] private UILabel numberText; // 클랜 전투 도착 순서

    [SerializeField] private UISprite winMarkSprite; // 스테이지 승리마크
    [SerializeField] private UISprite loseMarkSprite; // 스테이지 패배마크
    [SerializeField] private GameObject defenseSlotsParent; // 스테이지 방어슬롯
    [SerializeField] private GameObject attackerObject; // 스테이지 공격자 표시 ( [공격중])
    [SerializeField] private UILabel attackerName; // 스테이지 공격자 닉네임

    [SerializeField] private UISprite leftBackSprite; // 스테이지 공격중 내가속한클랜 왼쪽 Back
    [SerializeField] private UISprite rightBackSprite; // 스테이지 공격중 내가속한클랜 오른쪽 Back
    [SerializeField] private GameObject clearMarkObj; // 스테이지 공격완료되었는지 표시

    [SerializeField] private UISprite notScoreSprite; // 이도전에 승리못한 상대에게 표시됨.

    [SerializeField] private UIGrid clanWinScoreGrid;
    #endregion

    public int stageInfoIndex { get; private set; } // 스테이지 리스트에서 클릭한 인덱스 번호

    #region Local Variable
    private List<UIDefenseItemSlot> defenseSlots = new List<UIDefenseItemSlot>();
    private List<ClanWinPointItem> clanWinPointItems = new List<ClanWinPointItem>();

    private ClanWarStageInfo warStageInfo;
    private UIClanMarkFinishedItem clanMarkFinishedItem; // 클랜마크

    private ClanExhibitionPanel parentPanel;
    private long cachedMemberIdx = 0;

    private Coroutine attackerTimer;
    public ClanWarStageInfo clanWarStageInfo { get { return warStageInfo; } }
    /// <summary>
    /// True only when the stage's clan index equals the local player's clan index; false before any
    /// stage data is set.
    /// </summary>
    private bool isMyClan { get { if (warStageInfo == null) return false; return MonoSingleton<ClanManager>.instance.ClanIdx == warStageInfo.ClanIdx; } }

    private ClanWinPointShowType clanWinPointShowType = ClanWinPointShowType.NONE;
    #endregion

    /// <summary>
    /// Creates the win point icons once, up to the table maximum, and later calls reuse them; a
    /// prefab that fails to attach is skipped, so the list can hold fewer icons than the maximum.
    /// </summary>
    private void OnCreateWinPointItems()
    {
        // 승리 포인트 아이템 미리 생성 해놓기
        if (clanWinPointItems == null || clanWinPointItems.Count > 0)
            return;
        int maxClanWinPoint = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarWinpointMax();
        for (int i = 0; i < maxClanWinPoint; i++)
        {
            ClanWinPointItem clanWinPointItem = GameObjectUtils.AttatchObject<ClanWinPointItem>(clanWinScoreGrid.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanWinPoint"));
            if (clanWinPointItem != null)
            {
                clanWinPointItem.SelectClanWinPointAnimation(ClanWinPointAnimationType.PING_PONG);
                clanWinPointItem.ShowBackClanWinPoint(false);
                clanWinPointItem.SetScale(0.5f);
                clanWinPointItem.CalculateNextDepth();
                clanWinPointItems.Add(clanWinPointItem);
            }
        }
        // Lays the grid out once after all icons exist, since each icon is only attached, not
        // positioned.
        clanWinScoreGrid.Reposition();
    }

    // 승리 포인트 애니메이션
    private IEnumerator OnWinPointAnimation()
    {
        // The saved value must be read before it is overwritten, so the loop below knows which
        // points were already shown while the next refresh will not animate them again.
        int backupPrevWinPoint = prevWinPoint;
        prevWinPoint = warStageInfo.Score;

        // Holds the animation until no panel transition is running and no popup is open, so it
        // plays where it can be seen.
        while (MonoSingleton<UIPanelManager>.instance.isBringing || MonoSingleton<UIPopupManager>.instance.CurPopup != null) { yield return null; }

        bool isShowAnimation = true;

        for (int i = 0; i < clanWinPointItems.Count; i++)
        {
            // Shows exactly Score icons; with a score of 4, icons 0 to 3 are active and the rest
            // are hidden.
            clanWinPointItems[i].gameObject.SetActive(warStageInfo.Score > i);
            if (warStageInfo.Score > i)
            {
                // The last earned point (index 3 for a score of 4) uses the drop-down animation,
                // while the earlier ones keep ping-pong.
                if (warStageInfo.Score == i + 1)
                {
                    clanWinPointItems[i].SelectClanWinPointAnimation(ClanWinPointAnimationType.DROP_DOWN);
                }
                else
                {
                    clanWinPointItems[i].SelectClanWinPointAnimation(ClanWinPointAnimationType.PING_PONG);
                }

                // Only indices at or above the previously shown count may animate; with a stored
                // value of 3 and a score of 6, indices 3, 4 and 5 animate.
                if (i >= backupPrevWinPoint)
                {
                    switch (clanWinPointShowType)
                    {
                        case ClanWinPointShowType.NONE:     // 승리 포인트 애니메이션 TYPE이 NONE이라면 애니메이션 출력 안시킴
                            isShowAnimation = false;
                            break;
                        case ClanWinPointShowType.ME:       // 승리 포인트 애니메이션 TYPE이 ME 또는 ALL이면 애니메이션 출력
                        case ClanWinPointShowType.ALL:
                            isShowAnimation = true;
                            break;
                    }
                }
                else
                {
                    isShowAnimation = false;
                }

                clanWinPointItems[i].SetScale(0.5f);
                clanWinPointItems[i].ShowFrontClanWinPoint(true, isShowAnimation, isShowAnimation);

                // Waiting for each animating icon's length makes the new points play one after
                // another instead of all at once.
                if (isShowAnimation)
                {
                    clanWinScoreGrid.Reposition();
                    yield return new WaitForSeconds(clanWinPointItems[i].animationLength);
                }
            }
            clanWinScoreGrid.Reposition();
        }
    }


    /// <summary>
    /// 이전에 출력해줬던 승리 포인트를 가지고 옴 
    /// </summary>
    private int prevWinPoint {
        get {
            return CommonUtil.GetInt(string.Format("{0}_{1}_{2}_WIN_POINT", warStageInfo.ClanIdx, warStageInfo.MemberIdx, MonoSingleton<ClanManager>.instance.WarIdx), 0);
        }
        set {
            if(warStageInfo != null)
                CommonUtil.SetInt(string.Format("{0}_{1}_{2}_WIN_POINT", warStageInfo.ClanIdx, warStageInfo.MemberIdx, MonoSingleton<ClanManager>.instance.WarIdx), warStageInfo.Score);
        }
    }

    /// <summary>
    /// Index and show type are stored even when stageInfo is null, but nothing else is refreshed in
    /// that case. Child builders run after warStageInfo is assigned because they read it.
    /// </summary>
    public void Initialization(int index, ClanWarStageInfo stageInfo, ClanExhibitionPanel targetPanel, ClanWinPointShowType showType)
    {
        stageInfoIndex = index;
        clanWinPointShowType = showType;

        if (stageInfo == null) return;
        warStageInfo = stageInfo;
        parentPanel = targetPanel;

        OnCreateClanMark();
        OnRefreshOrderNo();
        OnCreateWinPointItems();

        // Only reloads the flag when the member changes, so reusing the item for the same member
        // skips that work.
        if (cachedMemberIdx != warStageInfo.MemberIdx)
        {
            nationalityImage.SetFlagImage(warStageInfo.Country);
            cachedMemberIdx = warStageInfo.MemberIdx;
        }

        // Attack and result markers start hidden; OnDelayInitialization decides their final state.
        attackerObject.SetActive(false);
        clearMarkObj.SetActive(false);
        winMarkSprite.cachedGameObject.SetActive(false);
        loseMarkSprite.cachedGameObject.SetActive(false);

        playerName.text = LocalizedStrings.Instance.Format("Scene_Main_NickName_Color", stageInfo.MemberName);

        int playerTotalLevel = GameManager.player.stats.trainingLevelSum;
        // The stage member's stat level as a percentage of the local player's training total, e.g.
        // 120 against 100 gives 120, which is then compared with two table thresholds to pick the
        // hard, easy or normal label.
        float currentWinPercent = ((float)warStageInfo.AllStatLevel / (float)playerTotalLevel) * 100f;

        string winPercentText = LocalizedStrings.Instance.Format("Scene_Clan_BattleMap_TrainingPoint_Level", stageInfo.AllStatLevel);

        if (currentWinPercent > (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Constants_15005])   // 클랜 경쟁력 - 클랜전에서 표시될 훈련 포인트색상
            allStatLv.text = LocalizedStrings.Instance.Format("Scene_SurvivalSelectCup_ItemDesc_Hard", winPercentText);
        else if (currentWinPercent <= (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Constants_15006])   // 클랜 경쟁력 - 클랜전에서 표시될 훈련 포인트색상
            allStatLv.text = LocalizedStrings.Instance.Format("Scene_SurvivalSelectCup_ItemDesc_Easy", winPercentText);
        else
            allStatLv.text = LocalizedStrings.Instance.Format("Scene_SurvivalSelectCup_ItemDesc_Normal", winPercentText);

        // The label's maximum is this fixed 10, separate from the table maximum used for icons and
        // the clear check.
        int clanWinPointMax = 10;
        if (notScoreSprite != null)
        {
            notScoreSprite.cachedGameObject.SetActive(stageInfo.Score == 0);
        }
        winScoreCount.text = LocalizedStrings.Instance.Format("Scene_Clan_BattleMap_IndividualWinPoint", stageInfo.Score, clanWinPointMax);

        leftBackSprite.spriteName = isMyClan ? "TCH_ClanGUI_img_ClanUser01" : "TCH_ClanGUI_img_ClanUser";
        rightBackSprite.spriteName = isMyClan ? "TCH_ClanGUI_img_ClanUser01" : "TCH_ClanGUI_img_ClanUser";
        // Defense slots are shown only on the local clan's stages.
        defenseSlotsParent.SetActive(warStageInfo.ClanIdx == MonoSingleton<ClanManager>.instance.ClanIdx);
        if (warStageInfo.ClanIdx == MonoSingleton<ClanManager>.instance.ClanIdx)
        {
            UITable uiTable = defenseSlotsParent.GetComponentInChildren<UITable>();
            // The two slots are created only the first time; later calls just reinitialize them.
            if (uiTable != null && defenseSlots.Count <= 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    UIDefenseItemSlot defenseSlot = GameObjectUtils.AttatchObject<UIDefenseItemSlot>(uiTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "DefenseItemSlot"));
                    defenseSlots.Add(defenseSlot);
                }
                uiTable.Reposition();
            }

            for (int i = 0; i < defenseSlots.Count; i++)
            {
                // Slots are numbered from 1, so the two slots get numbers 1 and 2, matching what
                // SelectedDefenseSlot expects.
                defenseSlots[i].Initialization(this, warStageInfo, (byte)(i + 1));
            }
        }

        // Both coroutines are started by name, which lets the attacker timer be stopped by name as
        // well.
        StartCoroutine("OnDelayInitialization");

        StartCoroutine("OnWinPointAnimation");
    }

    private IEnumerator OnDelayInitialization()
    {
        // Waits one fixed update before reading the attack state and showing markers.
        yield return new WaitForFixedUpdate();
        // With this set to 0, the attack counts as ongoing until AttackDate itself, so no extra
        // minutes are added.
        int attackEndMinute = 0;
        if (warStageInfo.AttackMemberIdx > 0)
        {
            // While an attack is in progress, the attacker banner replaces the defense slots for
            // any clan.
            if (CommonUtil.UTCNow <= warStageInfo.AttackDate.AddMinutes(attackEndMinute))
            {
                attackerObject.SetActive(true);
                defenseSlotsParent.SetActive(false);

                ClanWarStageInfo targetInfo = MonoSingleton<ClanManager>.instance.GetTargetWarStageInfo(warStageInfo.AttackMemberIdx);
                if (targetInfo != null)
                {
                    this.attackerName.text = LocalizedStrings.Instance.Format("Scene_Clan_Battle_AttackerID", targetInfo.MemberName);
                }
                // Stops a previous timer so a refresh never leaves two timers that could hide the
                // banner at different times.
                if (attackerTimer != null)
                {
                    StopCoroutine("OnDisableAttacker");
                    attackerTimer = null;
                }
                attackerTimer = StartCoroutine("OnDisableAttacker");
            }
            else
            {
                attackerObject.SetActive(false);
                defenseSlotsParent.SetActive(warStageInfo.ClanIdx == MonoSingleton<ClanManager>.instance.ClanIdx);
            }
        }
        else
        {
            attackerObject.SetActive(false);
            defenseSlotsParent.SetActive(warStageInfo.ClanIdx == MonoSingleton<ClanManager>.instance.ClanIdx);
        }

        // The stage counts as cleared once the score reaches the table maximum.
        bool isMaxWinPoint = warStageInfo.Score >= BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarWinpointMax();

        // A cleared stage shows a win mark when it belongs to the opposing clan and a lose mark
        // when it belongs to the local clan; the clear mark appears in both cases.
        winMarkSprite.cachedGameObject.SetActive(isMaxWinPoint && !isMyClan);
        loseMarkSprite.cachedGameObject.SetActive(isMaxWinPoint && isMyClan);
        clearMarkObj.SetActive(isMaxWinPoint);
    }

    private IEnumerator OnDisableAttacker()
    {
        if (warStageInfo == null) yield break;

        int attackEndMinute = 0;
        // Remaining attack time, e.g. an AttackDate 90 seconds from now gives a 90 second wait; a
        // past date skips the wait and hides the banner at once.
        System.TimeSpan attackingTime = warStageInfo.AttackDate.AddMinutes(attackEndMinute) - CommonUtil.UTCNow;
        if (warStageInfo.AttackMemberIdx > 0 && attackingTime.TotalSeconds > 0)
        {
            yield return new WaitForSeconds((float)attackingTime.TotalSeconds);
        }

        attackerObject.SetActive(false);
        defenseSlotsParent.SetActive(warStageInfo.ClanIdx == MonoSingleton<ClanManager>.instance.ClanIdx);

        // Cleared so that a later refresh does not try to stop a timer that has already finished.
        attackerTimer = null;
    }

    /// <summary>
    /// Passes the refresh request to the owning panel; it does nothing until Initialization has
    /// stored a panel.
    /// </summary>
    public void RefreshInventory()
    {
        if (parentPanel == null)
            return;

        parentPanel.OnRefreshAll();
    }

    #region Clan Mark
    /// <summary>
    /// The mark item is created once and reinitialized on each call. The symbol comes from the war
    /// info's first clan when the stage's clan index equals ClanIdx1, and from the second clan
    /// otherwise.
    /// </summary>
    private void OnCreateClanMark()
    {
        if (warStageInfo == null)
            return;

        if (clanMarkFinishedItem == null)
        {
            clanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(clanMarkParent.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
        }

        string symbolMarkID = warStageInfo.ClanIdx == MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx1 ?
            MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId1 : MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId2;
        clanMarkFinishedItem.Initialization(symbolMarkID);
        // Raises the mark's draw depth relative to this item so it renders above the entry's own
        // widgets.
        clanMarkFinishedItem.AutoCalculateNextDepth(this.gameObject);
    }
    #endregion

    private void OnRefreshOrderNo()
    {
        if (warStageInfo == null)
            return;

        numberText.text = warStageInfo.OrderNo.ToString();
    }

    /// <summary>
    /// Does nothing until both clan info and war info are loaded. The local clan's stages, or any
    /// stage when the player has no stage of their own, open the own-stage popup; other stages open
    /// the opponent popup. The stage data is passed under the CLAN_WAR_STAGE_INFO key.
    /// </summary>
    public void OnStageInfoClick()
    {
        if (MonoSingleton<ClanManager>.instance.clanInfo == null || MonoSingleton<ClanManager>.instance.clanWarInfo == null)
            return;

        Intent intent = new Intent();
        intent["CLAN_WAR_STAGE_INFO"] = clanWarStageInfo;

        if (warStageInfo.ClanIdx == MonoSingleton<ClanManager>.instance.ClanIdx || MonoSingleton<ClanManager>.instance.GetMyClanWarStageInfo() == null)
            UIPopupUtil.ShowPopup("MyClanWarStagePopup", intent, true);
        else
            UIPopupUtil.ShowPopup("OpponentClanWarStagePopup", intent, true);
    }

    /// <summary>
    /// Slot numbers above the slot count are ignored; with two slots, slot 3 returns early, while 1
    /// or 2 is sent to every slot so each one can compare it with its own number.
    /// </summary>
    public void SelectedDefenseSlot(byte slotNo)
    {
        if (defenseSlots == null || defenseSlots.Count < slotNo)
            return;

        for (int i = 0; i < defenseSlots.Count; i++)
        {
            defenseSlots[i].SelectedDefenseSlotNo(slotNo);
        }
    }
}
