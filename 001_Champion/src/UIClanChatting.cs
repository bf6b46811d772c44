/*
 * Drives the clan chat panel. Entering it loads the player's profile picture, falling back to the
 * default thumbnail on failure. It also resets the input prompt, stores the current UTC time as
 * the chat's last-check time, hides the parent's new-message mark and requests the chat list. Each
 * list received is sorted oldest first and fed to a recycling scroll view, whose item callback
 * reads the stored list by index. A sent message passes a bracket check and banned-word masking
 * before the request, and the reply replaces the list. Leaving stores the last-check time again
 * and hides the panel.
 */
using System;
using System.Collections.Generic;
using static Assets.Scripts.Maldives_PH2.ClanService;
using TelteRex;
using TelteRex.Util;
using Evdebex;
using Evdebex.Clan;
using Evdebex.StringTable;
using UnityEngine;

public class UIClanChatting : MonoBehaviour
{
	#region Variable

	[SerializeField] protected UITexture _socialTexture;
	[SerializeField] private UIClanMainPanel _parent;
	[SerializeField] private UIRecyclingScrollView _scrollView;
	
	private List<ClanChatInfo> _listClanChat;

	[SerializeField] private UILabel _labelMyChat;
	[SerializeField] private UIInput _inputMyChat;

	#endregion

	#region Public Methods
	
	public void OnEnter()
	{
		this.gameObject.SetActive(true);

		_socialTexture.SetProfilePicture(this, MonoSingleton<PCDataManager>.instance.ThumbnailUrl,
			(result, texture) =>
			{
				if (!result.isSuccess)
				{
					_socialTexture.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
				}
			});

		RefreshChat();
		
		DateTime utcNow = CommonUtil.UTCNow;
		CommonUtil.SetDateTime("CLAN_CHAT_LASTCHECK_TIME", utcNow);
		_parent._chanChatNewMark.SetActive(false);
		
		MonoSingleton<ClanManager>.instance.RequestGetClanChatList((result, chatList) =>
		{
			InitChatList(chatList);
		});
		
	}
	
	public void RefreshChatList(List<ClanChatInfo> chatList)
    {
		_listClanChat = chatList;
		_listClanChat.Sort(CompareFunc);

		if (_listClanChat != null && _listClanChat.Count > 0)
		{
			// This is read before reinitializing so that only a view already at its end is
			// auto-scrolled to the newest message.
			var isAtEnd = _scrollView.IsAtEnd();
            _scrollView.Initialization(_listClanChat.Count, OnScrolling);
			if (isAtEnd)
            {
                _scrollView.AutoScroll(_listClanChat.Count, 50, null);
            }
		}
    }

	private void InitChatList(List<ClanChatInfo> chatList)
	{
		_listClanChat = chatList;
		_listClanChat.Sort(CompareFunc);

		if (_listClanChat != null && _listClanChat.Count > 0)
		{
			_scrollView.Initialization(_listClanChat.Count, OnScrolling);

			// With fewer than four messages the view goes back to its first position; otherwise it
			// moves to the position given by the message count.
			if (_listClanChat.Count < 4)
			{
				_scrollView.ResetFirstPosition();
			}
			else
			{
                _scrollView.MoveTo(_listClanChat.Count);
			}
               
		}
	}

	/// <summary>
	/// Orders by SubmitDateTime ascending. The same reference, or a null on either side, compares
	/// as equal (0).
	/// </summary>
	public int CompareFunc(ClanChatInfo a, ClanChatInfo b)
	{
		if (a != b && a != null && b != null)
		{
			if (a.SubmitDateTime < b.SubmitDateTime)
			{
				return -1;
			}

			if (a.SubmitDateTime > b.SubmitDateTime)
			{
				return 1;
			}
		}

		return 0;
	}


	#endregion

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIClanChatListItem chatItem = item.GetComponent<UIClanChatListItem>();
		if (chatItem == null)
			return;
		
		// The index comes from the scroll view, which was initialized with this list's count.
		ClanChatInfo info = _listClanChat[index];
		chatItem.SetChatInfo(info, null);
	}

	#region UIEvent
	public void OnInputSelect()
	{
		if (_inputMyChat == null)
		{
			return;
		}

		// Clears the previous text so that each selection starts an empty message.
		_inputMyChat.value = string.Empty;
		_inputMyChat.isSelected = true;
	}

	public void OnChatInputDeselect()
	{
		RefreshChat();
	}

	public void RefreshChat()
	{
		if (_labelMyChat == null)
		{
			return;
		}

		// Puts the prompt text back after input ends; OnInputChat overwrites it while the player
		// types.
		_labelMyChat.text = StringTable.Instance.GetItem("Popup_ChatMessage_Chatavailable");
	}

	public void OnInputChat()
	{
		_labelMyChat.text = _inputMyChat.value;
	}

	public void OnChattingSubmit()
	{
		if (_labelMyChat == null)
		{
			return;
		}

		string message = _inputMyChat.value;

		if (string.IsNullOrEmpty(message))
		{
			return;
		}

		// Messages containing square brackets are rejected with a guide popup before any filtering
		// or sending.
		if (message.Contains("[") || message.Contains("]"))
		{
			string title = StringTable.Instance.GetItem("Popup_MessageEditBigBracketsGuide_Title");
			string desc = StringTable.Instance.GetItem("Popup_MessageEditBigBracketsGuide_Desc");
			UIPopupUtil.ShowCommonPopup(title, desc);
			return;
		}

		// An empty banned-word table is loaded first and the check waits for the load callback;
		// otherwise the check runs at once.
		if (BannedWordTable.Items.Count == 0)
		{
			MonoSingleton<ContainerLoader>.instance.Load(BannedWordTable.Instance, () => { CheckBannedWords(message); });
		}
		else
		{
			CheckBannedWords(message);
		}
	}

	private void CheckBannedWords(string message)
	{
		// Banned words are masked with '*' before the message is sent.
		string cheatMessage = BannedWordTable.Instance.Replace(message, '*');
		RequestChatting(cheatMessage);
	}

	private void RequestChatting(string message)
	{
		MonoSingleton<ClanManager>.instance.RequestSendClanChat(message, (result, chatList) =>
		{
			// The reply can arrive after the panel has closed; an inactive panel skips the focus
			// and list update.
			if (!gameObject.activeSelf)
			{
				return;
			}

			_inputMyChat.RemoveFocus();
			InitChatList(chatList);
		});
	}
	#endregion

	public void OnExit()
	{
		DateTime utcNow = CommonUtil.UTCNow;
		CommonUtil.SetDateTime("CLAN_CHAT_LASTCHECK_TIME", utcNow);
		_parent._chanChatNewMark.SetActive(false);

		this.gameObject.SetActive(false);
	}
}
