/*
 * Shows one opponent in a clan war next to the player's own stage entry, and offers actions
 * against that opponent: view their profile, watch past battles, or start an attack. OnCreate
 * reads the opponent's ClanWarStageInfo from the intent and the player's own entry from
 * ClanManager. It fills both sides with the same kind of labels, flag and clan mark. The click
 * handlers all act on the stored opponent entry, and each one makes a server request before it
 * opens another panel or popup. Backup writes the opponent entry back under the key OnCreate
 * reads, so the popup can be rebuilt.
 */
using Assets.Scripts.Maldives_PH2;
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using System.Collections.Generic;
using UnityEngine;

public class UIOpponentClanWarStagePopup : UIPopupActivity
{
    [SerializeField] UITexture myProfileTexture;
    [SerializeField] UISprite myCountrySprite;
    [SerializeField] UILabel myNameText;
    [SerializeField] UILabel myAllStateText;
    [SerializeField] UILabel myGreetingText;
    [SerializeField] GameObject myClanMarkParent;
    [SerializeField] UITexture enemyProfileTexture;
    [SerializeField] UISprite enemyCountrySprite;
    [SerializeField] UILabel enemyNameText;
    [SerializeField] UILabel enemyAllStateText;
    [SerializeField] UILabel enemyGreetingText;
    [SerializeField] GameObject enemyClanMarkParent;
    [SerializeField] UIButton enemyStateInfoBtn;
    [SerializeField] UIButton replayBtn;
    [SerializeField] TCImageButton attackMatchBtn;
    [SerializeField] UILabel attackCountText;
    [SerializeField] UILabel myAttackCountText;
    [SerializeField] UILabel opponentAttackCountText;
    [SerializeField] GameObject attackObject;
    [SerializeField] GameObject scoutObject;

    UIClanMarkFinishedItem myClanMarkFinishedItem;
    UIClanMarkFinishedItem enemyClanMarkFinishedItem;

    /// <summary>
    /// The player's entry can be null, and each UI block in OnCreate checks for that before using
    /// it. The opponent entry is the one the click handlers rely on.
    /// </summary>
    ClanWarStageInfo myClanWarStageInfo;
    ClanWarStageInfo enemyClanWarStageInfo;

    public override void OnCreate(Intent it)
    {
        if (!it.Contains("CLAN_WAR_STAGE_INFO"))
        {
            OnCancel();
        }

        myClanWarStageInfo = ClanManager.instance.GetMyClanWarStageInfo();
        enemyClanWarStageInfo = it["CLAN_WAR_STAGE_INFO"] as ClanWarStageInfo;

        // The scout layout is shown while the war is still in the Ready state, or when the player
        // has no stage entry. In every other case the attack layout is shown, with the
        // remaining-attack count and the attack button.
        if (ClanManager.instance.GetClanWarState() == ClanState.Ready || myClanWarStageInfo == null)
        {
            scoutObject.SetActive(true);
            attackObject.SetActive(false);
        }
        else
        {
            scoutObject.SetActive(false);
            attackObject.SetActive(true);
        }

        if (myClanWarStageInfo != null)
        {
            myNameText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Main_NickName_Color", myClanWarStageInfo.MemberName);
            myAllStateText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Battle_AllStatPoint", myClanWarStageInfo.AllStatLevel);
            myGreetingText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_StatsTap_Greeting_Color", myClanWarStageInfo.Introduction);
            MarlboroExtension.SetThumbnailImage(this, myProfileTexture, myClanWarStageInfo.ThumbnailUrl);
            myCountrySprite.SetFlagImage(myClanWarStageInfo.Country);

            // The mark item is instantiated under its parent only the first time. Later OnCreate
            // calls reuse it and only re-initialize it.
            if (myClanMarkFinishedItem == null)
                myClanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(
                    myClanMarkParent.transform,
                    Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));

            // A war record holds two clans. The mark id is SymbolMarkId1 when ClanIdx1 matches
            // this entry's clan, and SymbolMarkId2 otherwise.
            myClanMarkFinishedItem.Initialization(ClanManager.instance.clanWarInfo.ClanIdx1 == myClanWarStageInfo.ClanIdx ? ClanManager.instance.clanWarInfo.SymbolMarkId1 : ClanManager.instance.clanWarInfo.SymbolMarkId2);
            myClanMarkFinishedItem.AutoCalculateNextDepth(gameObject);

            // Remaining attacks are the table's maximum minus the attacks already used. For
            // example, a maximum of 3 with 1 used gives 2. Both count labels show this same value.
            var attackCountValue = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarMaxAttackCount() - myClanWarStageInfo.AttackCount;
            attackCountText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_BattleMenu_MyAttackValue", attackCountValue);
            myAttackCountText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_BattleMenu_MyAttackValue", attackCountValue);
            // The attack button is enabled only while at least one attack remains. At 0 or below
            // it stays disabled.
            attackMatchBtn.isEnabled = attackCountValue > 0;
        }

        if (enemyClanWarStageInfo != null)
        {
            enemyNameText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Main_NickName_Color", enemyClanWarStageInfo.MemberName);
            enemyAllStateText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Battle_AllStatPoint", enemyClanWarStageInfo.AllStatLevel);
            enemyGreetingText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_StatsTap_Greeting_Color", enemyClanWarStageInfo.Introduction);
            MarlboroExtension.SetThumbnailImage(this, enemyProfileTexture, enemyClanWarStageInfo.ThumbnailUrl);
            enemyCountrySprite.SetFlagImage(enemyClanWarStageInfo.Country);

            if (enemyClanMarkFinishedItem == null)
                enemyClanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(
                    enemyClanMarkParent.transform,
                    Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));

            // The opponent's remaining count is computed the same way, from the opponent's own
            // AttackCount, and formatted with the same string key as the player's count.
            var attackCountValue = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarMaxAttackCount() - enemyClanWarStageInfo.AttackCount;
            opponentAttackCountText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_BattleMenu_MyAttackValue", attackCountValue);
            enemyClanMarkFinishedItem.Initialization(ClanManager.instance.clanWarInfo.ClanIdx1 == enemyClanWarStageInfo.ClanIdx ? ClanManager.instance.clanWarInfo.SymbolMarkId1 : ClanManager.instance.clanWarInfo.SymbolMarkId2);
            enemyClanMarkFinishedItem.AutoCalculateNextDepth(gameObject);
        }
    }

    /// <summary>
    /// Opens the opponent's profile panel only after the war target request succeeds. On failure
    /// the popup stays open and nothing else happens.
    /// </summary>
    public void OnEnemyStateInfoClick()
    {
        if (enemyClanWarStageInfo == null)
            return;

        ClanManager.instance.GetClanWarTargetUserInfo(ClanManager.instance.WarIdx, enemyClanWarStageInfo,
            (MaldivesResult result, ClanMatchUserProfile profile) =>
            {
                if (result.isSuccess)
                {
                    UIPanelManager.ShowProfilePanel(enemyClanWarStageInfo.MemberIdx);
                    OnCancel();
                }
            });
    }

    /// <summary>
    /// Asks the server for this opponent's battles in the current war. On success it passes the
    /// list to the replay popup under "BATTLE_LIST". On failure nothing is shown.
    /// </summary>
    public void OnReplayClick()
    {
        ClanService.GetStageBattleList(ClanManager.instance.WarIdx, enemyClanWarStageInfo.MemberIdx, (MaldivesResult result, List<ClanWarBattleInfo> battleList) =>
        {
            if (result.isSuccess)
            {
                Intent it = new Intent();
                it.AddIntentData<List<ClanWarBattleInfo>>("BATTLE_LIST", battleList);
                UIPopupUtil.ShowPopup("ClanBattleReplayPopup", it, true);
            }
        });
    }

    /// <summary>
    /// Runs two local checks before the server request, and each failed check shows a common popup
    /// and stops. The first check is whether this member was already attacked. The second is
    /// whether the opponent's AttackDate has not yet passed.
    /// </summary>
    public void OnAttackMatchClick()
    {
        if (enemyClanWarStageInfo == null)
            return;

        if (ClanManager.instance.IsAlreadyAttackTarget(enemyClanWarStageInfo.MemberIdx))
        {
            UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Clan_Battle_AlreadyAttacked"));
            return;
        }

        var tillSurvivalSeconds = 0;
        // Blocks the attack while the current UTC time is at or before AttackDate plus
        // tillSurvivalSeconds minutes. With the value 0, the attack is allowed only once
        // AttackDate itself has passed.
        if (CommonUtil.UTCNow <= enemyClanWarStageInfo.AttackDate.AddMinutes(tillSurvivalSeconds))
        {
            UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Server_ErrorCode_98739"));
            return;
        }

        ClanManager.instance.GetClanWarTargetUserInfo(ClanManager.instance.WarIdx, enemyClanWarStageInfo,
            (MaldivesResult result, ClanMatchUserProfile matchUserProfile) =>
            {
                if (result.isSuccess)
                {
                    // Prepares the shared enemy character from the fetched profile before
                    // switching mode. Existing skills are removed first so that SetSkills starts
                    // from an empty set. The profile is also stored on ReplayService, and the
                    // built character data becomes GameManager's searchedData.
                    GameManager.enemy.cachedGameObject.SetActive(true);
                    GameManager.enemy.skillSystem.RemoveAll();
                    ReplayService.matchTargetProfile = matchUserProfile;

                    PcCharacterData data = matchUserProfile.MakeCharacterData();

                    MonoSingleton<GameManager>.instance.searchedData = data;
                    // Equipment is applied to the enemy object, and its skills are set in the
                    // Default group, before the NPC is selected and the game mode changes to
                    // ClanWaitMode. The popup closes last.
                    data.RefreshEquipData(GameManager.enemy, true);
                    GameManager.enemy.skillSystem.SetSkills(Champion.Skill.SkillGroup.Default, data.skills);

                    MonoSingleton<Npc>.instance.SelectNpc(data);
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanWaitMode);
                    OnCancel();
                }
            });
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Only the opponent entry needs saving, because OnCreate always reads the player's own entry
    /// again from ClanManager.
    /// </summary>
    public override Intent Backup()
    {
        Intent it = base.Backup();
        it["CLAN_WAR_STAGE_INFO"] = enemyClanWarStageInfo;
        return it;
    }
}
