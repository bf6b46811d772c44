/*
 * Shows the detail popup for one sporting goods item and runs its open, grade-up and repair
 * actions. OnCreate takes the item's saved state, its table row and the owning panel from the
 * Intent, then OnRefreshUI works out whether the item is bought, broken or at max level and sets
 * labels, prices and buttons from that. Two coroutines tick once a second, one for the repair
 * countdown and one for the discount countdown, and each calls OnRefreshUI again when its timer
 * runs out. Button handlers work out the cost, pass it to ResourceShortage, and send a
 * HealthClubManager request whose callback is OnRefresh, which reloads the data and redraws this
 * popup and the main panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using Evdebex;
using Evdebex.Gym;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Constants;
using UnityEngine;
using TelteRex.Util;


public class UIHealthClubDetailPopup : UIPopupActivity
{
	#region Components
	[SerializeField]
	SimpleRenderTexture render;
	[SerializeField]
	UILabel name;
	[SerializeField]
	UILabel desc;
	[SerializeField]
	UITexture icon;
	[SerializeField]
	GameObject objOpenBtn;
	[SerializeField]
	GameObject objRepairBtn;
	[SerializeField]
	GameObject objGradeUpBtn;
	[SerializeField]
	GameObject objEventOpenBtn;
	[SerializeField]
	GameObject objEventGradeUpBtn;
	[SerializeField]
	GameObject objMaxBtn;
	[SerializeField]
	GameObject objStatLockAndMax;
	[SerializeField]
	GameObject objStatGradeUp;
	[SerializeField]
	UILabelHelper labelType;
	[SerializeField]
	UILabelHelper[] labelStatTitle;
	[SerializeField]
	UILabelHelper[] labelNormalStatTitle;
	[SerializeField]
	UILabelHelper[] labelStatNormalValue;
	[SerializeField]
	UILabelHelper[] labelStatBeforeValue;
	[SerializeField]
	UILabelHelper[] labelStatAfterValue;
	[SerializeField]
	UILabelHelper	labelNormalExp;
	[SerializeField]
	UILabelHelper	labelBeforeExp;
	[SerializeField]
	UILabelHelper	labelAfterExp;
	[SerializeField]
	GameObject objLockLabel;
	[SerializeField]
	GameObject objLockLabel2;
	[SerializeField]
	GameObject objCurrentLabel;
	[SerializeField]
	GameObject objMaxLabel;
	[SerializeField]
	GameObject objRepair;
	[SerializeField]
	UILabelHelper labelRepairMinusPercent;
	[SerializeField]
	UILabelHelper labelRepairTime;
	[SerializeField]
	GameObject objUseGoods;
	[SerializeField]
	GameObject objUseMaxGoods;
	[SerializeField]
	UILabelHelper labelOpenCost;
	[SerializeField]
	UILabelHelper labelGradeUpCost;
	[SerializeField]
	UILabelHelper labelRepairCost;
	/// <summary>
	/// Table row for the item's current level, or for level 1 when the item is not bought, since
	/// the list item passes that row.
	/// </summary>
	TrainingGoodsData trainingGoodsData;
	/// <summary>
	/// Table row for the next level, used for the grade-up price and for the before and after
	/// stats. It is left unchanged when the item is at max level.
	/// </summary>
	TrainingGoodsData costTrainingGoodsData;
	/// <summary>
	/// The player's saved state for this item: id, level, durability and repair start time.
	/// </summary>
	SportingGoods sportingGoodsData;
	[SerializeField]
	UILabel labelState;
	[SerializeField]
	UILabelHelper labelRepairTooltip;

	UIHealthClubPanel mainPanel;
	[SerializeField]
	UILabelHelper[] labelEventDiscount;
	[SerializeField]
	UILabelHelper[] labelEventDiscountTime;
	[SerializeField]
	UILabelHelper[] labelEventDiscountCost;
	[SerializeField]
	UILabelHelper[] labelEventDefaultCost;
	#endregion

	/// <summary>
	/// Set only by UpdateDiscountTime, so OnGradeUp and OnOpenGoods charge the discounted price
	/// only after that coroutine has run at least once.
	/// </summary>
	bool isSale;
	/// <summary>
	/// True when the goods level is not 0. OnRefreshUI recomputes it on every refresh.
	/// </summary>
	bool isBuy = true;
	/// <summary>
	/// Time the repair finishes: the saved repair start time plus the row's RepairTime in seconds.
	/// </summary>
	DateTime repairTime = new DateTime();

	#region Methods
	/// <summary>
	/// Reads the Intent keys that UIHealthClubItem.OnDetailPopup writes. Nothing is drawn when no
	/// Intent is passed.
	/// </summary>
	public override void OnCreate(Intent context)
	{
		if(context != null)
		{
			sportingGoodsData = context.GetValue<SportingGoods>("SPORTING_GOODS");
			trainingGoodsData = context.GetValue<TrainingGoodsData>("TABLE_DATA");
			mainPanel = context.GetValue<UIHealthClubPanel>("MAIN_PANEL");

			// Runs before the render is attached, so a finished repair has already been reset when
			// the "AnimationCheck" event reads the item's state.
			OnRefreshUI();

			render.Attach(true);
			// Records the shown item on the manager so other code can see which goods the popup is
			// showing.
			MonoSingleton<HealthClubManager>.instance.curPopupData = sportingGoodsData;
			render.SendEvent("AnimationCheck");//스포츠용품 애니메이션 상태 체크
		}
	}


	/// <summary>
	/// Rebuilds the whole popup from sportingGoodsData and trainingGoodsData, so it must run again
	/// after either of them changes.
	/// </summary>
	void OnRefreshUI()
	{
		//리셋 초기화
		for(int i=0; i<labelStatTitle.Length; i++)
		{
			// Every stat label is hidden first, and only the first GoodsStats.Count of them are
			// shown again below.
			labelStatTitle[i].gameObject.SetActive(false);
		}
		for(int i=0; i<labelNormalStatTitle.Length; i++)
		{
			labelNormalStatTitle[i].gameObject.SetActive(false);
		}
		for(int i=0; i<labelStatNormalValue.Length; i++)
		{
			labelStatNormalValue[i].gameObject.SetActive(false);
		}
		for(int i=0; i<labelStatBeforeValue.Length; i++)
		{
			labelStatBeforeValue[i].gameObject.SetActive(false);
		}
		for(int i=0; i<labelStatAfterValue.Length; i++)
		{
			labelStatAfterValue[i].gameObject.SetActive(false);
		}

		repairTime = sportingGoodsData.repair_time.AddSeconds(trainingGoodsData.RepairTime); //수리 완료시간 추가
		// Durability 0 is the broken state that must be repaired. It is read before any reset
		// below, so this refresh still draws the broken layout.
		bool isRepair = sportingGoodsData.durability==0; //수리 상태인지
		// The item is at max when its level equals the number of table rows for its id.
		bool isMax = sportingGoodsData.goods_level 
			== BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingGoodsDataMaxCount(sportingGoodsData.goods_id); //강화 완료했는지
		isBuy = sportingGoodsData.goods_level != 0; //스포츠 용품 구매상태인지

		//수리 완료 되었으면
		if(isBuy && repairTime < CommonUtil.UTCNow)
		{
			// The repair time has passed, so durability is restored locally and the character lock
			// boxes are drawn again with the new value.
			MonoSingleton<HealthClubManager>.instance.ResetDurability(sportingGoodsData.goods_id);
			//잠금 캐릭터 박스를 다시 그린다
			HealthClubNodeController.instance.Init(mainPanel.CurCharID, sportingGoodsData, sportingGoodsData.durability);
		}

		//이름&설명 셋팅
		name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(trainingGoodsData.GoodsName);
		desc.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(trainingGoodsData.GoodsDesc);

		icon.SetTexture(trainingGoodsData.ImageBig);

		//버튼 꺼준다
		objLockLabel.SetActive(!isBuy);
		objLockLabel2.SetActive(!isBuy);
		objCurrentLabel.SetActive(isBuy);
		objMaxLabel.SetActive(isMax);
		objRepair.SetActive(isBuy && isRepair);
		objUseGoods.SetActive(isBuy && !isRepair && !isMax);
		// Unlike objUseGoods, this flag does not check isBuy.
		objUseMaxGoods.SetActive(!isRepair && isMax);

		// Stops running timers so that calling this method again does not start a second copy of
		// the same coroutine.
		StopAllCoroutines();
		if(isRepair) StartCoroutine("UpdateRepairTime");
		//할인 정보 갱신
		int price = trainingGoodsData.CostValue;
		// DiscountHandler is a percent off. Price, sale and end time default to the current row,
		// which is the open price for an item that is not bought.
		int sale = trainingGoodsData.DiscountHandler;
		DateTime endTime = trainingGoodsData.CostDiscountEndTime;
		//사용할 데이터 갱신
		if(!isMax)
		{
			// Fetches the next level's row. For a bought item the grade-up price and discount come
			// from that row.
			costTrainingGoodsData = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingGoodsData(sportingGoodsData.goods_id,
				sportingGoodsData.goods_level+1);//돈 나갈 데이터 셋팅
			if(isBuy && costTrainingGoodsData != null)
			{
				price = costTrainingGoodsData.CostValue;
				sale = costTrainingGoodsData.DiscountHandler;
				endTime = costTrainingGoodsData.CostDiscountEndTime;
			}
		}

		//기본 데이터는 표시해주고
		labelType.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(trainingGoodsData.GoodsTypeDesc));
		// The stat label arrays need at least GoodsStats.Count entries each, or the loop reads
		// past their end.
		for(int i =0; i<trainingGoodsData.GoodsStats.Count; i++)
		{
			labelNormalStatTitle[i].gameObject.SetActive(true);
			labelStatTitle[i].gameObject.SetActive(true);
			labelStatNormalValue[i].gameObject.SetActive(true);
			labelNormalStatTitle[i].DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(trainingGoodsData.GoodsStatsShortName[i]));
			labelStatTitle[i].DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(trainingGoodsData.GoodsStatsShortName[i]));
			labelStatNormalValue[i].DoRefresh(trainingGoodsData.GoodsStatsCapacity[i]);
		}
		labelNormalExp.DoRefresh(trainingGoodsData.TrainingPower);

		if(isBuy && !isMax)
		{
			// Shows current and next-level stats side by side. costTrainingGoodsData is read
			// without a null check here.
			for(int i =0; i<trainingGoodsData.GoodsStats.Count; i++)
			{
				labelStatBeforeValue[i].gameObject.SetActive(true);
				labelStatAfterValue[i].gameObject.SetActive(true);
				labelStatBeforeValue[i].DoRefresh(trainingGoodsData.GoodsStatsCapacity[i]);
				labelStatAfterValue[i].DoRefresh(costTrainingGoodsData.GoodsStatsCapacity[i]);
			}
			labelBeforeExp.DoRefresh(trainingGoodsData.TrainingPower);
			labelAfterExp.DoRefresh(costTrainingGoodsData.TrainingPower);
		}

		labelGradeUpCost.DoRefresh(price);
		// The open price always comes from the current row and is never discounted.
		labelOpenCost.DoRefresh(trainingGoodsData.CostValue); //트레이닝 데이터에서 값 가져옴

		//할인 조건에 맞는지 체크 하기
		bool isEvent = false;
		//스포츠 용품 구매 상태 셋팅
		if(costTrainingGoodsData != null)
		{
			// The discount window uses the next level's row for a bought item and the current row
			// otherwise. Both bounds are exclusive.
			isEvent = isBuy ? CommonUtil.UTCNow > costTrainingGoodsData.CostDiscountStartTime && CommonUtil.UTCNow < costTrainingGoodsData.CostDiscountEndTime
				: CommonUtil.UTCNow > trainingGoodsData.CostDiscountStartTime && CommonUtil.UTCNow < trainingGoodsData.CostDiscountEndTime;
			if(isEvent)
				StartCoroutine("UpdateDiscountTime");
		}



		TimeSpan t = repairTime - CommonUtil.UTCNow;
		// The repair button shows only when more than 5 seconds of repair remain.
		bool isImmediate = t.TotalSeconds > 5;
		// Open and grade-up each have a plain button and an event button, and isEvent decides
		// which one shows.
		objOpenBtn.SetActive(!isBuy && !isEvent);
		objRepairBtn.SetActive(isRepair && isBuy && isImmediate);
		objGradeUpBtn.SetActive(!isMax && isBuy && !isEvent);
		objMaxBtn.SetActive(isMax && isBuy);
		objEventOpenBtn.SetActive(!isBuy && isEvent);
		objEventGradeUpBtn.SetActive(!isMax && isBuy && isEvent);
		objStatLockAndMax.SetActive(!isBuy || isMax);
		objStatGradeUp.SetActive(isBuy && !isMax);

		//상단에 표시될 스포츠 용품 효율
		string text = string.Empty;
		// The level-1 row gives the power shown for an item that is not bought.
		TrainingGoodsData firstLevelData = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingGoodsData (sportingGoodsData.goods_id, 1);
		if (sportingGoodsData.goods_level==0) //레벨이 0이면
		{
			//미보유
			text = string.Format(
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SportsGoodsDetail_SportsGoodsPower_NotReady"),
				firstLevelData.TrainingPower);
		}
		//수리중일 때
		else if (sportingGoodsData.durability==0)
		{
			// For a broken item, the power shown is TrainingPower scaled by this constant. For
			// example, 200 × 0.5 gives 100.
			float repairRate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONST_GYN_CHANGE_ITEM_WAITTIME];
			text = string.Format(
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SportsGoodsDetail_SportsGoodsPower_Broken"),
				(int)((float)trainingGoodsData.TrainingPower * repairRate));
		}
		else
		{
			text = string.Format(
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SportsGoodsDetail_SportsGoodsPower_Now"),
				trainingGoodsData.TrainingPower);
		}
		labelState.text = text;
		labelRepairTooltip.DoRefresh(trainingGoodsData.TrainingPower);

		for(int i=0; i<labelEventDiscountTime.Length; i++)
		{
			// The remaining time is formatted by the project's two-argument TimeSpan.ToString
			// overload.
			labelEventDiscountTime[i].DoRefresh((endTime - CommonUtil.UTCNow).ToString(2));
		}
		for(int i=0; i<labelEventDiscount.Length; i++)
		{
			labelEventDiscount[i].DoRefresh(sale);
		}
		for(int i=0; i<labelEventDiscountCost.Length; i++)
		{
			// Discounted price = price / 100 × (100 − sale), truncated to an int. For example,
			// 1000 with sale 20 gives 10 × 80 = 800.
			labelEventDiscountCost[i].DoRefresh((int)(((float)price/100f)*(100-sale)));
		}
		for(int i=0; i<labelEventDefaultCost.Length; i++)
		{
			labelEventDefaultCost[i].DoRefresh(price);
		}

		// The main panel is also redrawn, so its goods list, slots and expected exp match the
		// state used here.
		mainPanel.OnRefreshMyGoods();
		mainPanel.OnRefreshSlots();
		mainPanel.SetSimulationExp();
	}

	/// <summary>
	/// Updates the repair countdown, the immediate-repair cost and the repair button once a second.
	/// When the time is up, it resets durability, redraws the popup and ends.
	/// </summary>
	IEnumerator UpdateRepairTime()
	{
		while(true)
		{
			if(labelRepairTime != null)
			{
				TimeSpan t = repairTime - CommonUtil.UTCNow;
				labelRepairTime.DoRefresh(t.ToString(2));
				float repairRate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CONST_GYN_CHANGE_ITEM_WAITTIME);
				// Shows the percent lost while broken. For example, a rate of 0.75 gives 100 − 75
				// = 25.
				labelRepairMinusPercent.DoRefresh(100 - (int)(100f * repairRate));
				// The immediate-repair cost comes from the remaining seconds, so it shrinks as the
				// countdown runs.
				long remainsRepairCost = Evdebex.Common.CommonLogicFunc.GetImmediatlyPrice(t.TotalSeconds);
				labelRepairCost.DoRefresh(remainsRepairCost);
				// Hides the button in the last 5 seconds, matching the rule in OnRefreshUI.
				objRepairBtn.SetActive(t.TotalSeconds > 5);
				// The loop ends after the refresh, and that refresh does not start this timer
				// again because durability has been reset.
				if(repairTime < CommonUtil.UTCNow)
				{
					MonoSingleton<HealthClubManager>.instance.curPopupData = sportingGoodsData;
					MonoSingleton<HealthClubManager>.instance.ResetDurability(sportingGoodsData.goods_id);
					objRepair.SetActive(false);
					render.SendEvent("AnimationCheck");
					OnRefreshUI();
					break;
				}
			}
			yield return YieldInstructionCache.WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Updates the discount countdown once a second and sets isSale. When the sale window closes,
	/// it redraws the popup so the plain buttons come back, then ends.
	/// </summary>
	IEnumerator UpdateDiscountTime()
	{
		while(true)
		{
			if(labelEventDiscountTime != null)
			{
				//할인 조건에 맞는지 체크 하기
				isSale = true;
				// isSale stays true when there is no next-level row.
				if(costTrainingGoodsData != null)
				{
					isSale = isBuy ? CommonUtil.UTCNow > costTrainingGoodsData.CostDiscountStartTime && CommonUtil.UTCNow < costTrainingGoodsData.CostDiscountEndTime
						: CommonUtil.UTCNow > trainingGoodsData.CostDiscountStartTime && CommonUtil.UTCNow < trainingGoodsData.CostDiscountEndTime;
				}


				bool isMax = sportingGoodsData.goods_level 
					== BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingGoodsDataMaxCount(sportingGoodsData.goods_id); //강화 완료했는지
				// Uses the same end-time rule as OnRefreshUI: the next level's row for a bought
				// item, otherwise the current row.
				DateTime endTime = trainingGoodsData.CostDiscountEndTime;
				if(!isMax)
				{
					costTrainingGoodsData = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingGoodsData(sportingGoodsData.goods_id,
						sportingGoodsData.goods_level+1);//돈 나갈 데이터 셋팅
					if(costTrainingGoodsData != null)
					{
						endTime = isBuy ? costTrainingGoodsData.CostDiscountEndTime : trainingGoodsData.CostDiscountEndTime;
					}
				}
				for(int i=0; i<labelEventDiscountTime.Length; i++)
				{
					labelEventDiscountTime[i].DoRefresh((endTime - CommonUtil.UTCNow).ToString(2));
				}

				if(!isSale)
				{
					OnRefreshUI();
					break;
				}
			}
			yield return YieldInstructionCache.WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Callback after a server request succeeds. It loads the updated item from the manager's list
	/// and the table row for its new level, then redraws everything.
	/// </summary>
	void OnRefresh()
	{
		//데이터 갱신시키고
		sportingGoodsData = MonoSingleton<HealthClubManager>.instance.listSportingGoods.Find(o=> o.goods_id==sportingGoodsData.goods_id);
		// For an item that is not bought, this row is level 1's. After a purchase it is the bought
		// level's row.
		trainingGoodsData = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance.GetTrainingGoodsData(sportingGoodsData.goods_id,sportingGoodsData.goods_level);
		//다시 리프레시 시켜라
		OnRefreshUI();
		//군단의 스포츠 용품 내꺼 보여ㅜ 저
		mainPanel.OnResultGymInfo();
		//내 스포츠 용품 장비창에 나타내고
		mainPanel.OnRefreshSlots();
		//연습예상
		mainPanel.SetSimulationExp();
		//장비창에 있는거 체크처리
		mainPanel.OnGoodsSelect(trainingGoodsData, sportingGoodsData);
		// Sets the current item again before "GoodsGradeUp" is sent, so the render plays the event
		// for this item.
		MonoSingleton<HealthClubManager>.instance.curPopupData = sportingGoodsData;
		//강화하면 캐릭터 움직이는 것 실행하라
		render.SendEvent("GoodsGradeUp");
	}

	/// <summary>
	/// 수리 버튼
	/// </summary>
	public void OnRepair()
	{
    // Charges the immediate price for the remaining repair time, worked out the same way as the
    // countdown label.
    TimeSpan avaiableTime = repairTime - CommonUtil.UTCNow;
    long remainsRepairCost = Evdebex.Common.CommonLogicFunc.GetImmediatlyPrice(avaiableTime.TotalSeconds);
    // The repair request is sent only through this hard-currency check's callback.
    ResourceShortage.CheckHardCurrency(remainsRepairCost, () =>
    {
      MonoSingleton<HealthClubManager>.instance.OnRequestRepair(sportingGoodsData.goods_id, OnRefresh);
    });
	}

	/// <summary>
	/// 강화 버튼
	/// </summary>
	public void OnGradeUp()
	{
		// With no next-level row, the cost stays 0.
		int cost = 0;
		if(costTrainingGoodsData != null)
		{
			// The discount applies only when isSale is true; DiscountHandler alone does not decide
			// it.
			int sale = costTrainingGoodsData.DiscountHandler;
			if(isSale)
			{
				// Same formula as the displayed event price, for example 1000 at 20 percent gives
				// 800.
				cost = (int)(((float)costTrainingGoodsData.CostValue/100f)*(100-(float)sale));
			}
			else
			{
				cost = costTrainingGoodsData.CostValue;
			}
		}
    // Both callbacks send the same grade-up request, one with false and one with true.
    // ResourceShortage decides which one runs.
    ResourceShortage.CheckSoftCurrency(cost, () =>
    {
      MonoSingleton<HealthClubManager>.instance.OnRequestGradeUp(sportingGoodsData.goods_id, false, OnRefresh);
    }, () =>
    {
      MonoSingleton<HealthClubManager>.instance.OnRequestGradeUp(sportingGoodsData.goods_id, true, OnRefresh);
    });

	}
	/// <summary>
	/// 개방 버튼
	/// </summary>
	public void OnOpenGoods()
	{
		// Uses the current row, which is level 1's for an item that is not bought, with the same
		// discount rule as OnGradeUp.
		int cost = 0;
		if(trainingGoodsData != null)
		{
			int sale = trainingGoodsData.DiscountHandler;
			if(isSale)
			{
				cost = (int)(((float)trainingGoodsData.CostValue/100f)*(100-(float)sale));
			}
			else
			{
				cost = trainingGoodsData.CostValue;
			}
		}
		//soft재화 없을 때 팝업 띄워주기

    ResourceShortage.CheckSoftCurrency(cost, () =>
    {
      MonoSingleton<HealthClubManager>.instance.OnRequestBuyGoods(sportingGoodsData.goods_id, false, OnRefresh);
    }, () =>
    {
      MonoSingleton<HealthClubManager>.instance.OnRequestBuyGoods(sportingGoodsData.goods_id, true, OnRefresh);
    });
	}
	/// <summary>
	/// Nothing is released here. Coroutines belong to this component and stop with it.
	/// </summary>
	public override void OnClose()
	{

	}

  public override void OnCancel()
  {
    base.OnCancel();
  }

  #endregion //일반 Method
}
