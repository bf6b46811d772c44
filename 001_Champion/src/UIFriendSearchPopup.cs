/*
 * Finds a player by name and sends a friend request through the social service. On success it
 * clears the field, shows a confirmation and refreshes the parent tab. Failures show the server
 * error popup.
 */
using System.Collections.Generic;
using TelteRex;
using Evdebex.Xml;
using UnityEngine;
using StringTable = Evdebex.StringTable;

public class UIFriendSearchPopup : UIPopupActivity
{
	[SerializeField]
	private UIInput _nameInput;

	private UITabActivity _parent;

	public override void OnCreate(Intent it)
	{
		// This is an as-cast, so a PARENT of another type gives null here, and the later refresh
		// would then fail.
		_parent = (it["PARENT"] as UITabActivity);
		// Uses the UIInputFilter's validator only when one sits on the input's object. Otherwise
		// the input keeps its existing validation.
		UIInputFilter component = _nameInput.gameObject.GetComponent<UIInputFilter>();
		if (component != null)
		{
			_nameInput.onValidate = component.CustomValidate;
		}
	}

	public override void OnClose()
	{
	}

	public void OnInputChange()
	{
	}

	/// <summary>
	/// Submitting the field behaves like pressing the request button.
	/// </summary>
	public void OnInputSubmit()
	{
		OnRequestButton();
	}

	public void OnRequestButton()
	{
		MaldivesSocialFriend.Instance.RequestFindFriendByName(_nameInput.value, delegate(MaldivesResult result)
		{
			if (result.isSuccess)
			{
				OnResultMessage(result);
				_parent.OnRefresh();
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	private void OnResultMessage(MaldivesResult result)
	{
		_nameInput.value = string.Empty;
		UIPopupUtil.ShowCommonPopup(BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_Globalfriendmenu_Friendrequest_Mylimitfail_Title"), BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_Globalfriendmenu_Friendsearch_Textfield_Requestsuccess"));
	}
}
