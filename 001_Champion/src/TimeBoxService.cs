/*
 * Keeps a static cache of the player's time box slots and talks to the server to start, open and
 * speed up boxes. Every assignment to TimeBoxData goes through its setter, which rebuilds
 * per-state slot counts, picks the slot eligible for an ad open and raises TimeBoxChanged. The
 * network methods replace the cache from the reply's TIMEBOX_INFO on success, refresh the profile
 * and then hand the callback the current cache, which is unchanged, or null, after a failure. Init
 * loads the BoxOpen ad unit that the ad helpers depend on. UpdateProgress advances Open boxes by
 * UTC time between server replies.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;
using TelteRex.Util;
using UnityEngine;
using Evdebex.Box;
using Evdebex.Advertisement;
using Evdebex.Rewards;
using Evdebex.UserData;
using Champion.Advertisement;


public class TimeBoxService {
	public delegate void OnTimeBoxInfo(MaldivesResult result, PlayerTimeBox timeBox);
	/// <summary>
	/// Intent defaults to null. The methods that use these delegates create one only after a
	/// successful reply, and RequestTimeCut never does.
	/// </summary>
	public delegate void OnTimeBoxRewardResult(MaldivesResult result, PlayerTimeBox timeBox, Intent it=null);
	public delegate void OnTimeBoxStart(MaldivesResult result, PlayerTimeBox timeBox, Intent it=null);
	public delegate void OnTimeBoxTimeCutResult(MaldivesResult result, PlayerTimeBox timeBox, Intent it=null);
	/// <summary>
	/// Raised from ValidateTimeBoxData on each cache assignment, and again from UpdateProgress once
	/// a box reaches Reward.
	/// </summary>
	public static event Action TimeBoxChanged;

	/// <summary>box_state codes by their server names: a box opening (Open) and a won box not yet opening (Win).</summary>
	public static class State
	{
		public const int BS_OPEN_START = (int)TimeBoxSlotState.Open;
		public const int BS_CLOSE = (int)TimeBoxSlotState.Win;
	}

	private static PlayerTimeBox timeBoxData;
	public static PlayerTimeBox TimeBoxData {
		get { return timeBoxData; }
		// The validation reads the list of the new value right away, so slot counts and the ad
		// slot always describe the latest assigned data.
		private set {
			timeBoxData = value;
			ValidateTimeBoxData();
		}
	}

	/// <summary>
	/// Count of boxes per state, rebuilt from scratch on each validation. Boxes in state None are
	/// never counted, and GetSlotCount reports 0 for a state with no entry.
	/// </summary>
	private static Dictionary<TimeBoxSlotState, int> slotCounts = new Dictionary<TimeBoxSlotState, int>();

	/// <summary>
	/// The ad unit, its ParamCondition parsed as a maximum box OpenTime, and the slot GetAdBox
	/// picked at the last validation.
	/// </summary>
	private static AdUnitData adBoxOpen;
	private static long? adBoxOpenCondition;
	private static int? adBoxOpenSlot;

	private static bool IsAdValid {
		// If ParamCondition does not parse as a long, the condition stays null and ad opening is
		// never offered.
		get { return adBoxOpen != null && adBoxOpenCondition != null; }
	}

	#region 결과 정보
	/// <summary>
	/// 매치 결과 - 타임 박스 아이디
	/// </summary>
	public static int resultTimeBoxID{ get; private set; }
	/// <summary>
	/// 매치 결과 - 타임 박스 레벨업 전 승점 (다이얼로그 애니에 사용)
	/// </summary>
	public static int beforeWinningPoint{ get; private set; }
	#endregion

	public static int AdId {
		// Returns 0 when Init found no BoxOpen unit, and that 0 is what RequestTimeBoxOpen sends
		// for an ad open.
		get { return adBoxOpen != null ? adBoxOpen.ID : 0; }
	}

	public static void Init(Intent it){
		adBoxOpen = AdTable.Instance.Get ("BoxOpen");
		if (adBoxOpen != null) {
			long value = 0;
			if (long.TryParse (adBoxOpen.ParamCondition, out value)) {
				adBoxOpenCondition = value;
			}
		}

		// The info request is only sent when nothing is cached, so calling Init again does not
		// reload the boxes.
		if(TimeBoxData==null)
			RequestTimeBoxInfo (null);
	}

	public static bool IsAdReady() {
		if (!IsAdValid)
			return false;

		return AdManager.instance.IsReady(adBoxOpen.ID);
	}

	/// <summary>
	/// Returns an ad-open candidate only when no slot is empty and at least one box is Open. Among
	/// the Win boxes whose OpenTime does not exceed the condition, it picks the one with the
	/// smallest OpenTime, and the first one wins a tie. For example, with condition 3600 and Win
	/// boxes of 7200 and 1800, the 7200 box is skipped and the 1800 box is returned.
	/// </summary>
	public static PlayerTimeBox.TimeBoxData GetAdBox() {
		if (!IsAdValid || TimeBoxData == null)
			return null;
		if (GetSlotCount(TimeBoxSlotState.Empty) > 0)
			return null;

		int occupied = GetSlotCount( TimeBoxSlotState.Open); //활성화되어 있는 타임박스 gui 상자의 상태와 일치하는 갯수
		if (occupied == 0)
			return null;
		
		long openTime = long.MaxValue;
		PlayerTimeBox.TimeBoxData result = null;

		List<PlayerTimeBox.TimeBoxData> list = TimeBoxData.GetTimeBoxList();
		if (list != null) {
			foreach (var timeBox in list) {
				if (timeBox.box_state != (int)TimeBoxSlotState.Win) //깨지고 있는 상자도 제외
					continue;
				
				var boxData = BoxTable.Instance.Get(timeBox.box_id);
				if (adBoxOpenCondition != null && boxData.OpenTime > adBoxOpenCondition)
                    continue;

				// long.MaxValue as the start value means the first eligible box is always taken.
				if (boxData.OpenTime < openTime) {
					result = timeBox;
					openTime = boxData.OpenTime;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// 경기 결과 메세지에서 추출 
	/// </summary>
	/// <param name="json">Message of MATCH_RESULT</param>
	public static void ResultChallengerMatch(JsonData json) {
		if (json.ContainsKey ("TIMEBOX_INFO"))
			TimeBoxData = JsonMapper.ToObject<PlayerTimeBox>(json["TIMEBOX_INFO"].ToJson());

		// Both result fields are reset before the keys are checked, so a match reply without them
		// does not keep the previous match's values.
		resultTimeBoxID = 0;	// 매치 결과 - 타임 박스 아이디
		if (json.ContainsKey ("GET_TIMEBOX_ID"))
			resultTimeBoxID = (int)json ["GET_TIMEBOX_ID"];

		beforeWinningPoint = 0; // 매치 결과 - 타임 박스 레벨업 전 승점
		if (json.ContainsKey ("BEFORE_WINNINGBOX_POINT"))
			beforeWinningPoint = (int)json ["BEFORE_WINNINGBOX_POINT"];
	}

	public static List<GameItemReward> ApplyRewardBox(JsonData ack){
		// New-gear marks are cleared even when the reply has no items. In that case the method
		// returns null and applies nothing.
		MaldivesInventory.Instance.ClearNewGearItems ();

		List<GameItemReward> gameItemRewardList=null;
		if (ack.ContainsKey ("BOX_ITEM_LIST")) {
			gameItemRewardList = JsonMapper.ToObject<List<GameItemReward>> (ack ["BOX_ITEM_LIST"].ToJson ());
			RewardService.ApplyReward (gameItemRewardList);
		}
		return gameItemRewardList;
	}

	#region Network
	/// <summary>
	/// 타임 박스 정보를 갱신한다.
	/// </summary>
	public static void RequestTimeBoxInfo(OnTimeBoxInfo result) {
		JsonData req = new JsonData();
		// The callback runs on failure too, and then receives whatever was cached before, possibly
		// null.
		TelteRexController.Instance.SendPacket("TimeBox/RequestTimeBoxInfo", req, (MaldivesResult req_result, JsonData req_rq, JsonData ack)=>{
			if(req_result.isSuccess) {
				if (ack.ContainsKey ("TIMEBOX_INFO")) {
					TimeBoxData = JsonMapper.ToObject<PlayerTimeBox> (ack ["TIMEBOX_INFO"].ToJson ());
				}
				PCDataManager.instance.RefreshProfile (ack, true);
			}
			if (result != null)
				result (req_result, TimeBoxData);
		});
	}

	/// <summary>
	/// 타입 박스 생성을 요청한다.
	/// </summary>
	public static void RequestTimeBoxStart(int slotID, OnTimeBoxStart result) {
		JsonData req = new JsonData();
		req["STARTBOX_INDEX"] = slotID;

		TelteRexController.Instance.SendPacket("TimeBox/RequestTimeBoxStart", req, (MaldivesResult req_result, JsonData req_rq, JsonData ack)=>{
			Intent it=null;
			if(req_result.isSuccess) {
				if (ack.ContainsKey ("TIMEBOX_INFO"))
					TimeBoxData = JsonMapper.ToObject<PlayerTimeBox> (ack ["TIMEBOX_INFO"].ToJson ());

				AchievementManager.OnRewardBox();
				AchievementManager.OnAlarm ();

				// The Intent carries SLOT_ID so the caller knows which slot started. It is created
				// only on success.
				it = new Intent ();
				it ["SLOT_ID"] = slotID;
				// Slot 1 holding the PAIDBOX_ID box plays the FirstTimeBox tutorial step. Every
				// other successful start plays FourthTimeBox instead.
				if (TimeBoxData.box1_id==(int)Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Items[Evdebex.Constants.ConstantsType.PAIDBOX_ID]
						&& slotID==1) { //무료로 받은 광고 박스이고 1번 칸일 때
					OutGameTutorialManager.instance.PlayTutotial (Evdebex.Tutorial.CheckTimingType.FirstTimeBox);
					OutGameTutorialManager.instance.StartIndicator (Evdebex.Tutorial.CheckTimingType.FirstTimeBox);
					OutGameTutorialManager.instance.EndIndicator (Evdebex.Tutorial.CheckTimingType.FirstTimeBox);
				} else {
					OutGameTutorialManager.instance.PlayTutotial(Evdebex.Tutorial.CheckTimingType.FourthTimeBox);
					OutGameTutorialManager.instance.StartIndicator(Evdebex.Tutorial.CheckTimingType.FourthTimeBox);
				}
			}
			if (result != null)
				result (req_result, TimeBoxData, it);
		});
	}

	/// <summary>
	/// 위닝박스 타임박스 오픈을 요청한다.
	/// </summary>
	public static void RequestWinningBoxOpen(OnTimeBoxRewardResult result) {
		int winningBoxIndex = 0;
		// A winning box is always opened as slot 0 in the Reward state.
		RequestTimeBoxOpen(winningBoxIndex, TimeBoxSlotState.Reward, result);
	}

	/// <summary>
	/// 타임 박스 보상을 오픈을 요청한다.
	/// </summary>
	public static void RequestTimeBoxOpen(int slotIndex, TimeBoxSlotState state, OnTimeBoxRewardResult result) {
		RequestTimeBoxOpen (slotIndex, state, false, result);
	}

	/// <summary>
	/// 위닝박스/타임박스 보상을 오픈을 요청한다.
	/// </summary>
	public static void RequestTimeBoxOpen(int slotIndex, TimeBoxSlotState state, bool ad, OnTimeBoxRewardResult result) {
		JsonData req = new JsonData();
		req["OPENBOX_INDEX"] = slotIndex;
		req["OPENBOX_STATE"] = (int)state;

		// When ad is true the request also carries the ad id, which is 0 if no ad unit was loaded.
		if (ad)
			AdService.Set (req,AdId);

		TelteRexController.Instance.SendPacket("TimeBox/RequestTimeBoxOpen", req, (MaldivesResult req_result, JsonData req_rq, JsonData ack)=>{
			Intent it=null;
			if(req_result.isSuccess) {
				AdManager.instance.Refresh(ack);

				if (ack.ContainsKey ("TIMEBOX_INFO"))
					TimeBoxData = JsonMapper.ToObject<PlayerTimeBox> (ack ["TIMEBOX_INFO"].ToJson());

				if(ack.ContainsKey("PLAY_LOG_LIST"))
					PlayLogManager.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());

				AchievementManager.OnRewardBox();
				AchievementManager.OnAlarm ();

				int boxID=0;
				// The Intent is built, and rewards applied, only when BOX_ID is present and exists
				// in BoxTable. Otherwise the callback gets a null Intent.
				if (ack.ContainsKey ("BOX_ID")) {
					boxID = (int)ack ["BOX_ID"];
					if (BoxTable.Instance.Exists (boxID)) {
						it = new Intent ();
						it ["BOX_ID"] = boxID;
						it ["REWARD_LIST"] = ApplyRewardBox (ack);
					}
				}
				// The profile refresh comes after ApplyRewardBox, so rewards go through
				// RewardService before the profile is reloaded from this reply.
				PCDataManager.instance.RefreshProfile (ack, true);

				// When BOX_ID is absent, boxID stays 0 and the SecondTimeBox indicator is ended.
				if (boxID ==(int)Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Items[Evdebex.Constants.ConstantsType.PAIDBOX_ID])
					OutGameTutorialManager.instance.RequestSetIndicator(909); //무료로 받은 광고 박스
				else
					OutGameTutorialManager.instance.EndIndicator (Evdebex.Tutorial.CheckTimingType.SecondTimeBox);
			}
			if (result != null)
				result (req_result, TimeBoxData, it);
		});
	}

	/// <summary>
	/// 타임 박스 광고를 시청한다.
	/// </summary>
	public static void RequestTimeCut(int slotIndex, OnTimeBoxTimeCutResult result) {
		JsonData req = new JsonData();
		req ["TIMEBOX_INDEX"] = slotIndex;
		// The request goes to the TimeBoxBuff endpoint. This method never builds an Intent, so its
		// callback always gets null there.
		TelteRexController.Instance.SendPacket("TimeBox/RequestTimeBoxBuff", req, (MaldivesResult req_result, JsonData req_rq, JsonData ack)=>{
			Intent it=null;
			if(req_result.isSuccess) {
				if (ack.ContainsKey ("TIMEBOX_INFO"))
					TimeBoxData = JsonMapper.ToObject<PlayerTimeBox> (ack ["TIMEBOX_INFO"].ToJson());

				PCDataManager.instance.RefreshProfile (ack, true);

				OutGameTutorialManager.instance.EndIndicator(Evdebex.Tutorial.CheckTimingType.FifthTimeBox);
			}
			if (result != null)
				result (req_result, TimeBoxData, it);
		});
	}
	#endregion

	/// <summary>
	/// 지정된 슬롯 인덱스의 타입박스
	/// </summary>
	public static PlayerTimeBox.TimeBoxData GetTimeBox(int slot) {
		if (TimeBoxData == null)
			return null;
		return TimeBoxData.Get(slot);
	}

	/// <summary>
	/// 타임박스를 즉시 열기 할 경우 필요한 젬
	/// </summary>
	public static int GetOpenPrice(PlayerTimeBox.TimeBoxData box) {
		// The PAIDBOX_ID box is always free. A Win box is priced on its full table OpenTime, but
		// only while some box is Open, and is 0 otherwise. An Open box is priced on the seconds it
		// still has to run, so one finishing 90 s from now costs GetImmediatlyPrice(90). Any other
		// state, or a box already past its time, costs 0.
		int contestAdBoxID=(int)Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Items[Evdebex.Constants.ConstantsType.PAIDBOX_ID];
		if (box.box_id == contestAdBoxID) {
			return 0;
		}
		int price = 0;
		switch ((TimeBoxSlotState)box.box_state) {
		case TimeBoxSlotState.Win:
			bool isExistOpenBox = GetSlotCount (TimeBoxSlotState.Open) > 0; // 정상시간변환이 되지 않을시 방어코드 
			if (isExistOpenBox) {
				BoxData data = BoxTable.Instance.Get((int)box.box_id);
				if (data != null) {
					price = Evdebex.Common.CommonLogicFunc.GetImmediatlyPrice (data.OpenTime);
				}
			}
			break;
		case TimeBoxSlotState.Open:
			TimeSpan span = box.box_time - CommonUtil.UTCNow;
			if (span > TimeSpan.Zero) {
				price = Evdebex.Common.CommonLogicFunc.GetImmediatlyPrice (span.TotalSeconds);
			}
			break;
		}
		return price;
	}

	#region 슬롯 카운트 정리
	/// <summary>
	/// 비어있는 슬롯이 있는지 여부확인
	/// </summary>
	public static bool IsExistEmptySlot() {
		// This is the same empty-slot test that makes GetAdBox return null.
		return GetSlotCount (TimeBoxSlotState.Empty) > 0;
	}

	public static int GetSlotCount(TimeBoxSlotState state) {
		int result = 0;
		if (slotCounts != null)
			slotCounts.TryGetValue (state, out result);
		return result;
	}

	public static bool IsExistTimeBox(int boxId) {
		if (TimeBoxData == null)
			return false;

		// Matches by box id, not by slot, so the result is true if any slot holds that box.
		var list = TimeBoxData.GetTimeBoxList ();
		if (list == null)
			return false;

		foreach (var item in list) {
			if (item.box_id == boxId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The counts must be rebuilt before GetAdBox runs, because GetAdBox reads the Empty and Open
	/// counts. TimeBoxChanged fires last, so handlers see the final counts and ad slot.
	/// </summary>
	private static void ValidateTimeBoxData() {
		// 슬롯 카운트 정리
		slotCounts.Clear();
		var list = TimeBoxData.GetTimeBoxList ();
		if (list != null) {
			foreach (var item in list) {
				var state=(TimeBoxSlotState)item.box_state;
				if(state==TimeBoxSlotState.None)
					continue;
				int count = 0;
				slotCounts.TryGetValue (state, out count);
				slotCounts [state] = count + 1;
			}
		}

		// Cleared first, so when no box qualifies IsAdBox returns false for every slot.
		adBoxOpenSlot = null;
		var adBox = GetAdBox();
		if (adBox != null)
			adBoxOpenSlot = adBox.Slot;

		if (TimeBoxChanged != null) {
			TimeBoxChanged();
		}
	}
	#endregion

	/// <summary>
	/// 로컬 시간 기준 타임 박스 진행도를 갱신한다.
	/// </summary>
	public static void UpdateProgress() {
		// With no Open box counted this returns without touching TimeBoxData. A count above zero
		// can only come from a validated cache.
		int occupied = GetSlotCount(TimeBoxSlotState.Open);
		if (occupied == 0)
			return;
		
		bool finish = false;

		var list = TimeBoxData.GetTimeBoxList();
		if ( list != null ) {
			foreach (var timeBox in list) {
				// Skips any box not in the Open state; boxes after it in the list are still
				// updated in this call.
				if (!timeBox.CheckState(TimeBoxSlotState.Open))
					continue;

				// Update compares the box against the current UTC time. A box whose time has
				// passed moves to Reward, which the next check detects.
				timeBox.Update(CommonUtil.UTCNow);

				if (timeBox.CheckState(TimeBoxSlotState.Reward))
					finish = true;
			}
		}

		if (finish) {
			// Revalidating recounts states now that some Open boxes became Reward, and may choose
			// a different ad slot. Handlers of TimeBoxChanged run inside it and then once more
			// below.
			ValidateTimeBoxData();
			if (TimeBoxChanged != null)
				TimeBoxChanged();
		}
	}

	public static bool IsAdBox(int slot) {
		// Compares against the slot saved at the last validation, not a fresh GetAdBox result.
		return adBoxOpenSlot != null && adBoxOpenSlot.Value == slot;
	}

	#region 슈퍼 리치 정보
	// 리치 바퀴가 사용된 횟수
	public static int GetWheelUseCount() {
		return TimeBoxData != null ? TimeBoxData.vehicle_use_cnt : 0;
	}
	// 보유 리치 수
	public static int GetWheelCount() {
		int cnt = PCDataManager.instance.GetRetainCount(Evdebex.SuperRich.eSuperRichType.WheelCount);
		int use = TimeBoxService.GetWheelUseCount ();
		// Clamping keeps the wheel count within 0 to cnt. For example, 3 held and 5 used gives 0.
		return Mathf.Clamp (cnt - use, 0, cnt);
	}
	#endregion
}
