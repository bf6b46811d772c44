/*
 * Fills one reused row of the mail list from a MailData and handles that row's buttons.
 * CreateMailItem stores the mail, the scroll view and the read callback, then refreshes remaining
 * time, sender text, sender image, reward display and button set in that order, so each call
 * overwrites whatever the previous mail left in the row. A sender picture given as an http URL is
 * loaded at once, or deferred by a coroutine while the scroll view is still moving. Claiming a
 * reward runs ValidateReceive first, then asks the server to read the mail, shows the rewards and
 * calls the stored callback so the owner can reload the list.
 */
using System;
using System.Collections;
using UnityEngine;
using Evdebex;
using Evdebex.Mail;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Box;
using TelteRex;
using TelteRex.Util;
using Champion.UI;
using Evdebex.Rewards;
using Evdebex.GearSelect;
using Champion.UI.Advertisement;
using Evdebex.ProfileItem;

public class UIMailListItem : MonoBehaviour
{
	[SerializeField]	GameObject	rewardObj;
	[SerializeField]	UITexture	rewardTexture;
	public UITexture RewardTexture { get { return rewardTexture; } }
	[SerializeField]	UILabelHelper	rewardLabel;
	public UILabelHelper RewardLabel { get { return rewardLabel; } }
	/// <summary>
	/// Set only by CreateMailItem; every Update method and button handler reads Mail without a null
	/// check, so CreateMailItem must run before any of them.
	/// </summary>
	public MailData Mail { get; private set; }
	[SerializeField]	string defaultSenderSpriteName;
	[SerializeField]	UISprite	senderIcon;
	[SerializeField]	UITexture	senderTexture;
	[SerializeField]	UILabelHelper	senderName;
	[SerializeField]	UILabelHelper	mailContents;
	bool showSenderSprite
	{
		// Uses activeInHierarchy, so this also reads false when a parent object is inactive, not
		// only when the icon itself is switched off.
		get { return senderIcon != null ? senderIcon.gameObject.activeInHierarchy : false; }
		set { if(senderIcon != null) senderIcon.gameObject.SetActive(value); }
	}
	bool showSenderTexture
	{
		get { return senderTexture != null ? senderTexture.gameObject.activeInHierarchy : false; }
		set {
			// Hiding the texture also stops the download and delayed-thumbnail coroutines that
			// were started by name on this component, so they stop loading a picture for a row
			// that now shows a sprite.
			if(value == false)
			{
				StopCoroutine("DownloadUITexture");
				if(_delayThumbnail != null)
				{
					StopCoroutine("DelayThumbnail");
					_delayThumbnail = null;
				}
			}
			if(senderTexture != null) senderTexture.gameObject.SetActive(value);
		}
	}
	[SerializeField]	UILabelHelper labelRemainTime;

	[Header("Buttons", order = 0)]
	[Header("Buttons(Basic)", order = 1)]
	[SerializeField]	UIButton	buttonReceive;
	[Header("Buttons(AD)", order = 1)]
	[SerializeField]	UIButton	buttonDelete;
	[SerializeField]	Champion.UI.Advertisement.UIAdButton	buttonAd;
	[Header("Buttons(More)", order = 1)]
	[SerializeField]	UIButton	buttonMore;

	/// <summary>
	/// Callback from the list owner, called after a delete or a read so the owner can reload the
	/// list.
	/// </summary>
	UIPopupActivity.OnClickAction onRead;
	UIRecyclingScrollView	_targetScrollView;
	/// <summary>
	/// Handle of the pending DelayThumbnail coroutine, or null when none is running; it is kept so
	/// the coroutine can be stopped when the row is reused.
	/// </summary>
	Coroutine _delayThumbnail;
	/// <summary>
	/// URL that DelayThumbnail loads once scrolling has settled.
	/// </summary>
	string cachedThumbnailUrl = string.Empty;

	/// <summary>
	/// 쪽지 아이템을 생성한다.
	/// </summary>
	/// <param name="mailData"></param>
	public void CreateMailItem(MailData mailData, UIRecyclingScrollView scrollView, UIPopupActivity.OnClickAction onReadMail)
	{
		Mail = mailData;
		onRead = onReadMail;
		_targetScrollView = scrollView;

		UpdateRemainTime();
		UpdateSenderInfo();
		UpdateSenderImage();
		UpdateReward();
		UpdateBtn();
	}

	/// <summary>
	/// Polls every frame while the scroll view still has momentum, then waits another 0.25 seconds,
	/// and only then reads cachedThumbnailUrl, so it loads whatever URL was stored last.
	/// </summary>
	IEnumerator DelayThumbnail()
	{
		while(_targetScrollView != null && _targetScrollView.isMomentum)
		{
			yield return null;
		}
		yield return YieldInstructionCache.WaitForSeconds(0.25f);
		senderTexture.SetProfilePicture(this, cachedThumbnailUrl);
	}

	/// <summary>
	/// 쪽지 남은 시간 갱신
	/// </summary>
	void UpdateRemainTime()
	{
		if (labelRemainTime != null)
		{
			var remainTime = Mail.ExpireDate - CommonUtil.UTCNow;
			labelRemainTime.DoRefresh(remainTime.ToString(1));
		}
	}

	/// <summary>
	/// 보낸 사람, 쪽지 내용
	/// </summary>
	void UpdateSenderInfo()
	{
		// subData may be null; in that case the table fallbacks below are skipped and the mail's
		// own values are used even when they are empty.
		MailSubTypeData subData = MailTable.Instance.Get(Mail.MailSubType);

		// 보낸 사람
		if (senderName != null)
		{
			string tempSenderName = Mail.SenderName;
			// A sender name sent with the mail takes priority; the subtype's string id is looked
			// up only when that name is null or empty.
			if (string.IsNullOrEmpty(tempSenderName) && subData != null)
				tempSenderName = StringTable.Instance.GetItem(subData.senderNameId);
			senderName.DoRefresh(tempSenderName);
		}

		// 쪽지 내용
		if (mailContents != null)
		{
			string tempContents = Mail.MailContent;
			if (string.IsNullOrEmpty(tempContents) && subData != null)
				tempContents = StringTable.Instance.GetItem(subData.contentsId);

			// For this kind of mail only the text before the first '|' is shown, so "Hello|rest"
			// displays "Hello"; it splits Mail.MailContent itself, not the table fallback.
			if(Mail.IsAgreedMail)
			{
				tempContents = Mail.MailContent.Split('|')[0];
			}

			// A label without a StringId gets the text assigned directly; a label with one is
			// given the text through DoRefresh instead.
			if(string.IsNullOrEmpty(mailContents.StringId))
			{
				mailContents.Text = tempContents;
			}
			else
			{
				mailContents.DoRefresh(tempContents);
			}
		}
	}
	void UpdateReward()
	{
		// Switched back on first because the row is reused and a previous "N" mail may have hidden
		// it.
		rewardObj.SetActive(true);

		switch (Mail.RewardItemType)
		{
			// Type "W" takes its image and its grade string from the gear-select table entry for
			// the reward id.
			case "W":
				GearSelectData selectData = GearSelectTable.Instance.GetGearSelectData(Mail.RewardItemID);

				if (rewardTexture != null)
				{
					rewardTexture.SetTexture(selectData.Image);
				}

				if (rewardLabel != null)
				{
					rewardLabel.Text = StringTable.Instance.GetItem(selectData.Grade);
				}
				break;
			case "O":
				ProfileItemData data = ProfileItemTable.Instance.GetProfileImageData(Mail.RewardItemID);
				if(rewardTexture != null)
				{
					rewardTexture.SetProfilePicture(this, data.ImgUrl);
				}
				if (rewardLabel != null)
				{
					rewardLabel.Text = StringTable.Instance.GetItem(data.ImgName);
				}
				break;
			// Hides the reward block and clears the texture and label so nothing from the previous
			// mail stays in the reused row.
			case "N":
				rewardObj.SetActive(false);
				rewardTexture.mainTexture = null;
				rewardLabel.Text = null;
				break;
			// Any other type casts MailReward to RewardItem for the texture; the description stays
			// empty when MailReward is null.
			default:
				if (rewardTexture != null)
				{
					rewardTexture.Set((RewardItem)Mail.MailReward);
				}
				if (rewardLabel != null)
				{
                    string desc = string.Empty;
                    if(Mail.MailReward != null)
                    {
                        desc = Mail.MailReward.GetDesc();
                    }
					
					if(string.IsNullOrEmpty(rewardLabel.StringId))
					{
						rewardLabel.Text = desc;
                    }
					else
					{
						rewardLabel.DoRefresh(desc);
					}
				}
				break;
		}
	}

	void UpdateSenderImage()
	{
		// Picks the sender image in this order: the mail's own URL, then the subtype's icon, then
		// defaultSenderSpriteName.
		string targetSenderIcon = Mail.SenderProfileImgUrl;

		if (string.IsNullOrEmpty(targetSenderIcon))
		{
			MailSubTypeData subData =  MailTable.Instance.Get(Mail.MailSubType);
			if (subData != null && string.IsNullOrEmpty(subData.senderIcon) == false)
			{
				targetSenderIcon = subData.senderIcon;		// 쪽지 타입 기본 이미지 URL
			}
			else
			{
				targetSenderIcon = defaultSenderSpriteName;	// 쪽지 공통 기본 이미지 URL
			}
		}

		// A value starting with "http" is loaded into the texture; any other value is used as a
		// sprite name on senderIcon.
		bool isSenderImgUrl = targetSenderIcon.StartsWith("http"); // URL 기반 다운로드 시작 문구 확인
		showSenderSprite = !isSenderImgUrl;
		showSenderTexture = isSenderImgUrl;

		if (isSenderImgUrl)
		{
			if (senderTexture != null)
			{
				// Stops loads left over from the previous mail and clears the texture, so the old
				// picture does not show while the new one loads.
				StopCoroutine("DownloadUITexture");
				if(_delayThumbnail != null)
				{
					StopCoroutine("DelayThumbnail");
					_delayThumbnail = null;
				}
				senderTexture.mainTexture = null;

				// Loads straight away while the list is still; during a fling the load is handed
				// to DelayThumbnail instead.
				if (!_targetScrollView.isMomentum)
				{
					senderTexture.SetProfilePicture(this, targetSenderIcon);
				}
				else
				{
					_delayThumbnail = StartCoroutine("DelayThumbnail");
				}
				// Stored after StartCoroutine, which works because DelayThumbnail always yields
				// before it reads this field.
				cachedThumbnailUrl = targetSenderIcon;
			}
		}
		else if (senderIcon != null)
		{
			senderIcon.spriteName = targetSenderIcon;
		}
	}

	/// <summary>
	/// All four buttons are set on every call because the row is reused; the advertisement check
	/// comes first, so a mail that is both an advertisement and agreed shows the ad layout.
	/// </summary>
	void UpdateBtn()
	{
		if(Mail.IsAdvertisement)
		{
			buttonAd.gameObject.SetActive(true);
			buttonDelete.gameObject.SetActive(true);
			buttonReceive.gameObject.SetActive(false);
			buttonMore.gameObject.SetActive(false);
		}
		else if(Mail.IsAgreedMail)
		{
			buttonAd.gameObject.SetActive(false);
			buttonDelete.gameObject.SetActive(false);
			buttonReceive.gameObject.SetActive(false);
			buttonMore.gameObject.SetActive(true);
		}
		else
		{
			buttonAd.gameObject.SetActive(false);
			buttonDelete.gameObject.SetActive(false);
			buttonReceive.gameObject.SetActive(true);
			buttonMore.gameObject.SetActive(false);
		}
	}

	void Awake()
	{
		if(buttonAd != null)
		{
			// Gives the ad button the parameterless ValidateReceive, so claiming through an ad
			// runs the same reward checks as the receive button.
			buttonAd.validator = new UIAdButton.Validate(ValidateReceive);
		}
	}

	/// <summary>
	/// 쪽지 보상 받기 버튼 클릭
	/// </summary>
	public void OnReceivePresent()
	{
		// 보상 가능 확인 체크 (STAMINA, ITEM...)
		if (ValidateReceive(new Action(RequestReadMailNoAd)) == false)
		{
			return;
		}

		// Type "W" rewards open the gear-select catalogue with the mail index, reward id and
		// onRead instead of reading the mail here.
		if (Mail.RewardItemType == "W")
		{
			UIPopupShortcut.ShowGearSelectCataloguePopup(Mail.MailIdx, Mail.RewardItemID, onRead);
		}
		else
		{
			RequestReadMailNoAd();
		}
	}

	public void OnDeleteClick()
	{
		// On success only onRead is called so the list reloads; a failure shows the server error
		// popup.
		MailService.DeleteMail(this.Mail, (MaldivesResult result) =>
		{
			if(result.isSuccess)
			{
				if(onRead != null)
				{
					onRead();
				}
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	public void OnMoreClick()
	{
		// Passes this row and, unless the type is "N", the current reward texture and label text
		// to the "MailAgreedPopup".
		Intent intent = new Intent();
		intent.AddIntentData("uiItem", this);
		if(Mail.RewardItemType != "N")
		{
			intent.AddIntentData("rewardTexture", rewardTexture.mainTexture);
			intent.AddIntentData("rewardValue", rewardLabel.Text);
		}//if
		MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo("MailAgreedPopup", intent, true));
	}

	#region Validate

	/// <summary>
	/// 보상 가능 확인
	/// </summary>
	/// <returns></returns>
	bool ValidateReceive()
	{
		// Overload matching the ad button's validator delegate.
		return ValidateReceive(null);
	}
	/// <summary>
	/// Returns false to block a claim. "A" is blocked when stamina is full and limited; "P" and "W"
	/// need one free gear slot; "I" needs one only for PARTS items; "E" fails for an unknown box
	/// and otherwise needs the box's InventoyCheckValue slots; other types pass.
	/// </summary>
	bool ValidateReceive(Action callback)
	{
		// ---------------------------------------------------------------------
		// 재화류는 최대 보관량을 넘어가지 않는지 확인
		// ---------------------------------------------------------------------

		if (Mail.RewardItemType == "A")
		{
			if (MonoSingleton<PCDataManager>.instance.isFullStamina && MonoSingleton<PCDataManager>.instance.isStaminaLimited)
			{
				UIPopupShortcut.OnFullStamina();
				return false;
			}
		}

		// ---------------------------------------------------------------------
		// 가루 또는 파츠류는 인벤토리를 확인한다.
		// ---------------------------------------------------------------------
        
		if (Mail.RewardItemType == "P")
		{
			if (UIPopupShortcut.CheckGearInventory(1, false) == false)
			{
				return false;
			}
		}

		if (Mail.RewardItemType == "I")
		{
			Evdebex.GameItem.GameItemData itemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(Mail.RewardItemID);
			
			if(itemData.category == Evdebex.GameItem.GameItemCategory.PARTS)
			{
				// Returns the inventory check directly; "I" items outside PARTS fall through to
				// true.
				return UIPopupShortcut.CheckGearInventory(1,false);
			}
		}
		else if (Mail.RewardItemType == "W")
		{
			if (UIPopupShortcut.CheckGearInventory(1, false) == false)
			{
				return false;
			}
		}
		else if (Mail.RewardItemType == "E")
		{
			BoxData box = BoxTable.Instance.GetBoxData(Mail.RewardItemID);
			
			if (box == null)
			{
				return false;
			}
			return UIPopupShortcut.CheckGearInventory(box.InventoyCheckValue, false);
		}

		return true;
	}
	#endregion

	/// <summary>
	/// 쪽지 보상 받기 요청. 인벤토리 넘칠 경우 구매, 판매한 기어 바로 반영
	/// </summary>
	void RequestReadMailNoAd()
	{
		RequestReadMail(false);
	}
	
	/// <summary>
	/// 쪽지 보상 받기 요청.
	/// </summary>
	/// <param name="ad"></param>
	void RequestReadMail(bool ad)
	{
		// On success the mail and rewards returned by the server go to OnReadMailSuccess; on
		// failure an error popup is shown and onRead is not called.
		MaldivesBase<MaldivesMailPost>.Instance.ReadMail(this.Mail, ad, (MaldivesResult result, MailReadResult data) =>
		{
			if (result.isSuccess)
			{
				OnReadMailSuccess(data.mail, data.rewards);
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}
	void OnReadMailSuccess(MailData mail, System.Collections.Generic.List<GameItemReward> rewards)
	{
		// Any exception, including the missing-mail one thrown below, is caught and dropped, and
		// finally still calls onRead, so the list reloads even when showing the rewards fails.
		try
		{
			if (mail == null)
			{
				throw new Exception("쪽지 정보가 없습니다.");
			}
			
			if (rewards != null && rewards.Count > 0)
			{
				// Type "E" rewards, the ones ValidateReceive looks up in BoxTable, open the
				// box-open popup; every other type gets a reward toast.
				if(((RewardItem)mail.MailReward).TYPE == "E")
				{
					UIPopupUtil.ShowBoxOpenPopup(mail.RewardItemID, rewards, -1, null);
				}
				else
				{
					ToastCommonRewardIcon  toast = ToastCommonRewardIcon.Create(rewards);
					toast.ShowCommonRewardIcon();
				}
			}

			// Runs after every successful read, even when no rewards came back.
			MonoSingleton<GameItemManager>.instance.RefreshTimeLimitedStack();
			if (UIManager.instance != null) UIManager.instance.Notify("RefreshAssets");
			
		}
		catch (Exception)
		{
		}
		finally
		{
			if(onRead != null) onRead();
		}
	}

	#region UIAdButton
	/// <summary>
	/// 광고 보상으로 쪽지 보상 받기 요청
	/// </summary>
	public void OnAdReward()
	{
		RequestReadMail(true);
	}
	#endregion
}
