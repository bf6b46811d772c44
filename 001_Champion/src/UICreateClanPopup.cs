/*
 * Collects the inputs for founding a clan (name, introduction, join mode and a symbol mark id) and
 * sends them to ClanService.CreateClan. Creation is gated in order: the name needs at least two
 * characters, SetSymbolMarkIds must have supplied a mark id, and the name must have passed the
 * server duplicate check since it was last submitted. On success the new clan index is stored in
 * PCDataManager and the clan info is fetched. The panel passed in the intent under "PANEL" is then
 * switched to the member view.
 */
using Assets.Scripts.Maldives_PH2;
using TelteRex;
using Evdebex;
using Evdebex.Clan;
using Evdebex.Constants;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UICreateClanPopup : UIPopupActivity
{
	[SerializeField]
	private UIInput clanName;

	[SerializeField]
	private UIInput clanIntroduce;

	[SerializeField]
	private UIToggle freeJoinToggle;

	[SerializeField]
	private UIToggle confirmJoinToggle;

	[SerializeField]
	private UILabel createClanPrice;

	[SerializeField]
	private GameObject clanMarkParent;

	[SerializeField]
	private int clanNameLimit;

	[SerializeField]
	private int clanIntroduceLimit;

	/// <summary>
	/// Stays null until SetSymbolMarkIds runs. OnCreateClanClick refuses to create a clan while it
	/// is null or empty.
	/// </summary>
	private string symbolMarkId;

	private UIClanMemberPanel targetClanPanel;

	/// <summary>
	/// True only after a successful server duplicate check. Submitting the name again resets it,
	/// which forces a new check before creation.
	/// </summary>
	private bool isCheckClanNameDuplicate;

	private UIClanMarkFinishedItem clanMarkFinishedItem;

	public override void OnCreate(Intent it)
	{
		targetClanPanel = (UIClanMemberPanel)it["PANEL"];
		// The fee is read from the constant table as a double and shown with group separators and
		// no decimals (for example, 15000 shows as "15,000" in an English culture).
		createClanPrice.text = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CREATE_CLAN_FEE).ToString("n0");
		clanName.characterLimit = clanNameLimit;
		clanIntroduce.characterLimit = clanIntroduceLimit;
		UIInputFilter nameFilter = clanName.gameObject.GetComponent<UIInputFilter>();
		if (nameFilter != null)
		{
			clanName.onValidate = nameFilter.CustomValidate;
		}
		UIInputFilter introduceFilter = clanIntroduce.gameObject.GetComponent<UIInputFilter>();
		if (introduceFilter != null)
		{
			clanIntroduce.onValidate = introduceFilter.CustomValidate;
		}
	}

	public override void OnClose()
	{
	}

	public void SetSymbolMarkIds(string ids)
	{
		symbolMarkId = ids;
		// The mark item is created on the first call and re-initialized with each new id after
		// that.
		if (clanMarkFinishedItem == null)
		{
			clanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(clanMarkParent.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
		}
		clanMarkFinishedItem.Initialization(symbolMarkId);
		clanMarkFinishedItem.AutoCalculateNextDepth(clanMarkParent);
	}

	public void OnClanNameSubmit()
	{
		if (clanName != null)
		{
			// Names shorter than two characters show the Server_ErrorCode_272 message. The
			// duplicate flag is reset in either case.
			if (clanName.value.Length < 2)
			{
				UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Server_ErrorCode_272"));
			}
			isCheckClanNameDuplicate = false;
		}
	}

	public void OnClanIntroduceSubmit()
	{
	}

	public void OnClanFreeJoin()
	{
		// The two toggles are kept as opposites: changing one sets the other to its inverse, and
		// only freeJoinToggle.value is sent at creation.
		confirmJoinToggle.value = !freeJoinToggle.value;
	}

	public void OnClanConfirmJoin()
	{
		freeJoinToggle.value = !confirmJoinToggle.value;
	}

	public void OnCheckDuplicateClick()
	{
		if (clanName.value.Length < 2)
		{
			UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Server_ErrorCode_272"));
		}
		else
		{
			ClanService.CheckClanNameDuplicate(clanName.value, delegate(MaldivesResult result)
			{
				// Stores the outcome of every check, so a failed check also clears an earlier
				// success.
				isCheckClanNameDuplicate = result.isSuccess;
				if (result.isSuccess)
				{
					UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_ClanCreate_Nickname_OK"));
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
				}
			});
		}
	}

	public void OnCreateClanMarkClick()
	{
		Intent intent = new Intent();
		// The mark popup receives this instance under the CREATE_CLAN_POPUP key; SetSymbolMarkIds
		// is the public method that sets the mark id used at creation.
		intent.AddIntentData<UICreateClanPopup>("CREATE_CLAN_POPUP", this);
		UIPopupUtil.ShowPopup("CreateClanMarkPopup", intent, true);
	}

	public void OnCreateClanClick()
	{
		if (clanName != null && clanIntroduce != null && freeJoinToggle != null)
		{
			if (clanName.value.Length < 2)
			{
				UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Server_ErrorCode_272"));
			}
			else if (string.IsNullOrEmpty(symbolMarkId))
			{
				UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_ClanCreate_ClanMark_NotCreateMark"));
			}
			else if (!isCheckClanNameDuplicate)
			{
				UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_ClanCreate_ClanName_FirstCheck"));
			}
			else
			{
				// An empty introduction is replaced by the base greeting before the request is
				// sent.
				if (string.IsNullOrEmpty(clanIntroduce.value))
				{
					clanIntroduce.value = ClanExtensions.GetClanGreetingOthersBase();
				}
				// The double fee is truncated to long. It is handed to SetCurrencyExchange as an
				// int together with this same method as the callback. The request itself is sent
				// only if CheckMoney passes.
				long num = (long)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CREATE_CLAN_FEE);
				MonoSingleton<GameItemManager>.instance.SetCurrencyExchange((int)num, OnCreateClanClick);
				if (UIPopupShortcut.CheckMoney(num, false, true, false))
				{
					ClanService.CreateClan(clanName.value, symbolMarkId, clanIntroduce.value, freeJoinToggle.value, delegate(MaldivesResult result, ClanCreateResult data, List<PlayLog> playLogList)
					{
						if (result.isSuccess)
						{
							if (data != null)
							{
								// The clan index is stored before the info fetch. The member view
								// is initialized only if that fetch succeeds, while the league
								// ranking refresh runs regardless of its result.
								MonoSingleton<PCDataManager>.instance.ClanIdx = data.ClanIdx;
								MonoSingleton<ClanManager>.instance.GetMyClanInfo(data.ClanIdx, delegate(MaldivesResult info_result, ClanInfo info, List<ClanMemberInfo> members, ClanMatchingStateInfo matchingInfo, ClanStampInfo stampInfo, List<ClanSkillSlotItem> skillSlotInfoList, List<ClanSkillItem> clanSkillItems)
								{
									if (info_result.isSuccess && targetClanPanel != null)
									{
										targetClanPanel.InitMember();
									}
									MonoSingleton<ClanManager>.instance.RefreshClanLeagueRanking(null);
								});
							}
							// On any successful result, even when data is null, the popup closes,
							// play logs are refreshed and achievements are updated.
							OnCancel();
							MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(playLogList);
							AchievementManager.OnRefreshClan();
						}
						else
						{
							UIPopupShortcut.CreateServerRequestFailed(result);
						}
					});
				}
			}
		}
	}
}
