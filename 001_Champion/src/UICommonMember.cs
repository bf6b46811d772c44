/*
 * Drives the header of the clan member panel. Initialization reads the player's clan data from
 * PCDataManager and ClanManager and fills in the name, level, ranking, member count, clan mark and
 * experience bar. It then opens the notice tab and refreshes the member list. The isMaster flag it
 * computes decides whether the shared notice/greeting input can be edited, whether the option
 * button shows, and whether the admin button toggles admin mode or offers to leave the clan.
 * OnInputSubmit sends the text of whichever tab is checked to ClanService and writes it into
 * clanInfo only when the server reports success. Initialization has to run before the tab and
 * submit handlers, because it sets parentPanel, isMaster and inputCollider.
 */
using Assets.Scripts.Maldives_PH2;
using TelteRex;
using Evdebex.Clan;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICommonMember : MonoBehaviour
{
	/// <summary>
	/// Set by Initialization. OnChangeClanPanelClick and the leave-clan callback call into it and
	/// do nothing while it is null.
	/// </summary>
	private UIClanMemberPanel parentPanel;

	[SerializeField]
	private GameObject requestedClanParent;

	[SerializeField]
	private GameObject clanInfoParent;

	[SerializeField]
	private UILabel myClanName;

	[SerializeField]
	private UILabel myClanLevel;

	[SerializeField]
	private UILabel clanRankingText;

	[SerializeField]
	private UILabel myClanNumberOfPeople;

	[SerializeField]
	private UILabel clanAdminOrLeaveText;

	[SerializeField]
	private UITabButton noticeTab;

	[SerializeField]
	private UITabButton greetingTab;

	[SerializeField]
	private UITabButton chattingTab;

	[SerializeField]
	private UIInput noticeOrGreetingInput;

	[SerializeField]
	private GameObject clanOptionBtn;

	[SerializeField]
	private UIButton clanAdminBtn;

	[SerializeField]
	private UILabel changeClanPanelText;

	[SerializeField]
	private UIClanMember clanMemberUIPanel;

	[SerializeField]
	private GameObject clanMarkParent;

	[SerializeField]
	private UISlider expSlider;

	[SerializeField]
	private UILabel expValue;

	/// <summary>
	/// Character limit given to the shared input while the notice tab is active.
	/// introductionInputLimit plays the same role for the greeting tab.
	/// </summary>
	[SerializeField]
	private int noticeInputLimit;

	[SerializeField]
	private int introductionInputLimit;

	/// <summary>
	/// True when the local member index equals the clan's master index. It is recomputed only in
	/// Initialization and only when clanInfo is non-null; otherwise it keeps its previous value.
	/// </summary>
	private bool isMaster;

	/// <summary>
	/// Records which panel mode this header was initialized for, so OnChangeClanPanelClick can
	/// switch to the other mode.
	/// </summary>
	private bool currentIsNoneMemberPanel;

	private UIClanMarkFinishedItem clanMarkFinishedItem;

	/// <summary>
	/// Admin-mode flag for the clan master. It is publicly readable, flipped only by
	/// OnClanAdminClick, and cleared on every Initialization.
	/// </summary>
	public bool isClanAdmin { get; private set; }

	/// <summary>
	/// Cached in Initialization. The notice and greeting tabs enable it only for the master, which
	/// leaves the input text read-only for everyone else.
	/// </summary>
	private BoxCollider inputCollider;

	public void Initialization(UIClanMemberPanel targetPanel, bool isNoneMemberPanel)
	{
		parentPanel = targetPanel;
		currentIsNoneMemberPanel = isNoneMemberPanel;
		isClanAdmin = false;
		// A ClanIdx of zero or less counts as having no clan, so the request list is shown instead
		// of the clan info block.
		bool hasClan = MonoSingleton<PCDataManager>.instance.ClanIdx > 0;
		requestedClanParent.SetActive(!hasClan);
		clanInfoParent.SetActive(hasClan);
		// When no clanInfo is loaded, every label keeps its previous text and only the member list
		// refresh at the end runs.
		if (MonoSingleton<ClanManager>.instance.clanInfo != null)
		{
			isMaster = (MonoSingleton<PCDataManager>.instance.MEMBER_IDX == MonoSingleton<ClanManager>.instance.clanInfo.MasterMemberIdx);
			myClanName.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", new object[1]
			{
				MonoSingleton<ClanManager>.instance.clanInfo.Name
			});
			myClanLevel.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Level", new object[1]
			{
				MonoSingleton<ClanManager>.instance.clanInfo.Level
			});
			// The ranking falls back to the "no value" text both when division info is missing and
			// when Division is zero.
			if (MonoSingleton<ClanManager>.instance.clanDivisionInfo != null && MonoSingleton<ClanManager>.instance.clanDivisionInfo.Division > 0)
			{
				clanRankingText.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Profile_Ranking_Value", new object[2]
				{
					ClanExtensions.GetClanDivision(MonoSingleton<ClanManager>.instance.clanDivisionInfo.Division),
					MonoSingleton<ClanManager>.instance.divisionRank
				});
			}
			else
			{
				clanRankingText.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_Clan_Profile_Ranking_NonValue");
			}
			// Joins the member title with a formatted pair: the current member count and the cap
			// that ClanExtensions.GetMaxMemberCount derives from the clan level.
			myClanNumberOfPeople.text = string.Format("{0} {1}", BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_ClanMember_Title"), BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.Format("Scene_ClanMember_Value", new object[2]
			{
				MonoSingleton<ClanManager>.instance.clanInfo.MemberCount,
				ClanExtensions.GetMaxMemberCount(MonoSingleton<ClanManager>.instance.clanInfo.Level)
			}));
			if (isMaster)
			{
				// isClanAdmin was reset to false above, so here this always selects the
				// Scene_Clan_Admin text.
				clanAdminOrLeaveText.text = (isClanAdmin ? BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_Clan_AdminEnd") : BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_Clan_Admin"));
			}
			else
			{
				// Non-masters see the leave-clan text on this button, because for them
				// OnClanAdminClick leads to the leave confirmation.
				clanAdminOrLeaveText.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_ClanMember_ClanOut");
			}
			// Must be cached before OnNoticeTab runs on the next line, since that handler reads
			// inputCollider to decide whether the input is editable.
			inputCollider = noticeOrGreetingInput.GetComponent<BoxCollider>();
			OnNoticeTab(null);
			UIInputFilter inputFilter = noticeOrGreetingInput.gameObject.GetComponent<UIInputFilter>();
			if (inputFilter != null)
			{
				noticeOrGreetingInput.onValidate = inputFilter.CustomValidate;
			}
			// The mark item is created once under clanMarkParent and reused on later
			// initializations, where it is only re-initialized with the current symbol mark id.
			if (clanMarkFinishedItem == null)
			{
				clanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(clanMarkParent.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
			}
			clanMarkFinishedItem.Initialization(MonoSingleton<ClanManager>.instance.clanInfo.SymbolMarkId);
			clanMarkFinishedItem.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			if (clanOptionBtn != null)
			{
				clanOptionBtn.SetActive(isMaster);
			}
			// Disabled only for the master on the non-member panel; for non-masters the button
			// always stays enabled so they can leave.
			clanAdminBtn.isEnabled = (!isMaster) ? true : (!isNoneMemberPanel);
			// The label names the panel this button switches to, which is the opposite of the
			// current mode.
			changeClanPanelText.text = (isNoneMemberPanel ? BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_Main_Button_Clan") : BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_Clan_Recommand_Search"));
			int clanMaxLevel = MonoSingleton<ClanManager>.instance.clanMaxLevel;
			ClanLevelExpInfo clanLevelExpInfo = MonoSingleton<ClanManager>.instance.GetClanLevelExpInfo(MonoSingleton<ClanManager>.instance.clanInfo.Level);
			ClanLevelExpInfo nextLevelExpInfo = MonoSingleton<ClanManager>.instance.GetClanLevelExpInfo(MonoSingleton<ClanManager>.instance.clanInfo.Level + 1);
			// At max level the bar is full and shows the max text. If the next level's info is
			// missing, the bar and label keep their previous values.
			if (expSlider != null && clanLevelExpInfo != null)
			{
				if (clanMaxLevel == MonoSingleton<ClanManager>.instance.clanInfo.Level)
				{
					expSlider.value = 1f;
					expValue.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_Clan_Profile_CurrentContribute_Max");
				}
				else if (nextLevelExpInfo != null)
				{
					// Example: current threshold 1000, next 1500, AccrueExp 1200 gives a span of
					// 500 and progress of 200, so the slider is 0.4. Both values are floored at
					// zero, and Clamp01 keeps the slider within 0..1 even if accrued exp passes
					// the next threshold.
					float levelExpSpan = Mathf.Max((float)nextLevelExpInfo.Exp - (float)clanLevelExpInfo.Exp, 0f);
					float levelExpProgress = Mathf.Max((float)MonoSingleton<ClanManager>.instance.clanInfo.AccrueExp - (float)clanLevelExpInfo.Exp, 0f);
					expSlider.value = Mathf.Clamp01(levelExpProgress / levelExpSpan);
					expValue.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Profile_CurrentContribute_Value", new object[2]
					{
						levelExpProgress,
						levelExpSpan
					});
				}
			}
		}
		// Runs whether or not clanInfo was loaded.
		if (clanMemberUIPanel != null)
		{
			clanMemberUIPanel.RefreshClanMemberList();
		}
	}

	public void OnClanInfoClick()
	{
		// When the clan inventory is not yet loaded, it is fetched first and the profile request
		// is chained inside its callback. In both paths, profile mode opens only if the profile
		// request succeeds.
		if (MonoSingleton<ClanManager>.instance.myClanInventory == null)
		{
			MonoSingleton<ClanManager>.instance.GetClanInventory(delegate
			{
				MonoSingleton<ClanManager>.instance.GetClanProfileInfo(MonoSingleton<ClanManager>.instance.ClanIdx, delegate(MaldivesResult info_result, ClanProfileInfo profileInfo)
				{
					if (info_result.isSuccess)
					{
						MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanProfileMode);
					}
				});
			});
		}
		else
		{
			MonoSingleton<ClanManager>.instance.GetClanProfileInfo(MonoSingleton<ClanManager>.instance.ClanIdx, delegate(MaldivesResult info_result, ClanProfileInfo profileInfo)
			{
				if (info_result.isSuccess)
				{
					MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanProfileMode);
				}
			});
		}
	}

	public void OnChangeClanPanelClick()
	{
		if (parentPanel != null)
		{
			bool hasClan = MonoSingleton<PCDataManager>.instance.ClanIdx > 0;
			// Moves to the member view only when the player has a clan and the current view is the
			// non-member one. Every other case, including a press from the member view, goes to
			// the non-member view.
			if (hasClan && currentIsNoneMemberPanel)
			{
				parentPanel.InitMember();
			}
			else
			{
				parentPanel.InitNoneMember();
			}
		}
	}

	public void OnClanAdminClick()
	{
		if (MonoSingleton<ClanManager>.instance.clanInfo != null)
		{
			// Captured before the popup opens, so the leave request uses the clan index from the
			// moment the button was pressed.
			long clanIdx = MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx;
			if (isMaster)
			{
				// Flipping admin mode re-renders the member list first, then swaps the button text
				// between Scene_Clan_AdminEnd and Scene_Clan_Admin.
				isClanAdmin = !isClanAdmin;
				if (clanMemberUIPanel != null)
				{
					clanMemberUIPanel.RefreshClanMemberList();
				}
				clanAdminOrLeaveText.text = (isClanAdmin ? BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_Clan_AdminEnd") : BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_Clan_Admin"));
			}
			else
			{
				// The leave request is sent only after the player confirms with yes. On success
				// the parent panel switches to the non-member view.
				UIPopupUtil.ShowCommonPopup(BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_ClanMember_ClanOut_Desc"), true, delegate
				{
					MonoSingleton<ClanManager>.instance.LeaveClanMember(clanIdx, delegate(MaldivesResult result)
					{
						if (result.isSuccess && parentPanel != null)
						{
							parentPanel.InitNoneMember();
						}
					});
				}, null, "Common_Popup_Button_Yes_Color", "Common_Popup_Button_No_Color");
			}
		}
	}

	/// <summary>
	/// target is ignored, and Initialization passes null. Each tab handler checks its own tab and
	/// clears the other two, so OnInputSubmit can tell the active tab from isChecked.
	/// </summary>
	public void OnNoticeTab(GameObject target)
	{
		noticeTab.isChecked = true;
		greetingTab.isChecked = false;
		chattingTab.isChecked = false;
		if (noticeOrGreetingInput != null && MonoSingleton<ClanManager>.instance.clanInfo != null)
		{
			if (inputCollider != null)
			{
				inputCollider.enabled = isMaster;
			}
			noticeOrGreetingInput.characterLimit = noticeInputLimit;
			noticeOrGreetingInput.gameObject.SetActive(true);
			// Reloads the stored notice, which discards any unsubmitted text typed under the
			// greeting tab.
			noticeOrGreetingInput.value = MonoSingleton<ClanManager>.instance.clanInfo.Notice;
		}
	}

	public void OnGreetingTab(GameObject target)
	{
		noticeTab.isChecked = false;
		greetingTab.isChecked = true;
		chattingTab.isChecked = false;
		if (noticeOrGreetingInput != null && MonoSingleton<ClanManager>.instance.clanInfo != null)
		{
			if (inputCollider != null)
			{
				inputCollider.enabled = isMaster;
			}
			noticeOrGreetingInput.characterLimit = introductionInputLimit;
			noticeOrGreetingInput.gameObject.SetActive(true);
			noticeOrGreetingInput.value = MonoSingleton<ClanManager>.instance.clanInfo.Introduction;
		}
	}

	public void OnChattingTab(GameObject target)
	{
		noticeTab.isChecked = false;
		greetingTab.isChecked = false;
		chattingTab.isChecked = true;
		// The chat tab hides the input. Since neither the notice nor the greeting tab is then
		// checked, OnInputSubmit sends nothing.
		if (inputCollider != null)
		{
			inputCollider.enabled = false;
		}
		noticeOrGreetingInput.gameObject.SetActive(false);
	}

	public void OnInputSubmit()
	{
		if (MonoSingleton<ClanManager>.instance.clanInfo != null)
		{
			// Nothing is stored locally until the server confirms. The callback reads the input's
			// value at response time and rechecks clanInfo, because it may have been cleared while
			// the request was pending.
			if (noticeTab.isChecked)
			{
				ClanService.UpdateClanNotice(MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx, noticeOrGreetingInput.value, delegate(MaldivesResult result)
				{
					if (result.isSuccess)
					{
						if (MonoSingleton<ClanManager>.instance.clanInfo != null)
						{
							MonoSingleton<ClanManager>.instance.clanInfo.Notice = noticeOrGreetingInput.value;
							noticeOrGreetingInput.defaultText = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Profile_Notice_Desc", new object[1]
							{
								MonoSingleton<ClanManager>.instance.clanInfo.Notice
							});
						}
					}
					else
					{
						// On failure the input reverts to defaultText, which the success branches
						// set to a formatted description of the last confirmed text.
						noticeOrGreetingInput.value = noticeOrGreetingInput.defaultText;
						UIPopupShortcut.CreateServerRequestFailed(result);
					}
				});
			}
			else if (greetingTab.isChecked)
			{
				// An empty greeting is replaced by the base greeting before sending, so the server
				// receives it and the input displays it.
				if (string.IsNullOrEmpty(noticeOrGreetingInput.value))
				{
					noticeOrGreetingInput.value = ClanExtensions.GetClanGreetingOthersBase();
				}
				ClanService.UpdateClanIntroduction(MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx, noticeOrGreetingInput.value, delegate(MaldivesResult result)
				{
					if (result.isSuccess)
					{
						if (MonoSingleton<ClanManager>.instance.clanInfo != null)
						{
							MonoSingleton<ClanManager>.instance.clanInfo.Introduction = noticeOrGreetingInput.value;
							noticeOrGreetingInput.defaultText = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, StringContainer, global::Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Profile_Greeting_Desc", new object[1]
							{
								MonoSingleton<ClanManager>.instance.clanInfo.Introduction
							});
						}
					}
					else
					{
						noticeOrGreetingInput.value = noticeOrGreetingInput.defaultText;
						UIPopupShortcut.CreateServerRequestFailed(result);
					}
				});
			}
		}
	}

	public void OnHelpClick()
	{
		UIPopupUtil.ShowHelpPopup(HelpPopupType.Clan, true);
	}

	public void OnClanOptionClick()
	{
		// Open to the master or to a member whose Position is above 1; anyone else's click does
		// nothing.
		if (isMaster || (MonoSingleton<ClanManager>.instance.myClanMemberInfo != null && MonoSingleton<ClanManager>.instance.myClanMemberInfo.Position > 1))
		{
			UIPopupUtil.ShowPopup("ClanOptionPopup", null, true);
		}
	}

	public void OnCloseClanChatClick()
	{
		// Only reactivates the clan info block; nothing in this class deactivates it.
		clanInfoParent.SetActive(true);
	}

	public void OnBlackGoldClick()
	{
		UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.BLACK_GOLD;
		UIPanelManager.ShowInAppPurchase(5);
	}
}
