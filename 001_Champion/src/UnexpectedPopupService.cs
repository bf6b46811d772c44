/*
 * Decides when server-driven popups tied to in-app products are shown, keeping all of its state in
 * static lists. Init loads the popup definitions and the login-time show list from an Intent, and
 * SetStatusOnMatchResult and SetStatusOnValidateReceipt refresh the lists from server responses.
 * RequestLogin and RequestMatchResult each pass their pending entries to AddPopupTask once and
 * then clear them. The costume and glove shop methods apply shared gates (review version, running
 * or reserved tutorial, required tutorial clears, hide time) before asking the server for a popup.
 * Init must run before any method that searches the definitions list.
 */
using TelteRex;
using TelteRex.Core.MaldivesWWW;
using TelteRex.LitJson;
using TelteRex.Util;
using Evdebex;
using Evdebex.Common;
using Evdebex.Tutorial;
using Evdebex.UnexpectedPopupTerms;
using System;
using System.Collections.Generic;
using UnityEngine;
using NorveVan;

public class UnexpectedPopupService
{
	//=========================================================
	// Static Variable
	//=========================================================

	public static void Init(Intent it)
	{
		// These casts expect exactly these List types under these keys; a value of any other type
		// throws InvalidCastException here.
		_unexpectedPopupDataList = (List<UnexpectedPopupData>)it["UNEXPECTEDPOPUP_DATA_LIST"];
		_loginStatusList = (List<ShowUnexpectedPopupStatus>)it["SHOW_UNEXPECTEDPOPUP_STATUS"];
		_statusList = (List<UnexpectedPopupStatus>)it["USER_UNEXPECTEDPOPUP_STATUS"];
	}	

	/// <summary>
	/// Replaces both lists from a match-result response. A key absent from the response sets that
	/// list to null, so RequestMatchResult then shows nothing and the hide-time checks are skipped.
	/// </summary>
	public static void SetStatusOnMatchResult(JsonData json)
	{
		if(json.ContainsKey("SHOW_UNEXPECTEDPOPUP_STATUS"))
		{
			_matchResultStatusList = JsonMapper.ToObject<List<ShowUnexpectedPopupStatus>>(json["SHOW_UNEXPECTEDPOPUP_STATUS"].ToJson());
		}
		else
		{
			_matchResultStatusList = null;
		}	

		if(json.ContainsKey("USER_UNEXPECTEDPOPUP_STATUS"))
		{
			_statusList = JsonMapper.ToObject<List<UnexpectedPopupStatus>>(json["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
		}
		else
		{
			_statusList = null;
		}
	}

	/// <summary>
	/// Only the user status list changes here; the pending login and match-result lists keep their
	/// values.
	/// </summary>
	public static void SetStatusOnValidateReceipt(JsonData json)
	{
		if(json.ContainsKey("USER_UNEXPECTEDPOPUP_STATUS"))
		{
			_statusList = JsonMapper.ToObject<List<UnexpectedPopupStatus>>(json["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
		}
		else
		{
			_statusList = null;
		}
	}

	public static bool RequestLogin()
	{
		if(NorveVanHelper.IsReveiwVersion)
		{
			return false;
		}

		// The tutorial gate applies only when a TutorialManager is available; without one this
		// check is skipped. Returning here leaves _loginStatusList intact, so a later call after
		// tutorial ID_2 clears can still show the popup.
		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_2) == false)
			return false;

		bool _result = false;
		if(_loginStatusList != null)
		{
			for(int i = 0; i < _loginStatusList.Count; ++i)
			{
				// Each login status is matched to its definition by both IapProductId and
				// IapProductNo. Entries with no matching definition are skipped.
				UnexpectedPopupData data = _unexpectedPopupDataList.Find(x=> x.IapProductId == _loginStatusList[i].IapProductId && 
					x.IapProductNo == _loginStatusList[i].IapProductNo);

				if(data == null)
					continue;

				if(data.UnexpectedPopup == UnexpectedPopupType.CAUTION_INFO)
				{
					int destPrice = 0;
					int.TryParse(data.Value, out destPrice);
					var currPrice = MonoSingleton<PCDataManager>.instance.totalPriceKRW;
					if(currPrice > destPrice)
					{
					}	
				}

				// Only the first matched entry is used: the loop breaks, so at most one login
				// popup is added per call.
				AddPopupTask(_loginStatusList[i], new ImmediateTrigger());
				_result = true;
				break;
			}
		}

        // Clearing the list makes the login popup one-shot: later calls return false until Init
        // supplies a new list.
        _loginStatusList = null;
		return _result;
	}

    public static bool RequestMatchResult(SerailTaskTrigger trigger)
    {
        if (NorveVanHelper.IsReveiwVersion)
        {
            return false;
        }

        if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_2) == false)
			return false;
        
        bool _result = false;
		if(_matchResultStatusList != null)
		{
			// Unlike RequestLogin, every entry is added, each with the caller's trigger, and no
			// definition lookup is done.
			for(int i = 0; i < _matchResultStatusList.Count; ++i)
			{
				AddPopupTask(_matchResultStatusList[i], trigger);
                _result = true;
            }
		}

        _matchResultStatusList = null;
        return _result;
    }

	public static void ShowCostumeShop()
    {
        if (NorveVanHelper.IsReveiwVersion)
        {
            return;
        }

        if(MonoSingleton<TutorialManager>.available)
		{
			// Nothing is shown while a tutorial is running or one is reserved (a non-empty
			// reservationTutorial).
			if(MonoSingleton<TutorialManager>.instance.isTutorial || !string.IsNullOrEmpty(MonoSingleton<TutorialManager>.instance.reservationTutorial))
			{
				return;
			}	
		}

		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_10) == false)
			return;

		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_2) == false)
			return;
		
		// Uses the first CSTORE_INFO definition. Unlike IsShowCostumeShopButton, this path checks
		// neither the purchase count nor the hide time.
		UnexpectedPopupData data = _unexpectedPopupDataList.Find(curr => curr.UnexpectedPopup == UnexpectedPopupType.CSTORE_INFO);
		if(data == null)
		{
			return;
		}

		AddPopupTask(data, new ImmediateTrigger(), false);
	}

	public static bool IsShowCostumeShopButton()
	{
		if (NorveVanHelper.IsReveiwVersion)
        {
            return false;
        }

		if(MonoSingleton<TutorialManager>.available)
		{
			if(MonoSingleton<TutorialManager>.instance.isTutorial || !string.IsNullOrEmpty(MonoSingleton<TutorialManager>.instance.reservationTutorial))
			{
				return false;
			}	
		}

		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_10) == false)
			return false;

		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_2) == false)
			return false;

		UnexpectedPopupData data = _unexpectedPopupDataList.Find(curr => curr.UnexpectedPopup == UnexpectedPopupType.CSTORE_INFO);
		if(data == null)
		{
			return false;
		}

		// The button shows only while the CSTORE_INFO product's purchase count is zero; any
		// purchase hides it.
		var buyCount = MonoSingleton<GameItemManager>.instance.GetInappPurchaseCount(data.IapProductId, data.IapProductNo);
		return buyCount == 0;
	}

	public static void RequestOpenCostumeShop()
	{
		if (NorveVanHelper.IsReveiwVersion)
        {
			return;
		}

		if(MonoSingleton<TutorialManager>.available)
		{
			if(MonoSingleton<TutorialManager>.instance.isTutorial || !string.IsNullOrEmpty(MonoSingleton<TutorialManager>.instance.reservationTutorial))
			{
				return;
			}	
		}

		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_10) == false)
			return;

		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_2) == false)
			return;

		UnexpectedPopupData dropdownPackageData = _unexpectedPopupDataList.Find(curr => curr.UnexpectedPopup == UnexpectedPopupType.CSTORE_INFO);
		if(dropdownPackageData == null)
			return;

		var buyCount = MonoSingleton<GameItemManager>.instance.GetInappPurchaseCount(dropdownPackageData.IapProductId, dropdownPackageData.IapProductNo);
		if(buyCount > 0)
			return;

		if(_statusList != null)
		{
			var status = _statusList.Find(curr => curr.PopupType == UnexpectedPopupType.CSTORE_INFO);
			var data = _unexpectedPopupDataList.Find(obj => obj.UnexpectedPopup == UnexpectedPopupType.CSTORE_INFO);
			// A stored HideDatetime at or after the current UTC time suppresses the request. For
			// example, a hide time of 12:00 blocks calls at 11:59 and at 12:00 and lets them
			// through from just after 12:00.
			if(data != null && status != null && status.HideDatetime >= CommonUtil.UTCNow)
				return;
		}

		JsonData json = new JsonData();
		json["UNEXPECTED_POPUP_TYPE"] = (int)UnexpectedPopupType.CSTORE_INFO;
		// The server picks the popups. If the request fails, nothing is shown and _statusList
		// keeps its old value.
		TelteRexController.Instance.SendPacket("UnexpectedPopup/RequestCRMShowPopup", json, (crm_result, req, ack) => {
			if(crm_result.isSuccess)
			{
				if(ack.ContainsKey("SHOW_UNEXPECTEDPOPUP_STATUS"))
				{
					var dropdownPackageStatusList = JsonMapper.ToObject<List<ShowUnexpectedPopupStatus>>(ack["SHOW_UNEXPECTEDPOPUP_STATUS"].ToJson());
					if(dropdownPackageStatusList.Count > 0)
					{
						// Random.Range with int bounds excludes the maximum, so one entry is
						// chosen from index 0 to Count - 1; with three entries that is 0, 1 or 2.
						int drop = UnityEngine.Random.Range(0, dropdownPackageStatusList.Count);
						AddPopupTask(dropdownPackageStatusList[drop], new ImmediateTrigger(), false);
					}
				}

				if(ack.ContainsKey("USER_UNEXPECTEDPOPUP_STATUS"))
				{
					// A successful reply without the status key sets the list to null, which drops
					// every hide time until the next update.
					_statusList = JsonMapper.ToObject<List<UnexpectedPopupStatus>>(ack["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
				}
				else
				{
					_statusList = null;
				}
			}
		});
	}

	public static void RequestOpenGloveShop()
	{
		if (NorveVanHelper.IsReveiwVersion)
        {
			return;
		}

		if(MonoSingleton<TutorialManager>.available)
		{
			if(MonoSingleton<TutorialManager>.instance.isTutorial || !string.IsNullOrEmpty(MonoSingleton<TutorialManager>.instance.reservationTutorial))
			{
				return;
			}	
		}

		// The glove shop requires tutorial ID_7 instead of ID_10 and, unlike the costume shop, has
		// no purchase-count check.
		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_7) == false)
			return;

		if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.IsTutorialClear(TutorialID.ID_2) == false)
			return;

		if(_statusList != null)
		{
			var status = _statusList.Find(curr => curr.PopupType == UnexpectedPopupType.CLOUVE_SHOP_POPUP);
			var data = _unexpectedPopupDataList.Find(obj => obj.UnexpectedPopup == UnexpectedPopupType.CLOUVE_SHOP_POPUP);
			if(data != null && status != null && status.HideDatetime >= CommonUtil.UTCNow)
				return;	
		}

		JsonData json = new JsonData();
		json["UNEXPECTED_POPUP_TYPE"] = (int)UnexpectedPopupType.CLOUVE_SHOP_POPUP;
		TelteRexController.Instance.SendPacket("UnexpectedPopup/RequestCRMShowPopup", json, (crm_result, req, ack) => {
			if(crm_result.isSuccess)
			{
				if(ack.ContainsKey("SHOW_UNEXPECTEDPOPUP_STATUS"))
				{
					var gloveShopPackageStatusList = JsonMapper.ToObject<List<ShowUnexpectedPopupStatus>>(ack["SHOW_UNEXPECTEDPOPUP_STATUS"].ToJson());
					if(gloveShopPackageStatusList.Count > 0)
					{
						int drop = UnityEngine.Random.Range(0, gloveShopPackageStatusList.Count);
						// Glove shop popups leave askPackageGuidPopup at its default of true,
						// while the costume shop paths pass false.
						AddPopupTask(gloveShopPackageStatusList[drop], new ImmediateTrigger());
					}
				}

				if(ack.ContainsKey("USER_UNEXPECTEDPOPUP_STATUS"))
				{
					_statusList = JsonMapper.ToObject<List<UnexpectedPopupStatus>>(ack["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
				}
				else
				{
					_statusList = null;
				}
			}
		});
	}

	//=========================================================
	// Private Area
	//=========================================================

	private static List<UnexpectedPopupData> _unexpectedPopupDataList;
	/// <summary>
	/// Latest per-user popup status from the server, holding the HideDatetime read by the shop
	/// gates; null means no hide times apply.
	/// </summary>
	private static List<UnexpectedPopupStatus> _statusList;
	/// <summary>
	/// Pending login-time show list from Init, used and then cleared by RequestLogin.
	/// </summary>
	private static List<ShowUnexpectedPopupStatus> _loginStatusList;
	/// <summary>
	/// Pending match-result show list, used and then cleared by RequestMatchResult.
	/// </summary>
	private static List<ShowUnexpectedPopupStatus> _matchResultStatusList;

	/// <summary>
	/// Overload taking a server show-status entry; the overload below takes a configured definition
	/// and is called by ShowCostumeShop.
	/// </summary>
	private static void AddPopupTask(ShowUnexpectedPopupStatus data, SerailTaskTrigger trigger, bool askPackageGuidPopup = true)
	{
	}

	private static void AddPopupTask(UnexpectedPopupData data, SerailTaskTrigger trigger, bool askPackageGuidPopup = true)
	{
	}
}
