/*
 * Popup that loads the mail list from the server into a recycling scroll view and has a second tab
 * for clan join requests. OnCreate switches to the mail tab, shows loading text and starts
 * RefreshMailList, which waits one fixed update and then asks MaldivesMailPost to load.
 * OnMailDownloadResult filters the loaded list into cachedMailList and sizes the scroll view. The
 * scroll view calls OnChangeIndexCallback for each row it shows, which binds a UIMailListItem to
 * cachedMailList[index] with Refresh as its callback, so every read or delete reloads the whole
 * list.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Maldives_PH2;
using Champion.Advertisement;
using Champion.Game;
using Champion.UI;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Mail;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

using Champion.UI.Advertisement;

public class UIMailPopup : UIPopupActivity
{
	[SerializeField]	UISprite	_loadingProgress;
	[SerializeField] UILabel _nothingMessage;
	[SerializeField] TCImageButton _btnReadAll;

	/// <summary>
	/// Orders mails by MailIdx from highest to lowest, so index 12 comes before 7.
	/// </summary>
	private static MailOrderComparer _MailOrderComp = new MailOrderComparer();

	private class MailOrderComparer : IComparer<MailData>
	{
		public int Compare(MailData a, MailData b)
		{
			return b.MailIdx.CompareTo(a.MailIdx);
		}
	}

	/// <summary>
	/// 요청이 발생한 컨텐츠 메일 리스트
	/// </summary>
	List<MailData> cachedMailList;

	// 일반 메일 항목
	[SerializeField]	GameObject	_mailParentObj;		// 부모 오브젝트
	[SerializeField]	UIRecyclingScrollView	_mailScrollView;	// 스크롤 뷰

	// 클랜 가입 요청 항목
	[SerializeField]	GameObject _clanMailParentObj;		// 부모 오브젝트
	[SerializeField]	UIRecyclingScrollView	_clanMailScrollView;// 스크롤 뷰
	[SerializeField]	UITabButton _clanPostTabBtn;
	[SerializeField]	UITabButton _presentPostTabBtn;
    [SerializeField] GameObject _clanMailNothingMsg;
    /// <summary>
    /// Member indexes whose clan join requests are deleted on the server when the popup is
    /// cancelled.
    /// </summary>
    List<long> deleteClanJoinRecvMemberIdxList = new List<long>(); 
	
	/// <summary>
	/// 팝업 생성 @집계
	/// </summary>
	public override void OnCreate(Intent it)
	{
        // Cleared on each open so entries from an earlier opening are not sent again.
        deleteClanJoinRecvMemberIdxList.Clear();

        // 클랜 가입 요청에서 일반 메일 탭으로 갱신 방지
        OnMailTab();

        ShowLoadingProgress();
		StartCoroutine(RefreshMailList());

		if (MonoSingleton<GameItemManager>.available)
		{
			// The flag is cleared only when the GameItemManager singleton is available.
			MonoSingleton<GameItemManager>.instance.needRefreshReward = false;
		}
	}

	public override void OnClose()
	{
	}

    public override void OnCancel()
    {
        // 클랜 가입 요청이 있으면 요청 액션을 보내줌
        if (deleteClanJoinRecvMemberIdxList.Count > 0)
        {
            // With queued ids the popup clears and closes only inside the server callback,
            // whatever the result; SetOmegaEffect below runs immediately, before that callback.
            Assets.Scripts.Maldives_PH2.ClanService.DeleteClanJoinRecvHistory(deleteClanJoinRecvMemberIdxList, (MaldivesResult result) =>
            {
                ClearMail();
                base.OnCancel();
            });
        }
        // 아니면 실제 닫기
        else
        {
            ClearMail();
            base.OnCancel();
        }

        // 우편함 클로즈 => 피로도 충전 -> 메일 리스트 갱신
        NotificationExtension.SetOmegaEffect();
    }

    /// <summary>
    /// 로딩 메시지 표시
    /// </summary>
    void ShowLoadingProgress()
	{
		_nothingMessage.cachedGameObject.SetActive(true);
		_loadingProgress.cachedGameObject.SetActive(true);

		_nothingMessage.text = StringTable.Instance.GetItem("Popup_NewsPaper_PaperListLoadingGuide");
	}

	/// <summary>
	/// 메일이 없는 경우 메시지 표시
	/// </summary>
	void ShowNothingMessage()
	{
		_nothingMessage.cachedGameObject.SetActive(true);
		_loadingProgress.cachedGameObject.SetActive(false);

		_nothingMessage.text = StringTable.Instance.GetItem("Popup_NewsPaper_PaperListNoneGuide");
	}

	IEnumerator RefreshMailList()
	{
		// Waits one fixed update before asking for the mail list.
		yield return YieldInstructionCache.WaitForFixedUpdate;

		MaldivesMailPost.Instance.LoadMail(OnMailDownloadResult);
	}

	/// <summary>
	/// 메일을 읽은 후 호출되는 새로고침 기능
	/// </summary>
	void Refresh()
	{
		StartCoroutine(RefreshMailList());
		// The scroll position is reset right away, before the reloaded list arrives.
		_mailScrollView.ResetPosition();
	}

	/// <summary>
	/// 메일 다운로드 결과
	/// </summary>
	/// <param name="result"></param>
	void OnMailDownloadResult(MaldivesResult result)
	{
        try
        {
            if (result.isSuccess == false)
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
                return;
            }

            // If the popup was closed while loading, the result is dropped and the current rows
            // stay as they are.
            if (gameObject.activeInHierarchy == false)
            {
                return;
            }

            _loadingProgress.gameObject.SetActive(false);
            _nothingMessage.cachedGameObject.SetActive(false);

            if (cachedMailList == null)
            {
                cachedMailList = new List<MailData>();
            }

            // The cached list is rebuilt from scratch on every load, and the same list object is
            // kept.
            cachedMailList.Clear();
            List<MailData> mailDatas = MaldivesMailPost.Instance.MailList;

            if (mailDatas != null)
            {
                foreach (MailData data in mailDatas)
				{
					// 친구 스태미너 수신 보상은 클라가 보여줄 필요 없으므로 스킵
					if (data.MailSubType == MailSubType.GIFT_AP_FROM_FRIEND)
					{
						continue;
					}

					// 광고 비활성화 시 광고 보상 메일 스킵
					if(data.MailSubType == 167 && MonoSingleton<AdManager>.instance.Active == false)
					{
						continue;
					}

                    cachedMailList.Add(data);
                }
            }

			// The scroll view gets only a count and a callback, and rows fetch their data by
			// index, so cachedMailList must stay unchanged until the next Initialization;
			// scrolling is enabled only when the view reports it is needed.
			if (cachedMailList != null && cachedMailList.Count > 0)
			{
				_mailScrollView.Initialization(cachedMailList.Count, OnChangeIndexCallback);
				_mailScrollView.enabled = _mailScrollView.IsNecessaryScrolling;
				_btnReadAll.isEnabled = true;
			}
			else
			{
				// An empty result shows the "none" message, removes all rows and disables
				// read-all.
				ShowNothingMessage();
				ClearMail();
				_btnReadAll.isEnabled = false;
			}
        }
        catch (Exception)
        {
        }
    }

    void OnChangeIndexCallback(UIRecyclingListItem item, int index)
	{
		// The index is checked against the list length, so an index past the end of the list is
		// ignored instead of throwing.
		if (item != null && item.target != null && cachedMailList != null && cachedMailList.Count > 0 && cachedMailList.Count > index)
		{
			RefreshMailListItem(item.target, cachedMailList[index]);
		}
	}

	/// <summary>
	/// 리스트 갱신
	/// </summary>
	void RefreshMailListItem(GameObject target, MailData mailData)
	{
		if (mailData == null)
		{
			return;
		}

		UIMailListItem item = target.GetComponent<UIMailListItem>();
		if (item != null)
		{
			// Refresh is the row's callback, so any read or delete reloads the list and resets the
			// scroll position.
			item.CreateMailItem(mailData, _mailScrollView, Refresh);
		}
	}

	void ClearMail()
	{
		_mailScrollView.RemoveAll();
	}

    /// <summary>
    /// 일괄 수령 - 기어 파츠 제외 읽기
    /// </summary>
    List<MailData> GetReadMailList()
    {
        // Returns null, never an empty list, both when nothing is cached and when every mail is
        // excluded.
        if (cachedMailList == null || cachedMailList.Count == 0)
        {
            return null;
        }

        List<MailData> mailDatas = cachedMailList.FindAll(o => ((RewardItem)o.MailReward).TYPE != "P" && ((RewardItem)o.MailReward).TYPE != "W");
        if (mailDatas == null || mailDatas.Count == 0)
        {
            return null;
        }

        return mailDatas;
    }

    /// <summary>
    /// 카테고리별 아이템 보상 메일 개수
    /// </summary>
    int GetCategoryItemCount(List<MailData> itemList, GameItemCategory category)
    {
        if(itemList == null || itemList.Count <= 0)
        {
            return 0;
        }

        // Counts only type "I" mails whose item is in the category and skips unknown ids; three
        // "I" mails with two PARTS items give 2 for PARTS.
        int count = 0;
        GameItemData data = null;
        for (int i = 0; i < itemList.Count; ++i)
        {
            if (itemList[i].RewardItemType != "I")
            {
                continue;
            }

            data = GameItemTable.Instance.GetItemData(itemList[i].RewardItemID);
            if (data == null || data.category != category)
            {
                continue;
            }

            ++count;
        }

        return count;
    }

    /// <summary>
    /// 일괄 수령
    /// </summary>
    /// <param name="result"></param>
    /// <param name="readList"></param>
    /// <param name="rewardList"></param>
    /// <param name="profile"></param>
    void OnReadAll(MaldivesResult result, List<MailData> readList, List<GameItemReward> rewardList, ProfileData profile)
	{
		if (result.isSuccess == false)
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
			return;
		}

		// cachedMailList still holds the list from before the read, so any "P" mail in it selects
		// the partial-receipt message; only type "P" is checked.
		bool hasReadException = false;
		for (int i = 0; i < cachedMailList.Count; ++i)
		{
			if (cachedMailList[i] == null)
			{
				continue;
			}

			if (cachedMailList[i].RewardItemType == "P")
			{
				hasReadException = true;
			}
		}

		string title;
		string message;

		if (hasReadException)
		{
			title = StringTable.Instance.GetItem("Popup_EveryMailReceived_Title");
			message = StringTable.Instance.GetItem("Popup_EveryMailReceived_Desc");
		}
		else
		{
			title = StringTable.Instance.GetItem("Popup_EveryMailReceivedAll_Title");
			message = StringTable.Instance.GetItem("Popup_EveryMailReceivedAll_Desc");
		}

		UIPopupUtil.ShowCommonPopup(title, message);
		MonoSingleton<GameItemManager>.instance.RefreshTimeLimitedStack();

		// Reloads so the mails that were read drop out of the list.
		StartCoroutine(RefreshMailList());
	}

    /// <summary>
    /// 클랜 가입 요청 갱신
    /// </summary>
    public void RefreshClanJoinRecvList()
    {
    }

    /// <summary>
    /// 클랜 가입 요청 항목 탭 표시
    /// </summary>
    public void OnClanMailTab()
    {
        // On the clan tab, read-all is hidden and disabled and the mail list is swapped for the
        // clan list.
        _btnReadAll.gameObject.SetActive(false);
        _btnReadAll.isEnabled = false;
        _clanPostTabBtn.isChecked = true;
        _presentPostTabBtn.isChecked = false;
        _mailParentObj.SetActive(false);
        _clanMailParentObj.SetActive(true);
        RefreshClanJoinRecvList();
    }

    /// <summary>
    /// 일반 메일 항목 탭 표시
    /// </summary>
    public void OnMailTab()
    {
        // Restores read-all and the mail list, and hides the clan "none" message.
        _btnReadAll.gameObject.SetActive(true);
        _btnReadAll.isEnabled = true;
        _clanPostTabBtn.isChecked = false;
        _presentPostTabBtn.isChecked = true;
        _mailParentObj.SetActive(true);
        _clanMailParentObj.SetActive(false);
        _clanMailNothingMsg.SetActive(false);
    }
}
