/*
 * Shows the profile of the clan last loaded into ClanManager: labels, league emblem, experience
 * bar, clan marks, a six-row stats list and, for the player's own clan, the shared item stock.
 * Everything happens in OnEnter, which reads ClanManager.lastClanProfileInfo once into curInfo.
 * The helpers OnCreateClanMark and OnCreateClanPlayLogs read that same field and return early when
 * it is null. Mark and stat-row objects are created on first entry and kept, so later entries only
 * rewrite their contents.
 */
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex;
using Evdebex.Clan;
using System.Collections.Generic;
using UnityEngine;

public class UIClanProfilePanel : UIPanelActivity
{
    [SerializeField]
    private UILabel clanName;
    [SerializeField]
    private UILabel clanLevel;
    [SerializeField]
    private UILabel clanAccrueExp;
    [SerializeField]
    private UILabel clanMemberCount;
    [SerializeField]
    private UILabel clanBlackGold;
    [SerializeField]
    private UILabel clanIntroduce;
    [SerializeField]
    private UILabel masterName;
    [SerializeField]
    private UILabel masterTotalStatLv;
    [SerializeField]
    private UILabel masterGreeting;
    [SerializeField]
    private UITexture masterSocialTexture;
    [SerializeField]
    private UISprite masterNationality;
    [SerializeField]
    private GameObject clanInfoMarkParent;
    [SerializeField]
    private GameObject clanMasterMarkParent;
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UITable scrollViewTable;
    [SerializeField]
    private UILabel leagueGradeText;
    [SerializeField]
    private UISprite clanGradeSprite;
    [SerializeField]
    private UILabel matchRecordText;
    [SerializeField]
    private UILabel clanRankingText;
    [SerializeField]
    private UISlider expSlider;
    [SerializeField]
    private GameObject inventoryObj;
    [SerializeField]
    private UILabel chocobarText;
    [SerializeField]
    private UILabel drinkText;
    [SerializeField]
    private UILabel rageText;
    [SerializeField]
    private UILabel expValue;
    /// <summary>
    /// Two separate mark instances, one in the clan info area and one beside the master, both
    /// showing the clan's symbol.
    /// </summary>
    private UIClanMarkFinishedItem clanInfoMarkFinishedItem;
    private UIClanMarkFinishedItem clanMasterMarkFinishedItem;
    /// <summary>
    /// The profile being shown; set at the start of OnEnter and read by the helpers.
    /// </summary>
    private ClanProfileInfo curInfo;
    /// <summary>
    /// Six stat rows, filled by position in OnCreateClanPlayLogs; the list stays empty until the
    /// first entry.
    /// </summary>
    private List<UIClanPlayInfoListItem> clanPlayInfoList = new List<UIClanPlayInfoListItem>();
    public override void OnEnter()
    {
        // With no loaded profile the panel keeps whatever it showed before.
        curInfo = MonoSingleton<ClanManager>.instance.lastClanProfileInfo;
        if (curInfo == null)
        {
            return;
        }
        clanName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", new object[1]
        {
            curInfo.ClanName
        });
        clanLevel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_Level_Value", new object[1]
        {
            curInfo.Level
        });
        // "n0" adds digit grouping with no decimals, so 1234567 becomes 1,234,567 under an English
        // culture.
        clanAccrueExp.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_AllContribute_Value", new object[1]
        {
            curInfo.AccrueExp.ToString("n0")
        });
        clanMemberCount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_Member_Value", new object[2]
        {
            curInfo.MemberCount,
            curInfo.Level.GetMaxMemberCount()
        });
        clanBlackGold.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_TopMenu_BlackGold_Value", new object[1]
        {
            curInfo.ShareCash.ToString("n0")
        });
        clanIntroduce.text = curInfo.Introduction;
        // The localized title and the master's name are joined with a single space rather than
        // through a format key.
        masterName.text = string.Format("{0} {1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_ClanManager"), curInfo.MasterMemberName);
        masterTotalStatLv.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanManager_TrainingLevel", new object[1]
        {
            curInfo.MasterMemberAllStatLevel
        });
        masterGreeting.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_StatsTap_Greeting_Color", new object[1]
        {
            curInfo.Notice
        });
        // A Division of zero or below means the clan has no league placement. The league name and
        // the emblem then fall back to division 1, while the ranking line shows the no-ranking
        // text.
        leagueGradeText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_Name_League_Value", new object[1]
        {
            ((curInfo.Division > 0) ? curInfo.Division : 1).GetClanDivision()
        });
        if (curInfo.Division > 0)
        {
            clanRankingText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_Ranking_Value", new object[2]
            {
                curInfo.Division.GetClanDivision(),
                curInfo.DivisionRank
            });
        }
        else
        {
            clanRankingText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_Ranking_NonValue");
        }
        matchRecordText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_WinLoseRecord", new object[3]
        {
            curInfo.TotalWinCount,
            curInfo.TotalDrawCount,
            curInfo.TotalLoseCount
        });
        clanGradeSprite.spriteName = string.Format("TCH_ClanGUI_ico_Emblem_{0}", (curInfo.Division > 0) ? curInfo.Division : 1);
        int clanMaxLevel = MonoSingleton<ClanManager>.instance.clanMaxLevel;
        ClanLevelExpInfo clanLevelExpInfo = MonoSingleton<ClanManager>.instance.GetClanLevelExpInfo(curInfo.Level);
        ClanLevelExpInfo nextLevelExpInfo = MonoSingleton<ClanManager>.instance.GetClanLevelExpInfo(curInfo.Level + 1);
        // At the maximum level the bar is full and a max text is shown; otherwise the bar measures
        // progress within the current level.
        if (clanMaxLevel == curInfo.Level)
        {
            expSlider.value = 1f;
            expValue.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_CurrentContribute_Max");
        }
        else if (clanLevelExpInfo != null && nextLevelExpInfo != null)
        {
            // Both values are measured from the current level's threshold and floored at zero; if
            // either level entry is missing, the bar and its text are left unchanged. Example:
            // thresholds of 1000 and 1500 with 1200 accrued give a span of 500, progress of 200
            // and a bar at 0.4, and the text receives 200 and 500.
            float levelExpSpan = Mathf.Max((float)nextLevelExpInfo.Exp - (float)clanLevelExpInfo.Exp, 0f);
            float levelExpProgress = Mathf.Max((float)curInfo.AccrueExp - (float)clanLevelExpInfo.Exp, 0f);
            // Clamp01 keeps the bar within 0..1 when the accrued exp is already past the next
            // threshold.
            expSlider.value = Mathf.Clamp01(levelExpProgress / levelExpSpan);
            expValue.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_CurrentContribute_Value", new object[2]
            {
                levelExpProgress,
                levelExpSpan
            });
        }
        // Passes this panel, the master texture and the master's thumbnail URL to the thumbnail
        // helper.
        MarlboroExtension.SetThumbnailImage(this, masterSocialTexture, curInfo.MasterMemberThumbnailUrl);
        masterNationality.SetFlagImage(curInfo.MasterMemberCountry);
        OnCreateClanMark(ref clanInfoMarkFinishedItem, clanInfoMarkParent);
        if (clanInfoMarkFinishedItem != null)
        {
            // Only the info-area mark is enlarged, to 1.5 times in x and y; the master mark keeps
            // its prefab scale.
            clanInfoMarkFinishedItem.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        }
        OnCreateClanMark(ref clanMasterMarkFinishedItem, clanMasterMarkParent);
        OnCreateClanPlayLogs();
        // The stock is shown only when the player belongs to a clan (ClanIdx above zero), the
        // profile is that same clan, and the inventory has been loaded. In every other case the
        // whole block is hidden.
        bool showInventory = MonoSingleton<ClanManager>.instance.ClanIdx > 0 && curInfo.ClanIdx == MonoSingleton<ClanManager>.instance.ClanIdx && MonoSingleton<ClanManager>.instance.myClanInventory != null;
        inventoryObj.SetActive(showInventory);
        if (showInventory)
        {
            // Each line pairs the offence and defence amounts of one item type.
            chocobarText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_Chocobar_Value", new object[2]
            {
                MonoSingleton<ClanManager>.instance.myClanInventory.OffenceChocobar,
                MonoSingleton<ClanManager>.instance.myClanInventory.DefenceChocobar
            });
            rageText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_Rage_Value", new object[2]
            {
                MonoSingleton<ClanManager>.instance.myClanInventory.OffenceRage,
                MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRage
            });
            drinkText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_Drink_Value", new object[2]
            {
                MonoSingleton<ClanManager>.instance.myClanInventory.OffenceRecoveryDrink,
                MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRecoveryDrink
            });
        }
    }
    /// <summary>
    /// Creates the mark under targetParent on first use, written back through ref so the caller's
    /// field keeps it. It then shows curInfo's symbol and sets its draw depth relative to this
    /// panel.
    /// </summary>
    private void OnCreateClanMark(ref UIClanMarkFinishedItem targetItem, GameObject targetParent)
    {
        if (curInfo == null)
        {
            return;
        }
        if (targetItem == null)
        {
            targetItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(targetParent.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
        }
        targetItem.Initialization(curInfo.SymbolMarkId);
        targetItem.AutoCalculateNextDepth(base.gameObject);
    }
    private void OnCreateClanPlayLogs()
    {
        if (curInfo == null || clanPlayInfoList == null)
        {
            return;
        }
        // Rows are created only once and later entries reuse the same six objects, so the count
        // here must cover the indices 0 to 5 used below.
        if (clanPlayInfoList.Count <= 0)
        {
            for (int i = 0; i < 6; i++)
            {
                clanPlayInfoList.Add(CreateClanPlayInfo());
            }
        }
        clanPlayInfoList[0].Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_Name_TotalWinSuccess"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_TotalWinSuccess_Value", new object[1]
        {
            curInfo.AttackSuccessCount
        }));
        clanPlayInfoList[1].Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_Name_TotalDefenceSuccess"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_TotalDefenceSuccess_Value", new object[1]
        {
            curInfo.DefenceSuccessCount
        }));
        clanPlayInfoList[2].Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_Name_TotalChainSuccess"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_TotalChainSuccess_Value", new object[1]
        {
            curInfo.ChainBonusCount
        }));
        clanPlayInfoList[3].Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_Name_TotalMaxWinSuccess"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_TotalMaxWinSuccess_Value", new object[1]
        {
            curInfo.PerfectClearCount
        }));
        clanPlayInfoList[4].Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_Name_BestLootedGold"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_BestLootedGold_Value", new object[1]
        {
            curInfo.TopAccrueShareCash
        }));
        clanPlayInfoList[5].Initialization(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Profile_Name_BestClanLeagueRecord"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_BestClanLeagueRecord_Value", new object[2]
        {
            (curInfo.TopDivision > 0) ? Mathf.Max(1, curInfo.TopDivision).GetClanDivision() : "-",
            (curInfo.TopDivisionRank > 0) ? curInfo.TopDivisionRank.ToString() : "-"
        }));
    }
    private UIClanPlayInfoListItem CreateClanPlayInfo()
    {
        // New rows are parented to the table inside the scroll view.
        return GameObjectUtils.AttatchObject<UIClanPlayInfoListItem>(scrollViewTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "ClanPlayInfoListItem"));
    }
    public override void OnExit()
    {
        // No per-panel cleanup; the created marks and rows stay for the next entry.
        base.OnExit();
    }
}
