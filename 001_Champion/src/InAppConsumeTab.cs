using UnityEngine;
using System.Collections.Generic;
using Evdebex.Gacha;
using Champion.UI;

/// <summary>
/// Lists the in-app prize boxes from the random prize price table, reusing list items between
/// refreshes.
/// </summary>
public class InAppConsumeTab : UIInAppTab
{
	Dictionary<int, List<GachaPriceItem>> GachaPrice;
	Coroutine UpdateCoroutine;
	List<GachaListItem> cachedList = new List<GachaListItem>();

	public override void OnEnterPanel()
	{
		GachaPrice = GameItemManager.instance.RandomGachaPrice;
		RefreshList();

		base.OnEnterPanel();
	}

	/// <summary>
	/// Visible items fill cached objects in order before new ones are made; 5 cached and 3 shown
	/// hides the last 2.
	/// </summary>
	void RefreshList()
	{
		Dictionary<int, List<GachaPriceItem>>.Enumerator enumerator = GachaPrice.GetEnumerator();
		int cachedCount = cachedList.Count;
		int count = 0;

		while(enumerator.MoveNext())
		{
			if(enumerator.Current.Value == null)
				continue;

			var prices = enumerator.Current.Value;
			int len = prices.Count;
			for(int i = 0; i < len; i++)
			{
				if(!IsCreatePossiable(prices, i))
					continue;

				count++;

				if(count <= cachedCount)
				{
					// 캐싱된 오브젝트가 있을때
					cachedList[count - 1].Init(prices[i], PurchaseComplete);
				}
				else
				{
					// 캐싱된 오브젝트가 없으니 생성
					GachaListItem item = GachaListItem.Create(grid.transform, prices[i], "InAppListItemGoldGacha", PurchaseComplete);
					cachedList.Add(item);
				}
			}
		}

		// (count < cachedCount) == 캐싱된 오브젝트가 화폐 갯수보다 더 많이 남아있을 때
		if(count < cachedCount)
		{
			for(int i = count; i < cachedCount; i++)
			{
				cachedList[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A purchase can change counts or sale flags, so the whole list is filtered again.
	/// </summary>
	void PurchaseComplete()
	{
		RefreshList();
	}

	// 상품판매 설정 상태에 따라 리스트 생성을 할지 확인
	bool IsCreatePossiable(List<GachaPriceItem> items, int idx)
	{
		if(items == null || items[idx] == null)
			return false;

		if(TutorialManager.available && TutorialManager.instance.isTutorial
			&& !items[idx].isShow && !items[idx].isEnable)
		{
			//튜토리얼상자 표시용
			return true;
		}

		//보여주는 상품인가
		if(items[idx].isShow == false)
			return false;

		//금액이 0원이면 리스트에 포함시키지 않음
		if(items[idx].PriceAmount == 0)
			return false;

		//판매 수량이 0이면 리스트에 포함시키지 않음
		if(items[idx].SalesCount == 0)
			return false;

		//구매 가능한지
		if(items[idx].isEnable == false)
			return false;

		//할인 유효기간과 기간제 가챠 유효기간 체크
		var discountExpireDate = MarlboroExtension.GetGachaDiscountExpireDate(items[idx]);
		// During an active discount, an item matching another one on sales and bonus counts is
		// kept only if it is the discount item.
		if(discountExpireDate > TelteRex.Util.CommonUtil.UTCNow)
		{
			//할인 판매 수량, 보너스 판매 수량 모두 동일하다면? 일반 가챠와 할인 가챠 둘 다 옳바르게 설정된 상태이므로 
			//옳바르지 않게 설정된 할인 가챠는 무시해준다.
			for(int i = 0; i < items.Count; i++)
			{
				// 현재 확인중인 아이템 idx는 패스
				if(i == idx)
					continue;

				//할인 판매 수량, 보너스 판매 수량 모두 동일하다면?
				if(items[i].BonusSalesCount == items[idx].BonusSalesCount
				   && items[i].SalesCount == items[idx].SalesCount)
				{
					//조건에 맞지 않음 = 생성불가
					if(items[idx].IsDiscountSales == false)
						return false;
					else //조건에 맞음 = 중복확인을 멈추고 다음 로직 실행
						break;
				}
			}
		}

		//할인판매 설정 & 할인기간 종료
		if(items[idx].IsDiscountSales && discountExpireDate < TelteRex.Util.CommonUtil.UTCNow)
		{
			return false;			//리스트 생성 하지 않음
		}

		return true;
	}

	public override void OnLeavePanel()
	{
		StopDiscountCoroutine();
	}

	public override void OnClose()
	{
	}

	void StopDiscountCoroutine()
	{
		if(UpdateCoroutine != null)
		{
			StopCoroutine(UpdateCoroutine);
			UpdateCoroutine = null;
		}
	}
}
