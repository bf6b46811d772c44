using UnityEngine;

/// <summary>
/// Clan management tab with the clan's name and notice; its buttons open the name and mark change
/// popups, which refresh this tab after a change (the name popup through its PARENT, the mark popup through SUCCESS).
/// </summary>
public class UIClanManagementInfoTab : UITabActivity
{
    [SerializeField] private UILabel _clanName;
    [SerializeField] private UILabel _clanNotice;

    public override void OnEnterPanel() { OnRefresh(); }

    public override void OnLeavePanel() { }

    public override void OnClose() { }

    public override void OnRefresh()
    {
        var info = MonoSingleton<ClanManager>.instance.clanInfo;
        if (info == null) return;
        if (_clanName != null) _clanName.text = info.Name;
        if (_clanNotice != null) _clanNotice.text = info.Notice;
    }

    public void OnNameChangeClick() { OpenChangePopup("ClanNameChangePopup"); }

    public void OnMarkChangeClick() { OpenChangePopup("ClanMarkChangePopup"); }

    private void OpenChangePopup(string popupName)
    {
        Intent intent = new Intent();
        intent.AddIntentData("PARENT", this);
        intent.AddIntentData("SUCCESS", (System.Action)OnRefresh);
        UIPopupUtil.ShowPopup(popupName, intent, true);
    }
}
