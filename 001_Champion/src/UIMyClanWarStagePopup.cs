/*
 * Shows one clan war stage member's profile, clan mark and remaining attacks. From here the player
 * goes either to their own defense setup or to that member's profile and replays. OnCreate reads
 * the stage info from the intent, fills the labels, picks which of the two warring clans' marks to
 * show and decides whether the stage belongs to the local player. That decision, together with the
 * war being in the Ready state, sets both the defense button label and what OnDefenseSettingClick
 * does. Backup writes the stage info back under the same key that OnCreate reads.
 */
using System.Collections.Generic;
using TelteRex;
using Assets.Scripts.Maldives_PH2;
using Evdebex.Clan;
using Evdebex.Xml;
using Evdebex.StringTable;
using UnityEngine;

/// <summary>
/// UI에서 선택한 클랜멤버에 대한 방어 세팅정보 보면서 리프레시 하는 부분
/// </summary>
public class UIMyClanWarStagePopup : UIPopupActivity
{
    [SerializeField]
    private UITexture profileTexture = null;
    [SerializeField]
    private UISprite countrySprite = null;
    [SerializeField]
    private UILabel clanMemberName = null;
    [SerializeField]
    private UILabel totalStateText = null;
    [SerializeField]
    private UILabel greetingText = null;
    [SerializeField]
    private UILabel defenseBtnText = null;
    [SerializeField]
    private GameObject clanMarkParent = null;
    [SerializeField]
    private UIButton defenseSettingBtn = null;
    [SerializeField]
    private UIButton replayBtn = null;

    [SerializeField]
    private UILabel remainAttackCountText = null;

    private UIClanMarkFinishedItem clanMarkFinishedItem = null;

    /// <summary>
    /// Set in OnCreate, and true only when the stage's member index equals the local player's
    /// member index.
    /// </summary>
    private bool isMyStageInfo = false;

    private ClanWarStageInfo clanWarStageInfo = null;

    public override void OnCreate(Intent it)
    {
        // Without stage info the popup closes at once, since every later step reads that info.
        if (!it.Contains("CLAN_WAR_STAGE_INFO"))
        {
            OnCancel();
            return;
        }

        clanWarStageInfo = it["CLAN_WAR_STAGE_INFO"] as ClanWarStageInfo;

        clanMemberName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Main_NickName_Color", clanWarStageInfo.MemberName);
        totalStateText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Battle_AllStatPoint", clanWarStageInfo.AllStatLevel);
        greetingText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_StatsTap_Greeting_Color", clanWarStageInfo.Introduction);

        MarlboroExtension.SetThumbnailImage(this, profileTexture, clanWarStageInfo.ThumbnailUrl);
        countrySprite.SetFlagImage(clanWarStageInfo.Country);

        // The mark item is created only once and reused if OnCreate runs again, so later calls
        // refresh only its contents.
        if (clanMarkFinishedItem == null)
        {
            clanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(clanMarkParent.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
        }

        // The stage's clan index is matched against the war's first clan. Any other value shows
        // the second clan's mark.
        clanMarkFinishedItem.Initialization(MonoSingleton<ClanManager>.instance.clanWarInfo.ClanIdx1 == clanWarStageInfo.ClanIdx ? MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId1 : MonoSingleton<ClanManager>.instance.clanWarInfo.SymbolMarkId2);
        clanMarkFinishedItem.AutoCalculateNextDepth(gameObject);

        isMyStageInfo = clanWarStageInfo.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX;

        // The own-defense label appears only for the player's own stage while the war is Ready.
        // OnDefenseSettingClick uses the same condition to allow editing.
        defenseBtnText.text = isMyStageInfo && MonoSingleton<ClanManager>.instance.GetClanWarState() == ClanState.Ready ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Battle_MyDefenceSetting") : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_Battle_OtherDefenceSetting");

        // 남은 공격 기회 표시
        int remainCount = BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetClanWarMaxAttackCount() - clanWarStageInfo.AttackCount;

        // The remaining count is the table's maximum minus the attacks already made. With a
        // maximum of 3 and an AttackCount of 1, it shows 2.
        remainAttackCountText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Clan_BattleMenu_MyAttackValue", remainCount);
    }


    public override void OnClose()
    {
    }

    public override Intent Backup()
    {
        Intent it = base.Backup();

        // Stored under the key that OnCreate checks, so a restored intent passes that check
        // instead of closing the popup.
        it["CLAN_WAR_STAGE_INFO"] = clanWarStageInfo;

        return it;
    }

    /// <summary>
    /// 리플레이 보기
    /// </summary>
    public void OnReplayClick()
    {
        // Requests the battle list for the current war and this member. The replay popup opens
        // only on success, and a failed request leaves the screen unchanged.
        ClanService.GetStageBattleList(MonoSingleton<ClanManager>.instance.WarIdx, clanWarStageInfo.MemberIdx, (result, battleList) => {
            if (result.isSuccess)
            {
                Intent it = new Intent();
                it.AddIntentData<System.Collections.Generic.List<ClanWarBattleInfo>>("BATTLE_LIST", battleList);

                UIPopupUtil.ShowPopup("ClanBattleReplayPopup", it, true);
            }
        });
    }

    /// <summary>
    /// 방어 세팅 보기
    /// </summary>
    public void OnDefenseSettingClick()
    {
        // On the player's own stage in the Ready state, the game switches straight to defense
        // setup mode. Every other case opens the member's profile instead.
        if (isMyStageInfo && MonoSingleton<ClanManager>.instance.GetClanWarState() == ClanState.Ready)
        {
            MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanDefenseGloveMode);
            OnCancel();
        }
        else
        {
            if (clanWarStageInfo == null)
                return;

            // The profile panel opens and this popup closes only after the target info request
            // succeeds.
            MonoSingleton<ClanManager>.instance.GetClanWarTargetUserInfo(MonoSingleton<ClanManager>.instance.WarIdx, clanWarStageInfo, (result, profile) => {
                if (result.isSuccess)
                {
                    UIPanelManager.ShowProfilePanel(clanWarStageInfo.MemberIdx);
                    OnCancel();
                }
            });
        }
    }
}
