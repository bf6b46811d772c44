using UnityEngine;
using System.Collections.Generic;
using Evdebex.Gacha;
using System.Collections;
using Champion.UI;
using Evdebex.Tutorial;
using TelteRex;

/// <summary>
/// Prize-box shop tab; during the rare-tab tutorial step it downloads the box list first and falls
/// back to the local prices on failure.
/// </summary>
public class UIInAppGacha : UITabActivity {
	[SerializeField] private UIGrid		grid;
	[SerializeField] private UIScrollView	scrollView;
	[SerializeField] private float DiscountCheckPeriod = 10.0f;

	Dictionary<int, List<GachaPriceItem>> GachaPrice;
	Coroutine UpdateCoroutine;
	List<GachaListItem> cachedList = new List<GachaListItem>();

	protected Vector3? _scrollDatumPoint = null;

	public override void OnEnterPanel()
	{
		if (TutorialManager.available && TutorialManager.instance.isTutorial && TutorialManager.instance.CheckCurrentTutorial(TutorialID.Gacha_Select_Rare_Tab_03))
		{
			// The list and auto scroll are built in the callback, so nothing shows until the
			// download returns.
			GachaService.DownloadGachaInfo((MaldivesResult download_result, Dictionary<int, List<GachaPriceItem>> shopInfo, Dictionary<int, List<GachaItemSaleInfo>> gachaTable) =>
			{
					//성공시 다운 받은 후 콜백에서 리스트 생성
					if (download_result.isSuccess)
				{
					GachaPrice = shopInfo;
				}
					//실패시 기본 리스트 생성
					else
				{
					GachaPrice = GameItemManager.instance.GachaPrice;
				}

				RefreshList();

				StartCoroutine(AutoScroll());

			}, TutorialManager.instance.GachaIdxTable);
		}
		else
		{
			GachaPrice = GameItemManager.instance.GachaPrice;
			RefreshList();

			StartCoroutine(AutoScroll());
		}
	}

	/// <summary>
	/// Same reuse scheme as the consume tab, plus a grid reposition, because rows may have been
	/// hidden or added.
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
					GachaListItem item = GachaListItem.Create(grid.transform, prices[i], "GachaListItem", PurchaseComplete);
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
		
		grid.Reposition();
	}

	void PurchaseComplete()
	{
		RefreshList();
	}

	/// <summary>
	/// Waits one frame so the grid layout is settled before the first item is scrolled into view.
	/// </summary>
	IEnumerator AutoScroll()
	{
		yield return null;

		// The first position is stored only once, so later entries keep the original reference
		// point.
		if (!_scrollDatumPoint.HasValue)
			_scrollDatumPoint = scrollView.transform.localPosition;

		if(scrollView != null && cachedList.Count > 0)
		{
			scrollView.NaturalHorizontalMove(cachedList[0].transform);
		}
	}

	// 상품판매 설정 상태에 따라 리스트 생성을 할지 확인
	private bool IsCreatePossiable(List<GachaPriceItem> items, int idx)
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

		//이미 이 가챠에 프리미엄이 표시 중이라면?
		if(GameItemManager.instance.RandomGachaPrice.ContainsKey(items[idx].GachaIdx))
			return false;			//리스트 생성 하지 않음

		//할인 유효기간과 기간제 가챠 유효기간 체크
		var discountExpireDate = MarlboroExtension.GetGachaDiscountExpireDate(items[idx]);
		// Duplicate check: a normal and a discount entry with the same counts show only the
		// discount one while it runs.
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
