/*
 * Shows the details of a reward box: title, image and reward rate columns, plus buttons to open
 * it, open it now for hard currency, cut its timer, or open it through an ad. OnCreate reads
 * everything from the intent, including the callbacks the buttons run after closing the popup. A
 * slot id above -1 marks a timed box and turns on the expiry info, the time-cut panel, a
 * one-second remaining-time refresh and the ad setup. The box whose id equals the
 * TUTORIAL_BOXNUMBER constant gets the gold open-now button and a tutorial cost text instead of a
 * price.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using NorveVan;
using Evdebex.Constants;
using Evdebex.GameCustomData;
using Evdebex.PromoterMatch;
using Evdebex.Shop;
using Evdebex.UserData;
using Evdebex.Xml;
using UnityEngine;

public class UIRewardBoxPopup : UIPopupActivity
{
	[SerializeField]
	private GameObject btnOpen;

	[SerializeField]
	private GameObject btnOpenNowBlue;

	[SerializeField]
	private GameObject btnOpenNowGold;

	[SerializeField]
	private GameObject btnOpenNowSet;

	[SerializeField]
	private GameObject objNoticeBox;

	[SerializeField]
	private UITexture rewardBoxImg;

	[SerializeField]
	private UILabelHelper labelTier;

	[SerializeField]
	private UILabelHelper labelLeague;

	[SerializeField]
	private UILabelHelper labelPcs;

	[SerializeField]
	private UILabel labelOpenNowValueSet;

	[SerializeField]
	private UIToggle toggleAd;

	[SerializeField]
	private Champion.UI.Advertisement.UIAdButton buttonAd;

	private Evdebex.Box.BoxData boxData;

	private bool openNow;

	private int _openNowGold;

	private OnClickAction OnClickOpen;

	private OnClickAction OnClickOpenNow;

	private OnClickAction OnClickAd;

	[SerializeField]
	private UILabelHelper labelExpiredTime;

	[SerializeField]
	private UILabelHelper labelCutTimeCount;

	[SerializeField]
	private UILabelHelper labelVehicleCount;

	[SerializeField]
	private Champion.UI.UICustomButton btnCutTime;

	[SerializeField]
	private GameObject _tweenTextTimeCut;

	[SerializeField]
	private GameObject _infoExpiredTime;

	[SerializeField]
	private List<UITimeBoxRewardColumn> listReward = new List<UITimeBoxRewardColumn>();

	[SerializeField]
	private UIStaffEffect _staffEffectUI;

	[SerializeField]
	private UIWidgetAligner uiAligner;

	/// <summary>
	/// -1 means no time-box slot; only values above -1 enable the slot UI.
	/// </summary>
	private int _slotID = -1;

	public override void OnCreate(Intent it)
	{
		btnOpen.SetActive(false);
		btnOpenNowBlue.SetActive(false);
		btnOpenNowGold.SetActive(false);
		btnOpenNowSet.SetActive(false);
		openNow = (bool)it["OPEN_NOW"];
		_openNowGold = (int)it["OPEN_NOW_VALUE"];
		boxData = (Evdebex.Box.BoxData)it["BOX_DATA"];
		// SLOT_ID is read only when its intent value is non-null, whereas the other keys above and
		// below are cast directly.
		if (it["SLOT_ID"] != null)
		{
			_slotID = (int)it["SLOT_ID"];
		}
		OnClickOpen = (OnClickAction)it["CLICK_OPEN_BUTTON"];
		OnClickOpenNow = (OnClickAction)it["CLICK_OPEN_NOW_BUTTON"];
		OnClickAd = (OnClickAction)it["CLICK_OPEN_AD_BUTTON"];
		// The constant table holds doubles, so the value is truncated to int before it is compared
		// with box ids.
		int tutorialBoxId = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TUTORIAL_BOXNUMBER];
		if (openNow)
		{
			btnOpenNowGold.SetActive(tutorialBoxId == boxData.BoxID);
			btnOpenNowSet.SetActive(tutorialBoxId != boxData.BoxID);
			labelOpenNowValueSet.text = ((boxData.BoxID == tutorialBoxId) ? Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Tutorial_TutorialBoxCost") : _openNowGold.ToString());
		}
		// The plain open button shows only outside open-now mode and only when an open callback
		// was supplied.
		btnOpen.SetActive(!openNow);
		if (OnClickOpen == null)
		{
			btnOpen.SetActive(false);
		}
		SetPopupUI(it);
		_infoExpiredTime.SetActive(_slotID > -1);
		if (_slotID > -1)
		{
			PlayerTimeBox.TimeBoxData timeBox = TimeBoxService.GetTimeBox(_slotID);
			// This local boxData comes from the slot's box_id, not from the intent. Its OpenTime
			// is taken as seconds and shown as the full duration.
			Evdebex.Box.BoxData boxData = Evdebex.Xml.BaseTable<int, Evdebex.Box.BoxData, Evdebex.Box.BoxContainer, Evdebex.Box.BoxTable>.Instance.GetBoxData(timeBox.box_id);
			labelExpiredTime.DoRefresh(new TimeSpan(0, 0, (int)boxData.OpenTime).ToString(2));
			RefreshTimeCutUI();
			// The remaining-time refresh starts at once and repeats every second, but only in
			// open-now mode and for a box whose state is not 1.
			if (openNow && timeBox.box_state != 1)
			{
				InvokeRepeating("UpdateRemainTimeText", 0f, 1f);
			}
			InitAd();
		}
		MonoSingleton<OutGameTutorialManager>.instance.PlayIndicator();
		uiAligner.Align();
	}

	private void InitAd()
	{
		if (toggleAd != null)
		{
			// The ad toggle is on only when the slot holds an ad box and an ad is ready.
			toggleAd.value = (TimeBoxService.IsAdBox(_slotID) && TimeBoxService.IsAdReady());
		}
		if (buttonAd != null)
		{
			// Before an ad is used, the ad button checks the gear inventory against this box's
			// check value.
			buttonAd.validator = CheckInventory;
		}
	}

	private bool CheckInventory()
	{
		return UIPopupShortcut.CheckGearInventory(boxData.InventoyCheckValue, true, null);
	}

	/// <summary>
	/// Shows remaining cuts as the retained count minus uses; for example, 5 retained and 2 used
	/// shows 3 of 5 and enables cutting. It re-registers itself as the staff effect callback, so a
	/// staff change redraws the panel.
	/// </summary>
	private void RefreshTimeCutUI()
	{
		if (!openNow)
		{
			return;
		}
		PlayerTimeBox timeBoxData = TimeBoxService.TimeBoxData;
		List<Evdebex.SuperRich.SuperRichData> superRichData = Evdebex.Xml.BaseTable<int, Evdebex.SuperRich.SuperRichData, Evdebex.SuperRich.SuperRichContainer, Evdebex.SuperRich.SuperRichTable>.Instance.GetSuperRichData(Evdebex.SuperRich.eSuperRichType.LEVELUP_TUNNING);
		int retainCount = MonoSingleton<PCDataManager>.instance.GetRetainCount(Evdebex.SuperRich.eSuperRichType.LEVELUP_TUNNING);
		int cutsLeft = retainCount - timeBoxData.vehicle_use_cnt;
		labelVehicleCount.DoRefresh(cutsLeft, retainCount);
		int cutMinutes = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.TIMEBOX_CUT_MINUTE];
		if (MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(Evdebex.Shop.StaffOptionType.timer))
		{
			// The staff effect is divided by 60 with integer division, so 150 adds 2 minutes.
			cutMinutes += MonoSingleton<Constants>.instance.StaffIncreaseTireEffect / 60;
		}
		labelCutTimeCount.DoRefresh(cutMinutes);
		if (_staffEffectUI != null)
		{
			_staffEffectUI.Init(RefreshTimeCutUI);
		}
		int tutorialBoxId = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TUTORIAL_BOXNUMBER];
		if (openNow)
		{
			btnOpenNowGold.SetActive(tutorialBoxId == boxData.BoxID);
			btnOpenNowSet.SetActive(tutorialBoxId != boxData.BoxID);
		}
		else
		{
			btnOpenNowGold.SetActive(retainCount == 0);
			btnOpenNowSet.SetActive(retainCount > 0);
		}
		objNoticeBox.SetActive(cutsLeft > 0);
		PlayerTimeBox.TimeBoxData timeBox = TimeBoxService.GetTimeBox(_slotID);
		// A box in state 1 gets a disabled cut button and no time refresh. Otherwise the button is
		// enabled when cuts remain, and the remaining time is redrawn at once.
		if (timeBox.box_state == 1)
		{
			btnCutTime.isEnabled = false;
		}
		else
		{
			btnCutTime.isEnabled = cutsLeft > 0;
			UpdateRemainTimeText();
		}
	}

	public void OnClickOpenButton()
	{
		// The popup closes before the callback runs.
		base.OnCancel();
		if (OnClickOpen != null)
		{
			OnClickOpen();
		}
	}

	public void OnClickOpenNowButton()
	{
		base.OnCancel();
		int tutorialBoxId = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.TUTORIAL_BOXNUMBER];
		// The tutorial box opens without a currency check. Any other box runs OnClickOpenNow only
		// through CheckHardCurrency with the current price.
		if (boxData.BoxID == tutorialBoxId)
		{
			OnClickOpenNow();
		}
		else
		{
			ResourceShortage.CheckHardCurrency(_openNowGold, delegate
			{
				OnClickOpenNow();
			});
		}
	}

	private void UpdateRemainTimeText()
	{
		if (labelExpiredTime == null)
		{
			return;
		}
		PlayerTimeBox.TimeBoxData timeBox = TimeBoxService.GetTimeBox(_slotID);
		// The remaining time is box_time minus the current UTC time. The open price is recomputed
		// on each call, so the label follows the shrinking time.
		TimeSpan remainTime = timeBox.box_time - TelteRex.Util.CommonUtil.UTCNow;
		_openNowGold = TimeBoxService.GetOpenPrice(timeBox);
		labelOpenNowValueSet.text = _openNowGold.ToString();
		if (remainTime > TimeSpan.Zero)
		{
			labelExpiredTime.DoRefresh(remainTime.ToString(2));
			return;
		}
		// Once time has run out: the blue button replaces the priced one, the price becomes 0, the
		// expired text shows, cutting is disabled and the repeating refresh stops.
		btnOpenNowSet.SetActive(false);
		btnOpenNowBlue.SetActive(true);
		_openNowGold = 0;
		labelExpiredTime.DoRefresh(Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Scene_MainMatch_TimeBoxSlot_TimeExpired"));
		btnCutTime.isEnabled = false;
		CancelInvoke("UpdateRemainTimeText");
	}

	public void OnClickCutTime()
	{
		if (_slotID != -1)
		{
			TimeBoxService.RequestTimeCut(_slotID, OnResultTimeBoxInfo);
		}
	}

	/// <summary>
	/// Runs after the time-cut request. It replays the cut animation with the minutes cut, redraws
	/// the panel and notifies other UI with "UpdateTimeBoxInfo".
	/// </summary>
	private void OnResultTimeBoxInfo(TelteRex.MaldivesResult result, PlayerTimeBox timeBox, Intent it = null)
	{
		int cutMinutes = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.TIMEBOX_CUT_MINUTE];
		if (MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(Evdebex.Shop.StaffOptionType.timer))
		{
			cutMinutes += MonoSingleton<Constants>.instance.StaffIncreaseTireEffect / 60;
		}
		_tweenTextTimeCut.SetActive(true);
		foreach (DOTweenAnimation tween in _tweenTextTimeCut.GetComponentsInChildren<DOTweenAnimation>())
		{
			// Each child tween is restarted, so a second cut replays the animation from the start.
			tween.DORestart(false);
		}
		UILabelHelper cutTimeLabel = _tweenTextTimeCut.GetComponent<UILabelHelper>();
		if (cutTimeLabel != null)
		{
			cutTimeLabel.DoRefresh(new TimeSpan(0, cutMinutes, 0).ToString(2));
		}
		RefreshTimeCutUI();
		Champion.UI.UIManager.instance.Notify("UpdateTimeBoxInfo");
	}

	public void OnEndEffect()
	{
		_tweenTextTimeCut.SetActive(false);
	}

	private void SetPopupUI(Intent it)
	{
		SetContentUI(it);
	}

	private void SetContentUI(Intent it)
	{
		labelTier.DoRefresh((string)it["TITLE"]);
		string textureName = (string)it["BOX_IMG"];
		Champion.UI.UITextureExtension.SetTexture(rewardBoxImg, textureName);
		if (boxData == null)
		{
			return;
		}
		// Column i receives rate group i of the box. Columns 1 and 2 get the small label width
		// when columns 4 and 5 respectively are inactive.
		for (int i = 0; i < listReward.Count; i++)
		{
			if (listReward[i] != null)
			{
				listReward[i].SetRewardColumn(boxData.GetRateGroup(i));
			}
			listReward[1].SetLabelValWidth((!listReward[4].gameObject.activeInHierarchy) ? UITimeBoxRewardColumn.WidthPreset.SMALL_WIDTH : UITimeBoxRewardColumn.WidthPreset.DEFAULT_WIDTH);
			listReward[2].SetLabelValWidth((!listReward[5].gameObject.activeInHierarchy) ? UITimeBoxRewardColumn.WidthPreset.SMALL_WIDTH : UITimeBoxRewardColumn.WidthPreset.DEFAULT_WIDTH);
		}
		if (labelLeague != null)
		{
			labelLeague.SetTextWithId(boxData.Info_TitleLeague);
		}
		if (labelPcs != null)
		{
			labelPcs.SetTextWithId(boxData.Info_Title_Pcs);
		}
	}

	public override void OnCancel()
	{
		base.OnCancel();
		// After closing, the tutorial manager checks its MENU_RETURN timing.
		MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(Evdebex.Tutorial.CheckTimingType.MENU_RETURN);
	}

	public override void OnClose()
	{
	}

	public void OnAdReward()
	{
		// The popup closes first, then the ad callback from the intent runs.
		base.OnCancel();
		if (OnClickAd != null)
		{
			OnClickAd();
		}
	}
}
