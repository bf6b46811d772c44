/*
 * Drives the clan war screen: it shows the two clans' names, marks, remaining attacks, battle
 * points, inventories and a row of stage items, one per member, for whichever side's tab is open.
 * Most data comes from the shared ClanManager singleton, whose war info, stage lists and
 * inventories are read directly; the panel only triggers fetches and redraws from what the manager
 * holds. OnEnter restores the last open tab, the tab methods rebuild the stage rows behind a fade
 * and call OnRefreshAll, and three string-started coroutines run while the panel is enabled: a
 * periodic war-info refresh, a once-per-second countdown and a chat poll. OnDisable and OnExit
 * stop them by the same names, and the war-result popup is shown once a war has ended.
 */
using static Assets.Scripts.Maldives_PH2.ClanService;
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using TelteRex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClanExhibitionPanel : UIPanelActivity
{
    [SerializeField] private UILabelHelper clanWarStateLabel;
    [SerializeField] private UILabel timeText;

    [SerializeField] private UILabel leftClanName;
    [SerializeField] private UILabel rightClanName;

    [SerializeField] private GameObject leftClanMarkParent;
    [SerializeField] private GameObject rightClanMarkParent;

    [SerializeField] private UIScrollView stageScrollView;
    [SerializeField] private UITable topTable;
    [SerializeField] private UITable bottomTable;

    [SerializeField] private UILabel leftRemainAttackCount;
    [SerializeField] private UILabel rightRemainAttackCount;

    [SerializeField] private UISlider leftBattlePointSlider;
    [SerializeField] private UILabel leftBattlePointText;
    [SerializeField] private UISlider rightBattlePointSlider;
    [SerializeField] private UILabel rightBattlePointText;

    [SerializeField] private UIPopupList modePopupList;
    [SerializeField] private UIButton changeClanBtn;
    [SerializeField] private UISprite topLineSprite;
    [SerializeField] private UILabel clanType;
    [SerializeField] private UILabel clanName;

    [SerializeField] private GameObject myRingObj;
    [SerializeField] private GameObject opponentRingObj;

    [SerializeField] private ClanInventoryUI myInventoryUI = new ClanInventoryUI();
    [SerializeField] private ClanInventoryUI enemyInventoryUI = new ClanInventoryUI();

    [SerializeField] private UIClanChatPanel clanChatUI;
    [SerializeField] private UIClanBattleLogPanel clanBattleLogUI;
    [SerializeField] private UISprite clanChatNewMark;
    
    /// <summary>
    /// Base refresh period in seconds. The auto-refresh loop waits this long between checks (at
    /// least 1 second) and refetches when the last fetch is at least 10 seconds short of it old.
    /// </summary>
    [SerializeField] private float refreshWarInfoTimeTotalSeconds = 60f;

    private UIClanMarkFinishedItem leftClanMarkFinishedItem;
    private UIClanMarkFinishedItem rightClanMarkFinishedItem;

    /// <summary>
    /// Pool of stage items, index-aligned with the stage list last drawn; items are reused across
    /// rebuilds and surplus ones are hidden, never destroyed.
    /// </summary>
    private List<UIClanWarStageInfoItem> warStageInfoList = new List<UIClanWarStageInfoItem>();
    /// <summary>
    /// Pool of chain markers, reused in order of appearance; markers beyond those placed in the
    /// last build are hidden.
    /// </summary>
    private List<UIChainBattlePoint> chainBattlePointList = new List<UIChainBattlePoint>();

    /// <summary>
    /// Handles for coroutines started by name; a non-null handle keeps a second copy from starting
    /// and marks that the coroutine needs stopping.
    /// </summary>
    private Coroutine autoRefreshWarInfo;
    private Coroutine updateClanTimeCoroutine;
    private Coroutine updateClanChatCoroutine;

    /// <summary>
    /// True while the own clan's tab is shown; set inside the fade-out callbacks and read by
    /// OnChangeClanClick and ApplyClanUI.
    /// </summary>
    private bool isMyClanTab = true;
    /// <summary>
    /// Number of stages in the last built list, used to center the scroll content when it holds
    /// five or fewer items.
    /// </summary>
    private int clanMemberCount;
    /// <summary>
    /// False until the first stage build after OnEnter, so that build passes NONE as the win point
    /// show type and every later rebuild passes ALL.
    /// </summary>
    private bool isStageAnimation;

    /// <summary>
    /// True when the player's clan is the war's first clan. It is false when there is no war info,
    /// so every left/right choice below then treats the player's clan as the second clan.
    /// </summary>
    private bool isMyClanByClan1
    {
        get
        {
            if (MonoSingleton<ClanManager>.instance.clanWarInfo == null)
            {
                return false;
            }

            return MonoSingleton<ClanManager>.instance.ClanIdx == MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx1;
        }
    }

    /// <summary>
    /// Name stored by BackUpPanelName, so reopening the panel returns to the tab last picked.
    /// </summary>
    private string restorePanel
    {
        get { return MonoSingleton<ClanManager>.instance.restorePanelName; }
    }

    /// <summary>
    /// When there is no current war but a previous one exists, the result popup is requested first.
    /// With no war info nothing else is set up, so the stage rows and popup items stay as they
    /// were.
    /// </summary>
    public override void OnEnter()
    {
        if (MonoSingleton<ClanManager>.instance.WarIdx <= 0L &&
            MonoSingleton<ClanManager>.instance.PrevWarIdx > 0L)
        {
            MonoSingleton<ClanManager>.instance.GetClanWarResult(
                (result, warResult, rankingList, playLogList) =>
                {
                    if (result.isSuccess && warResult != null)
                    {
                        Intent intent = new Intent();
                        intent.AddIntentData("CLAN_WAR_LOG_INFO", warResult);
                        UIPopupUtil.ShowPopup("ClanWarResultPopup", intent, true);
                    }
                });
        }

        if (MonoSingleton<ClanManager>.instance.clanWarInfo == null)
        {
            return;
        }

        if (modePopupList != null)
        {
            // Resets the dropdown's shown text to the quick-move caption; picking an item runs
            // OnCurrentPopupSelected, which switches game modes and does not keep the selection.
            modePopupList.value = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_QuickMove");
        }

        // Cleared before OnRefreshClan so the first stage build of this visit uses the NONE show
        // type.
        isStageAnimation = false;

        OnRefreshClan();
        OnRefreshModePopupList();
    }

    /// <summary>
    /// Inventory is fetched at most once per raised flag; the flag is cleared right after the
    /// request is sent, not when the reply arrives. The coroutines are started only if their
    /// handles are null, which OnDisable and OnExit reset.
    /// </summary>
    private void OnEnable()
    {
        if (MonoSingleton<ClanManager>.instance.isNeedRefreshClanInventory)
        {
            MonoSingleton<ClanManager>.instance.GetClanInventory((result, inventory) =>
            {
                OnRefreshInventory();
            });
            MonoSingleton<ClanManager>.instance.isNeedRefreshClanInventory = false;
        }

        if (autoRefreshWarInfo == null)
        {
            autoRefreshWarInfo = StartCoroutine("OnAutoRefreshWarInfo");
        }

        if (updateClanChatCoroutine == null)
        {
            updateClanChatCoroutine = StartCoroutine("OnUpdateClanChatList");
        }
    }

    /// <summary>
    /// Handles a pick in the mode dropdown; the data strings compared here must match those set in
    /// OnRefreshModePopupList.
    /// </summary>
    public void OnCurrentPopupSelected()
    {
        if (UIPopupList.current == null || UIPopupList.current.data == null)
        {
            return;
        }

        AudioController.Play("UI_ButtonDown");

        switch ((string)UIPopupList.current.data)
        {
            case "TRAINING":
                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.Training);
                break;
            case "SKILL":
                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillShopMode);
                break;
            case "DEFENSE_SETTING":
                // Own stage entry, captured here so the callback below can open that member's
                // profile.
                Evdebex.Clan.ClanWarStageInfo myWarStageInfo = MonoSingleton<ClanManager>.instance.GetMyClanWarStageInfo();

                // While the war is still in its Ready phase the defense setup mode opens directly;
                // in any later state the own stage's target info is fetched first and, on success,
                // the profile for the stage's member is shown.
                if (MonoSingleton<ClanManager>.instance.GetClanWarState() == ClanState.Ready)
                {
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanDefenseGloveMode);
                }
                else
                {
                    MonoSingleton<ClanManager>.instance.GetClanWarTargetUserInfo(MonoSingleton<ClanManager>.instance.WarIdx, myWarStageInfo,
                          (result, profile) =>
                          {
                              if (result.isSuccess)
                              {
                                  UIPanelManager.ShowProfilePanel(myWarStageInfo.MemberIdx);
                              }
                          });
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the dropdown from scratch each time so its captions follow the current string
    /// table; the second argument of each item is the key read back by OnCurrentPopupSelected.
    /// </summary>
    private void OnRefreshModePopupList()
    {
        if (modePopupList == null)
        {
            return;
        }

        modePopupList.Clear();

        modePopupList.AddItem(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Profile_StatsTap_DropDwonHighButton_GoTraining"), "TRAINING");
        modePopupList.AddItem(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Profile_SkillTap_Button_SkillManage"), "SKILL");
        modePopupList.AddItem(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_QuickDefenceSetting"), "DEFENSE_SETTING");
    }

    /// <summary>
    /// Reopens the tab last recorded by BackUpPanelName: "playerPanel" opens the own clan tab and
    /// any other stored name opens the opponent tab. With no stored name neither tab is built.
    /// </summary>
    private void OnRefreshClan()
    {
        if (restorePanel != null)
        {
            if (restorePanel.Equals("playerPanel"))
            {
                OnMyClanClick();
            }
            else
            {
                OnOpponentClanClick();
            }
        }
    }

    /// <summary>
    /// Coroutines started with a string name are stopped here with the same string, as Unity
    /// requires; the handles are cleared so OnEnable can start them again.
    /// </summary>
    private void OnDisable()
    {
        if (autoRefreshWarInfo != null)
        {
            StopCoroutine("OnAutoRefreshWarInfo");
            autoRefreshWarInfo = null;
        }

        if (updateClanTimeCoroutine != null)
        {
            StopCoroutine("OnUpdateClanTime");
            updateClanTimeCoroutine = null;
        }

        if (updateClanChatCoroutine != null)
        {
            StopCoroutine("OnUpdateClanChatList");
            updateClanChatCoroutine = null;
        }
    }

    /// <summary>
    /// Redraws everything that depends on current ClanManager data, without rebuilding the stage
    /// rows. The battle log is refreshed only while its panel is open.
    /// </summary>
    public void OnRefreshAll()
    {
        OnRefreshWarInfo();
        OnRefreshBattlePoint();
        OnRefreshInventory();

        if (clanBattleLogUI != null && clanBattleLogUI.gameObject.activeSelf)
        {
            clanBattleLogUI.RefreshBattleLogList();
        }
    }

    /// <summary>
    /// Runs while the manager exists, the clan has a war and the war has not reached End; each
    /// condition is checked again after every wait. Example with the default 60: a fetch is sent
    /// when at least 50 seconds have passed since the manager's last refresh, then the loop sleeps
    /// 60 seconds.
    /// </summary>
    private IEnumerator OnAutoRefreshWarInfo()
    {
        while (MonoSingleton<ClanManager>.available
            && MonoSingleton<ClanManager>.instance.clanInfo.WarIdx > 0L
            && MonoSingleton<ClanManager>.instance.GetClanWarState() != ClanState.End)
        {
            if ((CommonUtil.UTCNow - MonoSingleton<ClanManager>.instance.lastRefreshWarInfoTime).TotalSeconds >=
                Mathf.Max(refreshWarInfoTimeTotalSeconds - 10f, 1f))
            {
                MonoSingleton<ClanManager>.instance.GetClanWarInfo(MonoSingleton<ClanManager>.instance.clanInfo.WarIdx, MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx,
                (result, isWarEnd, warInfo, stageList1, stageList2, defenceInfo, attackTargetList, inventory1, inventory2, clanWarBattleLogs) =>
                {
                    // A reply that reports the war as ended is ignored here; the countdown
                    // coroutine handles the end of the war.
                    if (result.isSuccess && !isWarEnd)
                    {
                        // Tab 0 rebuilds the player's own clan's stage list; any other tab
                        // rebuilds the list of the first clan whose index differs from the
                        // player's, that is, list 1 unless the player is clan 1, in which case
                        // list 2.
                        if (MonoSingleton<ClanManager>.instance.lastWarTabIdx == 0)
                        {
                            if (MonoSingleton<ClanManager>.instance.ClanIdx == MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx1)
                            {
                                OnCreateWarStage(MonoSingleton<ClanManager>.instance.warStageInfoList1);
                                OnCreateChainBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList1);
                            }
                            else if (MonoSingleton<ClanManager>.instance.ClanIdx == MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx2)
                            {
                                OnCreateWarStage(MonoSingleton<ClanManager>.instance.warStageInfoList2);
                                OnCreateChainBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList2);
                            }
                        }
                        else
                        {
                            if (MonoSingleton<ClanManager>.instance.ClanIdx != MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx1)
                            {
                                OnCreateWarStage(MonoSingleton<ClanManager>.instance.warStageInfoList1);
                                OnCreateChainBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList1);
                            }
                            else if (MonoSingleton<ClanManager>.instance.ClanIdx != MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx2)
                            {
                                OnCreateWarStage(MonoSingleton<ClanManager>.instance.warStageInfoList2);
                                OnCreateChainBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList2);
                            }
                        }
                        // Redraws names, counts, points and inventory after the rows, since those
                        // read the same freshly fetched manager data.
                        OnRefreshAll();
                    }
                });
            }

            yield return new WaitForSeconds(Mathf.Max(refreshWarInfoTimeTotalSeconds, 1f));
        }

        yield return null;
    }

    /// <summary>
    /// The own side shows shared cash plus offence and defence counts of three item kinds; the
    /// enemy side shows only its shared cash, with each of those item texts set to a
    /// hidden-resource caption.
    /// </summary>
    private void OnRefreshInventory()
    {
        ClanInventory myInventory = isMyClanByClan1 ? MonoSingleton<ClanManager>.instance.clan1Inventory : MonoSingleton<ClanManager>.instance.clan2Inventory;
        ClanInventory enemyInventory = isMyClanByClan1 ? MonoSingleton<ClanManager>.instance.clan2Inventory : MonoSingleton<ClanManager>.instance.clan1Inventory;

        if (myInventory != null)
        {
            myInventoryUI.blackGoldText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_TopMenu_BlackGold_Value", isMyClanByClan1 ? MonoSingleton<ClanManager>.instance.clanWarInfo.ShareCash1.ToString("n0") : MonoSingleton<ClanManager>.instance.clanWarInfo.ShareCash2.ToString("n0"));
            myInventoryUI.chocoBarText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_BattleMenu_ChocobarValue_Color", myInventory.OffenceChocobar, myInventory.DefenceChocobar);
            myInventoryUI.rageText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_BattleMenu_RageValue_Color", myInventory.OffenceRage, myInventory.DefenceRage);
            myInventoryUI.DrinkText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_BattleMenu_GetupItemValue_Color", myInventory.OffenceRecoveryDrink, myInventory.DefenceRecoveryDrink);
        }

        if (enemyInventory != null)
        {
            enemyInventoryUI.blackGoldText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_TopMenu_BlackGold_Value", isMyClanByClan1 ? MonoSingleton<ClanManager>.instance.clanWarInfo.ShareCash2.ToString("n0") : MonoSingleton<ClanManager>.instance.clanWarInfo.ShareCash1.ToString("n0"));

            enemyInventoryUI.chocoBarText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_EnemyClan_HiddenResource");
            enemyInventoryUI.rageText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_EnemyClan_HiddenResource");
            enemyInventoryUI.DrinkText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_EnemyClan_HiddenResource");
        }
    }

    /// <summary>
    /// Lays out one item per stage, alternating tables: index 0, 2, 4 go to the top table and 1, 3,
    /// 5 to the bottom. Missing items are instantiated and appended to the pool; existing ones are
    /// reused by index.
    /// </summary>
    private void OnCreateWarStage(List<ClanWarStageInfo> warStageList)
    {
        ClanWinPointShowType winPointShowType = ClanWinPointShowType.NONE;
        if (isStageAnimation)
        {
            winPointShowType = ClanWinPointShowType.ALL;
        }

        for (int i = 0; i < warStageList.Count; i++)
        {
            UIClanWarStageInfoItem item = null;

            // The pool only grows, so a list of 6 after a list of 8 reuses items 0 to 5 and hides
            // 6 and 7 below.
            if (warStageInfoList.Count < (i + 1))
            {
                item = GameObjectUtils.AttatchObject<UIClanWarStageInfoItem>((i % 2 == 0) ? topTable.transform : bottomTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "ClanWarStageInfoItem"));
                warStageInfoList.Add(item);
            }
            else
            {
                item = warStageInfoList[i];
            }

            item.gameObject.SetActive(true);
            item.Initialization(i, warStageList[i], this, winPointShowType);
        }

        if (warStageList.Count < warStageInfoList.Count)
        {
            for (int i = warStageList.Count; i < warStageInfoList.Count; i++)
            {
                warStageInfoList[i].gameObject.SetActive(false);
            }
        }

        // Both tables are repositioned after all items are activated or hidden, so hidden items
        // leave no gaps.
        topTable.Reposition();
        bottomTable.Reposition();

        clanMemberCount = warStageList.Count;
        // From here on every rebuild during this visit passes ALL as the show type.
        isStageAnimation = true;
    }

    /// <summary>
    /// Places a chain marker between stage i and i+1 whenever both reach the configured win point
    /// maximum. The x position starts 500 to the right of the top table's local x and moves right
    /// by 432 after an even index and 290 after an odd one; for example, markers after stages 0, 1
    /// and 2 sit at +500, +932 and +1222.
    /// </summary>
    private void OnCreateChainBattlePoint(List<ClanWarStageInfo> warStageList)
    {
        int chainBattlePointStage = 0;
        float addTopTableX = topTable.transform.localPosition.x + 500f;
        int clanWarWinpointMax = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarWinpointMax();
        
        for (int i = 0; i < warStageList.Count; i++)
        {
            // The count check stops the last stage from comparing with a neighbor that does not
            // exist; a run of three qualifying stages yields two markers.
            if (warStageList[i].Score >= clanWarWinpointMax && warStageList.Count > (i + 1) && warStageList[i + 1].Score >= clanWarWinpointMax)
            {
                UIChainBattlePoint item = null;

                if (chainBattlePointList.Count < chainBattlePointStage + 1)
                {
                    item = GameObjectUtils.AttatchObject<UIChainBattlePoint>(stageScrollView.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ChainBattlePoint"));
                    chainBattlePointList.Add(item);

                    // chainBattlePointStage counts markers placed in this build; it is incremented
                    // in both branches so it also indexes the next pooled marker.
                    chainBattlePointStage++;
                }
                else
                {
                    item = chainBattlePointList[chainBattlePointStage++];
                }

                item.gameObject.SetActive(true);
                // The position is taken before this iteration's step is added, so the marker sits
                // at the x reached for stage i; the y of -200 is fixed.
                item.transform.localPosition = new Vector3(addTopTableX, -200f, 0);

                // Passes whether the first stage of the pair is in the top table (even index).
                item.Initialization(i % 2 == 0);
            }

            addTopTableX += (i % 2 == 0) ? 432f : 290f; // 홀수(Bottom), 짝수(Top)
        }

        // Markers past those placed this time stay in the pool but are hidden.
        if (chainBattlePointStage < chainBattlePointList.Count)
        {
            for (int i = chainBattlePointStage; i < chainBattlePointList.Count; i++)
            {
                chainBattlePointList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The left slider and text take the points computed from the opponent's stage list, the right
    /// ones from the own clan's list. Both are divided by a maximum derived from the count of stage
    /// list 1; for example, 30 points against a maximum of 90 sets the slider to about 0.33.
    /// </summary>
    private void OnRefreshBattlePoint()
    {
        int clan1BattlePoint = isMyClanByClan1 ? ClanExtensions.GetCurrentClanBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList2) : ClanExtensions.GetCurrentClanBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList1);
        int clan2BattlePoint = isMyClanByClan1 ? ClanExtensions.GetCurrentClanBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList1) : ClanExtensions.GetCurrentClanBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList2);
        float maxBattlePoint = ClanExtensions.GetMaxClanBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList1.Count);

        leftBattlePointSlider.value = clan1BattlePoint / maxBattlePoint;
        rightBattlePointSlider.value = clan2BattlePoint / maxBattlePoint;

        leftBattlePointText.text = clan1BattlePoint.ToString();
        rightBattlePointText.text = clan2BattlePoint.ToString();
    }

    /// <summary>
    /// Left side is always the player's clan and right side the opponent, whichever tab is open.
    /// Also starts the countdown if it is not running and creates or updates the two clan marks.
    /// </summary>
    private void OnRefreshWarInfo()
    {
        leftClanName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName",
            isMyClanByClan1 ? MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName1 : MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName2);
        rightClanName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName",
            isMyClanByClan1 ? MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName2 : MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName1);

        ClanState clanState = MonoSingleton<ClanManager>.instance.GetClanWarState();

        if (clanWarStateLabel != null)
        {
            // Any state other than Ready, including End, shows the in-progress caption.
            bool tmp_isReady = (clanState == ClanState.Ready);
            string tmp_key = tmp_isReady ? "Scene_Clan_Desc_MakeReadyTime" : "Scene_Clan_Desc_WarInProgress";
            clanWarStateLabel.SetTextWithId(tmp_key);
        }

        leftRemainAttackCount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Battle_TotalAttackValue",
            isMyClanByClan1 ? ClanExtensions.GetRemainAttackCount(MonoSingleton<ClanManager>.instance.warStageInfoList1) : ClanExtensions.GetRemainAttackCount(MonoSingleton<ClanManager>.instance.warStageInfoList2));
        rightRemainAttackCount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Battle_TotalAttackValue",
            isMyClanByClan1 ? ClanExtensions.GetRemainAttackCount(MonoSingleton<ClanManager>.instance.warStageInfoList2) : ClanExtensions.GetRemainAttackCount(MonoSingleton<ClanManager>.instance.warStageInfoList1));

        // OnUpdateClanTime calls this method itself on the Ready to Start change; the handle is
        // already set then, so no second countdown starts.
        if (updateClanTimeCoroutine == null)
        {
            updateClanTimeCoroutine = StartCoroutine("OnUpdateClanTime");
        }

        OnCreateClanMark(ref leftClanMarkFinishedItem, leftClanMarkParent, isMyClanByClan1 ? MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId1 : MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId2);
        OnCreateClanMark(ref rightClanMarkFinishedItem, rightClanMarkParent, isMyClanByClan1 ? MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId2 : MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId1);
    }

    /// <summary>
    /// Creates the mark item under its parent the first time and keeps it through the ref field, so
    /// later calls only reinitialize it with the given symbol id and recalculate its depth against
    /// this panel.
    /// </summary>
    private void OnCreateClanMark(ref UIClanMarkFinishedItem targetItem, GameObject targetParent, string symbolMarkId)
    {
        if (targetItem == null)
        {
            targetItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(targetParent.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
        }
        targetItem.Initialization(symbolMarkId);
        targetItem.AutoCalculateNextDepth(gameObject);
    }

    /// <summary>
    /// Counts down once per second while the war is Ready (to its start date) or Start (to its end
    /// date). At one hour or more it prints total hours, minutes and seconds, so 26 h 5 min 3 s
    /// shows "26:05:03"; below one hour it prints "MM:SS". Negative parts are clamped to 0.
    /// </summary>
    private IEnumerator OnUpdateClanTime()
    {
        ClanState clanState = MonoSingleton<ClanManager>.instance.GetClanWarState();
        // Invalid here means the countdown has not yet seen the Ready state, so a war first seen
        // already in progress does not trigger the extra redraw below.
        ClanState prevState = ClanState.Invalid;

        while (clanState == ClanState.Ready || clanState == ClanState.Start)
        {
            if (clanState == ClanState.Ready)
            {
                prevState = ClanState.Ready;
                
                TimeSpan remainTime = MonoSingleton<ClanManager>.instance.clanWarInfo.StartDate - CommonUtil.UTCNow;

                if (remainTime.TotalHours >= 1)
                {
                    timeText.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Max(0, (int)remainTime.TotalHours), Mathf.Max(0, remainTime.Minutes), Mathf.Max(0, remainTime.Seconds));
                }
                else
                {
                    timeText.text = string.Format("{0:00}:{1:00}", Mathf.Max(0, remainTime.Minutes), Mathf.Max(0, remainTime.Seconds));
                }
            }
            else if (clanState == ClanState.Start)
            {
                // On the first tick after Ready turns into Start, names, counts and marks are
                // redrawn once to match the new state.
                if (prevState == ClanState.Ready)
                {
                    OnRefreshWarInfo();
                    prevState = ClanState.Start;
                }

                TimeSpan remainTime = MonoSingleton<ClanManager>.instance.clanWarInfo.EndDate - CommonUtil.UTCNow;

                if (remainTime.TotalHours >= 1)
                {
                    timeText.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Max(0, (int)remainTime.TotalHours), Mathf.Max(0, remainTime.Minutes), Mathf.Max(0, remainTime.Seconds));
                }
                else
                {
                    timeText.text = string.Format("{0:00}:{1:00}", Mathf.Max(0, remainTime.Minutes), Mathf.Max(0, remainTime.Seconds));
                }
            }

            yield return new WaitForSeconds(1f);

            // The state is read again after the wait, so the loop exits on the first tick that
            // finds neither Ready nor Start.
            clanState = MonoSingleton<ClanManager>.instance.GetClanWarState();
        }

        // The result is requested only when the war has ended, or when the state is the enum's
        // default value and a previous war index exists.
        if (clanState == ClanState.End || (clanState == default(ClanState) && MonoSingleton<ClanManager>.instance.PrevWarIdx > 0L))
        {
            // An open stage popup of either side is closed before the result popup is requested.
            if (MonoSingleton<UIPopupManager>.instance.IsShowPopup("MyClanWarStagePopup") || MonoSingleton<UIPopupManager>.instance.IsShowPopup("OpponentClanWarStagePopup"))
            {
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
            }

            yield return new WaitForSeconds(1f);

            MonoSingleton<ClanManager>.instance.GetClanWarResult(
                (result, warResult, rankingList, playLogList) =>
                {
                    if (result.isSuccess && warResult != null)
                    {
                        Intent intent = new Intent();
                        intent.AddIntentData("CLAN_WAR_LOG_INFO", warResult);
                        UIPopupUtil.ShowPopup("ClanWarResultPopup", intent, true);
                    }
                });
        }
    }

    /// <summary>
    /// Fades the stage area out and, once the fade finishes, rebuilds it from the own clan's list,
    /// sets the texts for this tab and fades back in. If the player's clan index matches neither
    /// clan, no list is rebuilt and clanMemberCount keeps the last value.
    /// </summary>
    public void OnMyClanClick()
    {
        if (stageScrollView == null)
        {
            return;
        }

        stageScrollView.GetComponent<UIPanel>().FadeOut(() =>
        {
            if (MonoSingleton<ClanManager>.instance.ClanIdx == MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx1)
            {
                OnCreateWarStage(MonoSingleton<ClanManager>.instance.warStageInfoList1);
                OnCreateChainBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList1);
                clanName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName1);
            }
            else if (MonoSingleton<ClanManager>.instance.ClanIdx == MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx2)
            {
                OnCreateWarStage(MonoSingleton<ClanManager>.instance.warStageInfoList2);
                OnCreateChainBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList2);
                clanName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName2);
            }

            stageScrollView.contentPivot = (clanMemberCount <= 5) ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;
            stageScrollView.ResetPosition();

            // Read by the auto-refresh loop to pick the same side's list on its next refresh.
            MonoSingleton<ClanManager>.instance.lastWarTabIdx = 0;
            modePopupList.gameObject.SetActive(true);
            changeClanBtn.GetComponentInChildren<UILabel>().text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_EnemyClan");
            clanType.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_DefenceZone");
     
            // isMyClanTab is set after OnRefreshAll; none of the refresh methods reads it, but
            // ApplyClanUI below does, so it must stay after this assignment.
            OnRefreshAll();

            isMyClanTab = true;

            ApplyClanUI();

            stageScrollView.GetComponent<UIPanel>().FadeIn(null);
        });

        // Runs right away, before the fade callback, so the stored tab changes even while the
        // rebuild is still pending.
        BackUpPanelName("playerPanel");
    }

    /// <summary>
    /// Toggles between the two tabs using the flag set by the last completed tab switch.
    /// </summary>
    public void OnChangeClanClick()
    {
        if (isMyClanTab)
        {
            OnOpponentClanClick();
        }
        else
        {
            OnMyClanClick();
        }
    }

    public void OnOpenBattleLogClick()
    {
        clanBattleLogUI.gameObject.SetActive(true);
        clanBattleLogUI.RefreshBattleLogList();
    }

    public void OnHelpClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.ClanExhibition, true);
    }

    /// <summary>
    /// Opens the purchase panel without setting selectIAPGoodsType, unlike the three handlers below
    /// that set it before opening.
    /// </summary>
    public void OnInAppBlackGoldClick()
    {
        UIPanelManager.ShowInAppPurchase(5);
    }

    public void OnInAppChocoBarClick()
    {
        UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.Chocobar;
        UIPanelManager.ShowInAppPurchase(5);
    }

    public void OnInAppRageClick()
    {
        UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.RAGE;
        UIPanelManager.ShowInAppPurchase(5);
    }

    public void OnInAppDrinkClick()
    {
        UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.Drink;
        UIPanelManager.ShowInAppPurchase(5);
    }

    /// <summary>
    /// Mirror of OnMyClanClick for the other side: the list chosen is list 1 unless the player is
    /// clan 1, in which case list 2. The mode dropdown is hidden on this tab.
    /// </summary>
    public void OnOpponentClanClick()
    {
        if (stageScrollView == null)
        {
            return;
        }

        stageScrollView.GetComponent<UIPanel>().FadeOut(() =>
        {
            if (MonoSingleton<ClanManager>.instance.ClanIdx != MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx1)
            {
                OnCreateWarStage(MonoSingleton<ClanManager>.instance.warStageInfoList1);
                OnCreateChainBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList1);
                clanName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName1);
            }
            else if (MonoSingleton<ClanManager>.instance.ClanIdx != MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx2)
            {
                OnCreateWarStage(MonoSingleton<ClanManager>.instance.warStageInfoList2);
                OnCreateChainBattlePoint(MonoSingleton<ClanManager>.instance.warStageInfoList2);
                clanName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", MonoSingleton<ClanManager>.instance.clanWarInfo.ClanName2);
            }

            stageScrollView.contentPivot = (clanMemberCount <= 5) ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;
            stageScrollView.ResetPosition();

            MonoSingleton<ClanManager>.instance.lastWarTabIdx = 1;
            modePopupList.gameObject.SetActive(false);
            changeClanBtn.GetComponentInChildren<UILabel>().text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_MyClan");
            clanType.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_BattleMenu_AttackZone");
         
            OnRefreshAll();

            isMyClanTab = false;

            ApplyClanUI();

            stageScrollView.GetComponent<UIPanel>().FadeIn(null);
        });

        BackUpPanelName("opponentPanel");
    }

    private void BackUpPanelName(string panelName)
    {
        MonoSingleton<ClanManager>.instance.restorePanelName = panelName;
    }

    /// <summary>
    /// Shows the ring object that matches the open tab and swaps the top bar sprite.
    /// </summary>
    private void ApplyClanUI()
    {
        myRingObj.SetActive(isMyClanTab);
        opponentRingObj.SetActive(!isMyClanTab);
        topLineSprite.spriteName = isMyClanTab ? "TCH_ClanGUI_frm_ClanCamp_Bar001" : "TCH_ClanGUI_frm_ClanCamp_Bar002";
    }

    /// <summary>
    /// Opens the chat only when the fetch returns a list; it then hides the new-message mark and
    /// records the chat time in the manager.
    /// </summary>
    public void OnOpenClanChatClick()
    {
        if (clanChatUI == null)
        {
            return;
        }

        MonoSingleton<ClanManager>.instance.RequestGetClanChatList((result, clanChatList) =>
        {
            if (clanChatList != null)
            {
                clanChatNewMark.cachedGameObject.SetActive(false);
                clanChatUI.gameObject.SetActive(true);
                clanChatUI.Initalization(clanChatList);
                MonoSingleton<ClanManager>.instance.UpdateLastClanChatTimeTick();
            }
        });
    }

    /// <summary>
    /// Polls the chat list while there is a current war. A new request is sent only after the
    /// previous reply has cleared isRequest, and each request is followed by a wait of the
    /// configured refresh seconds plus one. While a reply is pending the loop yields a frame at a
    /// time and checks the exit condition.
    /// </summary>
    private IEnumerator OnUpdateClanChatList()
    {
        if (MonoSingleton<ClanManager>.instance.WarIdx <= 0L && MonoSingleton<ClanManager>.instance.PrevWarIdx > 0L)
        {
            yield break;
        }

        float refreshTime = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChatRefreshSecs() + 1f;
        bool isRequest = false;

        while (true)
        {
            if (!isRequest)
            {
                isRequest = true;
                MonoSingleton<ClanManager>.instance.RequestGetClanChatList((result, clanChatList) =>
                {
                    isRequest = false;
                    // When the chat panel is open the list is pushed into it; otherwise the
                    // manager's new-message flag decides whether the new-message mark is shown.
                    if (clanChatUI != null && clanChatUI.gameObject.activeSelf)
                    {
                        clanChatUI.Initalization(clanChatList);
                    }
                    else if (MonoSingleton<ClanManager>.instance.isNewClanChatMessage)
                    {
                        clanChatNewMark.cachedGameObject.SetActive(true);
                    }
                });

                yield return new WaitForSeconds(refreshTime);
            }

            if (MonoSingleton<ClanManager>.instance.WarIdx <= 0L && MonoSingleton<ClanManager>.instance.PrevWarIdx > 0L)
            {
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Same teardown as OnDisable, plus clearing isStageAnimation and resetting the scroll
    /// position, then the base exit runs last.
    /// </summary>
    public override void OnExit()
    {
        isStageAnimation = false;
        stageScrollView.ResetPosition();

        if (autoRefreshWarInfo != null)
        {
            StopCoroutine("OnAutoRefreshWarInfo");
            autoRefreshWarInfo = null;
        }

        if (updateClanTimeCoroutine != null)
        {
            StopCoroutine("OnUpdateClanTime");
            updateClanTimeCoroutine = null;
        }

        if (updateClanChatCoroutine != null)
        {
            StopCoroutine("OnUpdateClanChatList");
            updateClanChatCoroutine = null;
        }

        base.OnExit();
    }
}
