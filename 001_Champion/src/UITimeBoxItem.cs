/*
 * Drives one slot of timed boxes from the player's time-box data. Set turns the slot's data into a
 * TimeBoxSlotState, and SetState shows the matching state object, runs that state's setup and sets
 * or clears the box-open notification. While the slot is enabled, each TimeBoxChanged event calls
 * Refresh, which reads the slot's data again and repeats this. Clicks open a reward popup or send
 * a start or open request to TimeBoxService, and each successful reply ends in Refresh.
 */
using System;
using System.Collections.Generic;
using Champion.Advertisement;
using Champion.Game;
using Champion.UI;
using DG.Tweening;
using TelteRex;
using Evdebex.Box;
using Evdebex.MatchRound;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using TelteRex.Util;
using UnityEngine;

public class UITimeBoxItem : MonoBehaviour
{
	[SerializeField]
	private int slotId;

	[Header("[NormalState]")]
	[SerializeField]
	private UITexture spriteFiledBox;

	[SerializeField]
	private UILabelHelper labelElapsedTime;

	[SerializeField]
	private UILabelHelper labelTier;

	[SerializeField]
	private UIToggle toggleAd;

	[Header("[InprogressState]")]
	[SerializeField]
	private UILabel labelPrice;

	[SerializeField]
	private UITexture spriteInprogressBox;

	[SerializeField]
	private UIRemainTime progressRemainTime;

	[Header("[OpenState]")]
	[SerializeField]
	private UITexture spriteOpenBox;

	[SerializeField]
	private List<GameObject> listStateObject = new List<GameObject>();

	private PlayerTimeBox.TimeBoxData TimeBox;

	private int openPrice;

	public TimeBoxSlotState State { get; private set; }

	public int SlotId => slotId;

	private void Awake()
	{
		// Starts the slot in the Empty state with no box data until data arrives.
		Set(null);
	}

	private void OnEnable()
	{
		TimeBoxService.TimeBoxChanged += Refresh;
	}

	private void OnDisable()
	{
		TimeBoxService.TimeBoxChanged -= Refresh;
	}

	public BoxData boxData { get; private set; }

	public void Set(PlayerTimeBox.TimeBoxData timeBox)
	{
		TimeBox = timeBox;
		TimeBoxSlotState state = TimeBoxSlotState.Empty;
		if (timeBox != null)
		{
			boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.Get(timeBox.box_id);
			// box_state is cast straight to the enum, so its values must match the
			// TimeBoxSlotState numbering.
			state = (TimeBoxSlotState)timeBox.box_state;
			// A box still marked Progress whose time has run out is shown as Open here.
			if (state == TimeBoxSlotState.Progress && CommonUtil.IsExpired(timeBox.box_time))
			{
				state = TimeBoxSlotState.Open;
			}
		}
		else
		{
			boxData = null;
		}
		SetState(state);
	}

	public void SetState(TimeBoxSlotState newState)
	{
		State = newState;
		if (listStateObject != null)
		{
			for (int i = 0; i < listStateObject.Count; i++)
			{
				// The list is indexed by the enum's numeric value: when newState casts to 2, only
				// element 2 is active and all the others are hidden.
				bool active = i == (int)newState;
				GameObject stateObject = listStateObject[i];
				if (stateObject != null)
				{
					stateObject.SetActive(active);
				}
			}
		}
		switch (newState)
		{
		case TimeBoxSlotState.Idle:
			SetStateIdle();
			break;
		case TimeBoxSlotState.Progress:
			SetStateProgress();
			break;
		case TimeBoxSlotState.Open:
			SetStateOpen();
			break;
		}
		if (State == TimeBoxSlotState.Open)
		{
			NotificationExtension.SetTimeBoxOpen(boxData, SlotId);
		}
		else
		{
			NotificationExtension.ResetTimeBoxOpen(SlotId);
		}
	}

	private void SetStateIdle()
	{
		if (labelElapsedTime != null)
		{
			// OpenTime is read as seconds, so 3600 becomes a one-hour span. This line needs
			// boxData to be set.
			TimeSpan time = TimeSpan.FromSeconds(boxData.OpenTime);
			labelElapsedTime.DoRefresh(StringTableExtension.ToString(time, 2));
		}
		SetBoxImage(spriteFiledBox);
		if (labelTier != null)
		{
			string tierName = string.Empty;
			if (boxData != null)
			{
				tierName = StringTable.Instance.GetItem(boxData.BoxTier);
			}
			labelTier.DoRefresh(tierName);
		}
		UpdateAd();
	}

	private void UpdateAd()
	{
		if (toggleAd != null)
		{
			bool showAd = false;
			// The ad toggle is on only for an ad slot with an ad ready. Each time that holds,
			// drawing Idle logs a show action and sets the current ad name.
			if (TimeBoxService.IsAdBox(slotId))
			{
				showAd = TimeBoxService.IsAdReady();
			}
			toggleAd.value = showAd;
			if (showAd)
			{
				LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "BoxOpen");
				MonoSingleton<AdManager>.instance.curAdName = "BoxOpen";
			}
		}
	}

	private void SetBoxImage(UITexture texture)
	{
		if (texture != null && boxData != null)
		{
			texture.SetTexture(boxData.BoxImage);
		}
	}

	private void SetStateProgress()
	{
		UpdateOpenPrice();
		SetBoxImage(spriteInprogressBox);
		if (progressRemainTime != null)
		{
			progressRemainTime.Set(TimeBox.box_time);
			// Handlers are removed before they are added, so repeated SetState calls from Refresh
			// do not stack them. Updated is watched only while the price is above zero.
			progressRemainTime.Updated -= OnProgressTimeUpdate;
			if (openPrice > 0)
			{
				progressRemainTime.Updated += OnProgressTimeUpdate;
			}
			progressRemainTime.Finished -= OnProgressTimeEnd;
			progressRemainTime.Finished += OnProgressTimeEnd;
		}
	}

	private void UpdateOpenPrice()
	{
		openPrice = TimeBoxService.GetOpenPrice(TimeBox);
		if (labelPrice != null)
		{
			// A zero price shows a string-table text instead of the number. Other prices print
			// without digit grouping, such as 1200.
			if (openPrice == 0)
			{
				labelPrice.text = StringTable.Instance.GetItem("Tutorial_TutorialBoxCost");
			}
			else
			{
				labelPrice.text = openPrice.ToString();
			}
		}
	}

	private void OnProgressTimeUpdate()
	{
		UpdateOpenPrice();
		// Once the price reaches zero, it stops being recomputed on each update.
		if (openPrice == 0 && progressRemainTime != null)
		{
			progressRemainTime.Updated -= OnProgressTimeUpdate;
		}
	}

	private void OnProgressTimeEnd()
	{
		if (progressRemainTime != null)
		{
			progressRemainTime.Updated -= OnProgressTimeUpdate;
			progressRemainTime.Finished -= OnProgressTimeEnd;
		}
		// The slot switches to Open locally before TimeBoxService is told to update its progress.
		SetState(TimeBoxSlotState.Open);
		TimeBoxService.UpdateProgress();
	}

	private void SetStateOpen()
	{
		SetBoxImage(spriteOpenBox);
	}

	public void OnClickSlot()
	{
		switch (State)
		{
		case TimeBoxSlotState.Idle:
		case TimeBoxSlotState.Progress:
		{
			// The price is fetched again rather than read from the openPrice field. isOpenNow is
			// true when any slot is in Progress.
			int openPrice = TimeBoxService.GetOpenPrice(TimeBox);
			bool isOpenNow = TimeBoxService.GetSlotCount(TimeBoxSlotState.Progress) > 0;
			ShowRewardPopup(isOpenNow, openPrice, SlotId);
			break;
		}
		case TimeBoxSlotState.Open:
			// The open request is sent only if the gear inventory check passes.
			if (UIPopupShortcut.CheckGearInventory(boxData.InventoyCheckValue))
			{
				TimeBoxService.RequestTimeBoxOpen(SlotId, TimeBoxSlotState.Open, OnTimeBoxRewardResult);
			}
			break;
		}
	}

	public void ShowRewardPopup(bool isOpenNow, int price, int boxSlot)
	{
		string boxName = StringTable.Instance.GetItem(boxData.BoxName);
		UIPopupShortcut.ShowRewardBoxPopup(boxName, isOpenNow, price, boxData, OnClickOpenButton, OnClickOpenNowButton, OnClickOpenAdButton, boxSlot);
	}

	private void OnClickOpenButton()
	{
		TimeBoxService.RequestTimeBoxStart(SlotId, OnTimeBoxStartResult);
	}

	private void OnClickOpenNowButton()
	{
		// The inventory check runs first, and the request from the Progress state is sent inside
		// its callback.
		ResourceShortage.CheckInventory(boxData.InventoyCheckValue, delegate
		{
			TimeBoxService.RequestTimeBoxOpen(SlotId, TimeBoxSlotState.Progress, OnTimeBoxRewardResult);
		});
	}

	private void OnClickOpenAdButton()
	{
		TimeBoxService.RequestTimeBoxOpen(SlotId, TimeBoxSlotState.Idle, true, OnTimeBoxRewardResult);
	}

	private void OnTimeBoxStartResult(MaldivesResult result, PlayerTimeBox timeBox, Intent it = null)
	{
		if (result.isSuccess)
		{
			Refresh();
		}
		else
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
		}
	}

	private void OnTimeBoxRewardResult(MaldivesResult result, PlayerTimeBox timeBox, Intent it = null)
	{
		if (result.isSuccess)
		{
			if (it != null)
			{
				// The reply intent must carry BOX_ID as a boxed int. REWARD_LIST becomes null if
				// it is not a List of GameItemReward.
				int boxId = (int)it["BOX_ID"];
				List<GameItemReward> rewards = it["REWARD_LIST"] as List<GameItemReward>;
				UIPopupUtil.ShowBoxOpenPopup(boxId, rewards);
			}
			Refresh();
		}
		else
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
		}
	}

	public void Refresh()
	{
		PlayerTimeBox.TimeBoxData timeBox = TimeBoxService.GetTimeBox(SlotId);
		Set(timeBox);
	}
}
