/*
 * Draws one row in the recommended-clan list: level and name, member count against the level's
 * maximum, greeting, free-join marker and clan mark. It passes detail and join clicks to the
 * owning UIClanNoneMember panel. Initialization must run first, because the click handlers do
 * nothing while the clan or panel is unset.
 */
using Evdebex;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIRecommandClanListItem : MonoBehaviour
{
    [SerializeField] UILabel _clanName;
    [SerializeField] UILabel _clanInfo;
    [SerializeField] UILabel _clanGreetings;
    [SerializeField] GameObject detailButton;
    [SerializeField] GameObject JoinButton;
    [SerializeField] GameObject freeJoinShow;
    [SerializeField] GameObject clanMarkParent;
    ClanInfo clanInfo;
    UIClanNoneMember targetPanel;

    UIClanMarkFinishedItem clanMarkFinishedItem;
    public void Initialization(ClanInfo info, UIClanNoneMember panel)
    {
        // A null clan leaves the row's earlier state as it was.
        if (info == null)
            return;

        clanInfo = info;
        targetPanel = panel;

        var btn = JoinButton.GetComponent<UIButton>();
        if (btn != null)
        {
            // Join is enabled only when all three hold: the player is in no clan (ClanIdx of 0 or
            // less), the join-request list is loaded, and there is no pending request to this
            // clan. A list that is not loaded yet keeps the button disabled.
            btn.isEnabled = PCDataManager.instance.ClanIdx <= 0
                                                        && ClanManager.instance.clanJoinReqList != null
                                                        && !ClanManager.instance.clanJoinReqList.Exists(x => x.ClanIdx == info.ClanIdx);
        }

        freeJoinShow.SetActive(clanInfo.AutoJoin);
        _clanName.text = string.Format("{0} {1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Level", clanInfo.Level), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", clanInfo.Name));
        // Shows the current member count beside the maximum, which is derived from the clan's
        // level.
        _clanInfo.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_NumberofPeople", clanInfo.MemberCount, info.Level.GetMaxMemberCount());
        _clanGreetings.text = clanInfo.Introduction;
        if (clanMarkFinishedItem == null)
            clanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(
                    clanMarkParent.transform,
                    Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));

        clanMarkFinishedItem.Initialization(clanInfo.SymbolMarkId);
    }

    public void OnDetailClick()
    {
        if (targetPanel == null || clanInfo == null)
            return;
        targetPanel.GetClanProfileInfo(clanInfo.ClanIdx);
    }

    public void OnJoinClick()
    {
        if (targetPanel == null || clanInfo == null)
            return;

        // Checks clan membership again on click, because the button state was set only at
        // Initialization and may be out of date.
        if (PCDataManager.instance.ClanIdx > 0)
            return;

        targetPanel.JoinClanMember(clanInfo.ClanIdx);

    }

}
