/*
 * Displays a ticket event tab and also defines a mission list item type. Setup reads the current
 * event from the event manager and fills the title, background, dates, mission rows and reward
 * shop items. It subscribes OnRefreshMyInfo so the today and total ticket counts update whenever
 * the manager raises its info event. Selecting a shop item enables the purchase button, and
 * closing unsubscribes and clears the shared shop selection.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Champion.UI;
using Evdebex.Xml;

public class UITicketEvent : UITabActivity
{
	[SerializeField] private UILabelHelper labelTitle;
	[SerializeField] private UILabelHelper labelEventDate;
	[SerializeField] private UILabelHelper labelTodayPnt;
	[SerializeField] private UILabelHelper labelRetentionPnt;
	[SerializeField] private UITexture texBackground;
	[SerializeField] private GameObject tooltipButtonObject;
	[SerializeField] private UICustomButton btnPurchase;

	// 목록들
	[SerializeField] private UIGrid gridShop;
	[SerializeField] List<UITicketEventMissionListItem> MissionList;
	[SerializeField] List<UITicketEventMissionShopItem> MissionShopItems;

	public override void init()
	{
		// With no event info the popup closes before base setup or subscribing; OnClose's
		// unsubscribe is harmless then, because removing an absent handler does nothing.
		if (MonoSingleton<EventManager>.instance.tkEventInfo == null)
		{
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
			return;
		}

		base.init();

		MonoSingleton<EventManager>.instance.tkEventInfoEvent += OnRefreshMyInfo;

		labelTitle.SetTextWithId(MonoSingleton<EventManager>.instance.tkEventInfo.title_id);

		TextureExtensions.DownloadTexture(texBackground, this, MonoSingleton<EventManager>.instance.tkEventInfo.image_url);

		// Passes the start and end year, month and day as six separate values, in that order, for
		// the label's format.
		labelEventDate.DoRefresh(
			MonoSingleton<EventManager>.instance.tkEventData.start_date.Year,
			MonoSingleton<EventManager>.instance.tkEventData.start_date.Month,
			MonoSingleton<EventManager>.instance.tkEventData.start_date.Day,
			MonoSingleton<EventManager>.instance.tkEventData.end_date.Year,
			MonoSingleton<EventManager>.instance.tkEventData.end_date.Month,
			MonoSingleton<EventManager>.instance.tkEventData.end_date.Day);

		// 목록은 우선 숨겨두고 처리
		MissionList.ForEach(item => { item.gameObject.SetActive(false); });
		MissionShopItems.ForEach(item => { item.gameObject.SetActive(false); });

		// 이벤트 미션 리스트
		for(int i = 0; i < MonoSingleton<EventManager>.instance.tkEventInfo.TicketEventMissionDataList.Count; ++i)
		{
			// Row i fills MissionList[i], so the serialized list must hold at least as many
			// entries as there are missions; rows beyond the data stay hidden.
			var missionData = MonoSingleton<EventManager>.instance.tkEventInfo.TicketEventMissionDataList[i];
			MissionList[i].SetUI(missionData.missionid, missionData.missionvalue, missionData.ticketvalue);
		}

		// 이벤트 보상 리스트
		for(int i = 0; i < MonoSingleton<EventManager>.instance.tkEventRewards.Count; ++i)
		{
			var shopData = MonoSingleton<EventManager>.instance.tkEventRewards[i];
			// Each reward item gets SelectedItemChanged as its selection callback, which enables
			// purchase; a null reward leaves its item hidden.
			MissionShopItems[i].SetUI(shopData, SelectedItemChanged);
		}

		gridShop.repositionNow = true;		// 위치 재 조정

		btnPurchase.isEnabled = false;			// 처음에는 아예 없을테니까. 일부러 꺼준다.
		
		// Shows the counts already held before a refresh is requested. With no personal info
		// loaded, that is the daily maximum with 0 today and 0 total.
		OnRefreshMyInfo();	// 한번 요청해보고
		MonoSingleton<EventManager>.instance.RefreshTicketEventMyInfo();		// 나의 정보 갱신을 요청한다.
	}

	public void OnRefreshMyInfo()
	{
		if (MonoSingleton<EventManager>.instance.tkEventMyInfo == null)
		{
			labelTodayPnt.DoRefresh(MonoSingleton<EventManager>.instance.tkEventInfo.TodayMax_Count, 0);
			labelRetentionPnt.DoRefresh(0);
		}
		else
		{
			labelTodayPnt.DoRefresh(MonoSingleton<EventManager>.instance.tkEventInfo.TodayMax_Count, MonoSingleton<EventManager>.instance.tkEventMyInfo.today_ticket);
			labelRetentionPnt.DoRefresh(MonoSingleton<EventManager>.instance.tkEventMyInfo.total_ticket);
		}
	}

	#region EventButton

	public void Buy()
	{
		// 일단 하나인걸로 통일함.
		MonoSingleton<EventManager>.instance.RequestBuyTicketItem();
	}
		
	public void SelectedItemChanged()
	{
		btnPurchase.isEnabled = true;		// 아이템이 선택되면 결제버튼을 활성
	}

	#endregion

	public override void OnClose()
	{
		// Pairs with the subscription in init, so the manager stops calling back into a closed
		// tab.
		MonoSingleton<EventManager>.instance.tkEventInfoEvent -= OnRefreshMyInfo;

		// The selection is a static field shared by all shop items, so clearing it keeps a closed
		// tab's item from being deselected by the next selection.
		UITicketEventMissionShopItem.selectedTicketShopItem = null;
	}

	public override void OnEnterPanel()
	{
	}

	public override void OnLeavePanel()
	{

	}			

	public void PressTooltip()
	{
		var title = BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_MissionEventTip_Title");
		StringBuilder text = new StringBuilder();
		// The first two strings end with a line break and the last is appended without one, so the
		// tooltip has no trailing newline.
		text.AppendLine (BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_MissionEventTip_Desc_03"));
		text.AppendLine (BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_MissionEventTip_Desc_07"));
		text.Append (BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_MissionEventTip_Desc_08"));

		UITooltipCommon.Show(this.tooltipButtonObject, title, text.ToString());
	}

	public void ReleaseTooltip()
	{
		UITooltipCommon.Hide();
	}
}

public class UITicketEventMissionListItem : MonoBehaviour
{
	[SerializeField] UILabelHelper labelTitle;
	[SerializeField] UILabelHelper labelPoint;

	/// <summary>
	/// Activates the row and fills only the labels that are assigned; the title id is formatted
	/// with the mission value.
	/// </summary>
	public void SetUI(string titleId, int missionValue, int ticketValue)
	{
		gameObject.SetActive (true);
		
		if (labelTitle != null)
			labelTitle.SetTextWithId(titleId, missionValue);
		if (labelPoint != null)
			labelPoint.DoRefresh(ticketValue);
	}
}
