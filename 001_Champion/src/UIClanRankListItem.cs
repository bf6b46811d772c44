/*
 * Fills one clan leaderboard row from a ClanInfo: the mark texture, rank number and icon, points,
 * name, notice, and the member count against the table's maximum. OnClanInfo opens the clan info
 * popup for the clan that SetClanInfo stored.
 */
using Champion.UI;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.Xml;
using UnityEngine;
using Evdebex;

public class UIClanRankListItem : MonoBehaviour
{
    public delegate void EventDelegate(UIClanRankListItem item);
    private EventDelegate onClick;

    [SerializeField]
    private UISprite _rankMark;
    [SerializeField]
    private UILabelHelper _rankLabel;

    [SerializeField]
    private UITexture _clanMark;

    [SerializeField]
    private UILabelHelper _clanNameLabel;

    [SerializeField]
    private UILabelHelper _clanPointLabel;

    [SerializeField]
    private UILabelHelper _clanDescLabel;

    [SerializeField]
    private UILabelHelper _memberCountLabel;

    [HideInInspector]
    public ClanInfo info { get; private set; }

    public void SetClanInfo(ClanInfo clanInfo, EventDelegate click = null)
    {
        gameObject.SetActive(true);

        info = clanInfo;

        // clan mark
        string clanMarkName = string.Format("{0}{1}", ClanManager.instance.ClanMarkPath, info.SymbolMarkId);
        // The mark path joins ClanManager's path prefix and the symbol id with nothing between
        // them.
        _clanMark.SetTexture(clanMarkName);

        // clan info
        _rankLabel.DoRefresh(info.ClanRank);

        // mark
        _rankMark.spriteName = "None";
        // The sprite is reset to "None" first, so a recycled row that showed a top-three icon
        // loses it for a lower rank. Ranks up to 3 take their icon from
        // Constants.GetRankingIconName.
        if (info.ClanRank <= 3)
        {
            string rankIconName = Constants.GetRankingIconName((int)clanInfo.ClanRank);
            _rankMark.spriteName = rankIconName;
        }

        _clanPointLabel.DoRefresh(info.ClanPoint);
        _clanNameLabel.DoRefresh(info.Name);
        _clanDescLabel.DoRefresh(info.Notice);
        int maxMemberCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
        // Shows the current member count beside the maximum read from the game custom data table.
        _memberCountLabel.DoRefresh(info.MemberCount, maxMemberCount);

        onClick = click;
    }

    public void OnItemClick()
    {
        if (onClick != null)
            onClick(this);
    }

    public void OnClanInfo()
    {
        string popupKey = "ClanInfoPopup";
        // Does nothing when the popup is already open, so repeated taps do not open it again.
        if (!UIPopupManager.instance.IsShowPopup(popupKey))
        {
            Intent intent = new Intent();
            intent.AddIntentData("CLAN_IDX", info.ClanIdx);
            intent.AddIntentData("CLAN_INFO", info);
            UIPopupUtil.ShowPopup(popupKey, intent, true);
        }
    }
}
