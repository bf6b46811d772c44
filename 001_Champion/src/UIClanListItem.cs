/*
 * Shows one clan as a row in a clan list. SetClanInfo activates the row, stores the ClanInfo and
 * the parent panel, and draws the mark, name, notice and member count against the configured
 * maximum. It also shows whichever of the auto-join and manual-join markers matches, and keeps an
 * optional click callback.
 */
using UnityEngine;
using Champion.UI;
using Evdebex.Xml;
using Evdebex.GameCustomData;
using Evdebex.Clan;
using TelteRex;

public class UIClanListItem : MonoBehaviour
{
	#region Variables
	[SerializeField]
	UITexture _clanMark;
	[SerializeField]
	UILabelHelper _clanNameLabel;
	[SerializeField]
	UILabelHelper _clanDescLabel;
	[SerializeField]
	UILabelHelper _memberCountLabel;
	[SerializeField]
	GameObject _objAutoJoin;
	[SerializeField]
	GameObject _objManualJoin;

	UIClanMainPanel _clanMainPanel;
	[HideInInspector]
	public ClanInfo info { get; private set; }

	public delegate void EventDelegate(UIClanListItem item);
	EventDelegate onClick;
	#endregion

	public void SetClanInfo(ClanInfo clanInfo, UIClanMainPanel clanMainPanel, EventDelegate click = null)
	{
		gameObject.SetActive(true);

		info = clanInfo;
		
		// The mark path is the manager's prefix followed by the symbol mark id.
		string picPath = string.Format("{0}{1}", MonoSingleton<ClanManager>.instance.ClanMarkPath, info.SymbolMarkId);
		_clanMark.SetTexture(picPath);
		_clanNameLabel.DoRefresh(info.Name);
		_clanDescLabel.DoRefresh(info.Notice);
		
		int maxMemberCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();

		_memberCountLabel.DoRefresh(info.MemberCount, maxMemberCount);
		_objAutoJoin.SetActive(info.AutoJoin);
		_objManualJoin.SetActive(!info.AutoJoin);

		_clanMainPanel = clanMainPanel;
		onClick = click;
	}

	/// <summary>
	/// Passes this row to the callback from SetClanInfo; with no callback, nothing happens.
	/// </summary>
	public void OnItemClick()
	{
		if (onClick != null)
			onClick(this);
	}
	/// <summary>
	/// Opens the clan info popup with the clan index, the parent panel and the ClanInfo, unless
	/// that popup is already showing.
	/// </summary>
	public void OnClanInfo()
	{
		string panelType = "ClanInfoPopup";
		if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(panelType))
			return;

		Intent intent = new Intent();
		intent.AddIntentData<long>("CLAN_IDX", info.ClanIdx);
		intent.AddIntentData<UIClanMainPanel>("PARENT", _clanMainPanel);
		intent.AddIntentData<ClanInfo>("CLAN_INFO", info);

		UIPopupUtil.ShowPopup(panelType, intent);
	}
}
