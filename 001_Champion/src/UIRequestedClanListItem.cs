/*
 * Draws one row in the list of clans the player has asked to join: level, name, member count and
 * clan mark. It lets the player open the clan's details or withdraw the request. Both actions go
 * through the owning UIClanNoneMember panel, so Initialization must set the panel and the history
 * entry before any click.
 */
using Evdebex;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIRequestedClanListItem : MonoBehaviour
{
    [SerializeField] UILabel _clanName;
    [SerializeField] UILabel _clanCount;
    [SerializeField] GameObject clanMarkParent;

    ClanJoinHistoryInfo clanJoinHistoryInfo;
    UIClanNoneMember targetPanel;
    UIClanMarkFinishedItem clanMarkFinishedItem;
    public void Initialization(ClanJoinHistoryInfo _clanJoinInfo, UIClanNoneMember panel)
    {
        clanJoinHistoryInfo = _clanJoinInfo;
        targetPanel = panel;

        _clanName.text = string.Format("{0} {1}"
                                        , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Level", clanJoinHistoryInfo.ClanLevel)
                                        , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", clanJoinHistoryInfo.ClanName));
        // The maximum member count is derived from the clan level stored in the history entry.
        _clanCount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_NumberofPeople", clanJoinHistoryInfo.MemberCount, clanJoinHistoryInfo.ClanLevel.GetMaxMemberCount());

        // The mark item is created once per row, and reused when the row is initialized again.
        if (clanMarkFinishedItem == null)
            clanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(
                clanMarkParent.transform,
                Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));

        clanMarkFinishedItem.Initialization(_clanJoinInfo.SymbolMarkId);
    }

    public void OnJoinCancelClick()
    {
        if (targetPanel == null || clanJoinHistoryInfo == null)
            return;

        // The cancel request sends the clan and the requesting member's index. Its callback
        // receives a result code, and the panel is updated only when the request itself succeeds.
        ClanManager.instance.JoinCancelClanMember(clanJoinHistoryInfo.ClanIdx, clanJoinHistoryInfo.FromMemberIdx, (result, result_code, clan_idx) =>
        {
            if (result.isSuccess)
            {
                // Code 0 means the request was withdrawn, so the panel reloads its join history.
                // Code 1 shows an already-joined popup, and the panel switches to the member page
                // once that popup is confirmed. Any other code, or a failed request, changes
                // nothing.
                if (result_code == 0)
                {
                    targetPanel.RefreshClanJoinHistory();
                }
                else if (result_code == 1)
                {
                    UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanMember_AlreadyJoinClan"),
                        true, () =>
                        {
                            targetPanel.ChangeClanMemberPage();
                        });
                }
            }
        });
    }

    public void OnDetailClick()
    {
        if (targetPanel == null || clanJoinHistoryInfo == null)
            return;
        targetPanel.GetClanProfileInfo(clanJoinHistoryInfo.ClanIdx);
    }
}
