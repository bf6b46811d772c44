using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Achievement;
using Evdebex.Box;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.GameAuth;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Tutorial;
using Evdebex.Vip;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using UnityEngine;
using Champion;
using Champion.SocialPlatforms;
using Champion.UI;

/// <summary>
/// Drives the reward-box opening popup: rewards play one at a time, newly obtained gear is marked
/// and linked to the sponsor collection that contains it, skipped openings get summary rows per
/// sponsor, and the box can be bought again from the result screen.
/// </summary>
public class UIRewardBoxOpenPopup : UIBoxOpenPopupBase
{
	#region SerializeField

	[SerializeField]
	private UIWidgetStyleController								stylePremium = null;								// 글로우 이미지 스타일

	[SerializeField]
	private Color32[]											_bgColor = null;

	[SerializeField]
	private UISprite											_openResultBG = null;

	[SerializeField]
	private GameObject[]										_fxRarity = null;

	// vip 정보
	[SerializeField]
	private GameObject											_vip = null;

	[SerializeField]
	private UITexture											_vipIcon = null;

	[SerializeField]
	private UILabelHelper										_vipGradeText = null;

	[SerializeField]
	private UILabelHelper										_vipCurCountText = null;

	[SerializeField]
	private UILabelHelper										_vipMaxCountText = null;

	// 후원확률 VIP
	[SerializeField]
	private GameObject											_rewardBoxVipItem = null;

	[SerializeField]
	private UIGrid												_gridVip = null;

	// 재구매
	[SerializeField]
	private GameObject											repurchaseBtn = null;

	[SerializeField]
	private GameObject											saleObj01 = null;

	[SerializeField]
	private GameObject											saleObj02 = null;

	[SerializeField]
	private UITable												saleTable = null;

	[SerializeField]
	private UILabelHelper										repurchasePriceText = null;

	[SerializeField]
	private UILabelHelper										salePerText = null;

	[SerializeField]
	private UILabelHelper										saleBeforePriceText = null;

	[SerializeField]
	private UILabelHelper										saleRepurchasePriceText = null;

	#endregion


	/// <summary>
	/// Filled in OnCreate and consumed by IsNewItemRemove during playback, so each entry can mark
	/// at most one reward as new.
	/// </summary>
	private List<int>											_newGearItems = new List<int>();					// 뉴에서 사라질 아이템 리스트
	/// <summary>
	/// Items owned before this purchase; they are never treated as new, even when they also appear
	/// in the new-gear lists.
	/// </summary>
	private List<int>											_beforePurchasedItems = new List<int>();			// 임시 구매 되어있던거 
	/// <summary>
	/// Separate copy of the new gear ids for IsNewAllOpenItemRemove, so consuming it does not
	/// affect _newGearItems.
	/// </summary>
	private List<int>											_newListOpenItems = new List<int>();				// 에잇히 임시로 담아둠

	/// <summary>
	/// Built once by SetBeforeVip: one entry per sponsor and grade pair that has a collection list.
	/// </summary>
	private List<BoxVipTypeInfo>								_vipTypeList = new List<BoxVipTypeInfo>();			// 상자와 속해 있는 후원상자 검색용 리스트
	/// <summary>
	/// Sponsor id to number of new items counted by IsNewAllOpenItemRemove; OnSkip makes one
	/// summary row per positive count.
	/// </summary>
	private Dictionary<int, int>								_vipOpenCount = new Dictionary<int, int>();			// 후원 상자별 갯수 증가
	/// <summary>
	/// True while the current reward belongs to a sponsor collection; decides which completion
	/// callback ends playback.
	/// </summary>
	private bool												_isVip = false;
	/// <summary>
	/// Set by OnStartVipTypeCurCount and cleared only in OnCreate; while it is set,
	/// OnComplateBoxOpenResultVIP does not increment the count.
	/// </summary>
	private bool												_isViewVipCount = false;
	/// <summary>
	/// Item id of the current new gear reward, or 0 when there is none; the sponsor count callbacks
	/// look it up.
	/// </summary>
	private int													_vipCurrentItemID = 0;

	private int													discountHandler = 0;
	private ShopData											productItem = null;

	/// <summary>
	/// The new-gear list must be filled before SetBeforeVip runs, because SetBeforeVip leaves those
	/// items out of the starting sponsor counts.
	/// </summary>
	public override void OnCreate(Intent it)
	{
		base.OnCreate(it);

		_newGearItems.Clear();
		_newGearItems.AddRange(MaldivesInventory.Instance.GetNewGearItems());
		_beforePurchasedItems.Clear();
		_beforePurchasedItems.AddRange(MaldivesInventory.Instance.GetBeforePurchasedItems());

		_newListOpenItems.AddRange(_newGearItems);

		SetBeforeVip();

		// vip
		_isVip = false;
		_isViewVipCount = false;

		// With no PRODUCT_ID in the intent, productID keeps its initial -1 and the repurchase
		// button stays hidden.
		if (it.Contains("PRODUCT_ID"))
		{
			productID = (int)it["PRODUCT_ID"];
			productItem = ShopTable.Instance.Get(productID);
			discountHandler = productItem.DiscountHandler;
		}

		if (productID > 0)
		{
			repurchaseBtn.SetActive(true);
			// A nonzero discount shows both sale objects and hides the plain price label; with no
			// discount only the plain price is visible.
			saleObj01.SetActive(discountHandler > 0);
			saleObj02.SetActive(discountHandler > 0);
			repurchasePriceText.gameObject.SetActive(discountHandler == 0);
			salePerText.DoRefresh(discountHandler);
			repurchasePriceText.DoRefresh(productItem.priceAmount);
			saleBeforePriceText.DoRefresh(productItem.priceAmount);
			// Computed the same way as in OnRepurchase, so the price shown matches the price
			// checked before buying.
			int rePurchasePrice = CommonLogicFunc.CalcRePurchasePrice(productItem.priceAmount, discountHandler);
			saleRepurchasePriceText.DoRefresh(rePurchasePrice);
		}
		else
		{
			repurchaseBtn.SetActive(false);
		}
	}
	#region Skip Button
	public override void OnCancel()
	{
		base.OnCancel();

		bool isFTUploadTutorial = OutGameTutorialManager.instance.PlayTutotial(CheckTimingType.FTUploadTutorial);
		bool isStartIndicator = OutGameTutorialManager.instance.StartIndicator(CheckTimingType.FTUploadTutorial);
		bool isEndIndicator = OutGameTutorialManager.instance.EndIndicator(CheckTimingType.FTUploadTutorial);

		// 튜토리얼이 없을 경우
		if (!isFTUploadTutorial && !isStartIndicator && !isEndIndicator)
		{
			OpenFacebookConnectPopup();
		}
	}

	// 페이스북에 연동시키는 팝업창 (데이터 마이그레이션)
	private void OpenFacebookConnectPopup()
	{
		var socialPlatform = CustomSocial.Get(PlatformType.FacebookAndroid);

		// 소셜이 없거나 연동 되어 있는 경우
		if (null == socialPlatform || GameService.IsLinked(PlatformType.FacebookAndroid) == true)
		{
			return;
		}

		// A configured count of zero or less turns the connect popup off.
		int firstFreeOpenCount = (int)ConstantTable.Instance[ConstantsType.FTNewUserPopupCountSkipScreenRewardBox];

		// 첫무료개봉횟수
		if (firstFreeOpenCount <= 0)
		{
			return;
		}

		// 팝업을 오픈 한적이 있는지
		bool isOpenedAlready = IsOpenedAlready();
		if (isOpenedAlready == false)
		{
			return;
		}

		var it = new Intent();

		UIPopupUtil.ShowPopup("FacebookConnectPopup", it, true);
	}

	/// <summary>
	/// Reads the saved time, using now as the default, and always saves now, so calling this also
	/// records an opening. On the first call the difference is 0, so it returns true. A saved time
	/// on an earlier UTC calendar day also returns true. Any other time on the same day returns
	/// false.
	/// </summary>
	private bool IsOpenedAlready()
	{
		string lastTimeFacebookConnectPopupWasOpened = "LAST_TIME_FACEBOOK_CONNECT_POPUP_WAS_OPENED";

		DateTime now = CommonUtil.UTCNow;
		DateTime saveData = CommonUtil.GetDateTime(lastTimeFacebookConnectPopupWasOpened, now);

		var timeDiff = now - saveData;

		CommonUtil.SetDateTime(lastTimeFacebookConnectPopupWasOpened, now);

		// 한번도 열지 않음(마지막 시간)
		if (timeDiff.TotalMilliseconds <= 0)
		{
			return true;
		}

		// 다른 날 이면 TRUE
		if (saveData.Year != now.Year || saveData.Month != now.Month || saveData.Day != now.Day)
		{
			return true;
		}

		return false;
	}

	//
	public bool IsBeforePurchasedItem(int itemID)
	{
		if (null == _beforePurchasedItems)
		{
			return false;
		}

		return _beforePurchasedItems.Contains(itemID);
	}


	/// <summary>
	/// Empty override: nothing runs on close, and base.OnClose is not called.
	/// </summary>
	public override void OnClose()
	{

	}

	public override void OnSkip()
	{
		base.OnSkip();

		// Rows are created only for sponsors with a positive count, in dictionary order.
		foreach (KeyValuePair<int, int> vip in _vipOpenCount)
		{
			int sponsorId = vip.Key;
			int count = vip.Value;

			if (count > 0)
			{
				CreateOpenVipItem(sponsorId, count);
			}
		}

		// Both layouts must reposition after the clones are added, or the new rows overlap.
		_gridVip.Reposition();
		saleTable.Reposition();
	}

	//
	private void CreateOpenVipItem(int sponsorId, int count)
	{
		GameObject clone = GameObjectUtils.AttatchObject(_gridVip.transform, _rewardBoxVipItem);
		if (null != clone)
		{
			clone.SetActive(true);
			var comp = clone.GetComponent<UIRewardBoxVipItem>();
			if (null != comp)
			{
				comp.Init(sponsorId, count);
			}
		}
	}
	#endregion

	// 
	protected override void DoPlayReward(int currentIndex)
	{
		GameItemReward reward = _rewardTotal[currentIndex];

		//
		SetSponsorInfo(null);
		_vipCurrentItemID = 0;

		// 보상 아이템 등급에 해당하는 연출 분류
		_openResultBG.color = _bgColor[0];
		for (int i = 0; i < _fxRarity.Length; ++i)
		{
			_fxRarity[i].SetActive(false);
		}

		// IsNew removes the item from the new list, so a duplicate gear id later in the same
		// opening comes back as not new.
		bool isNew = IsNew(reward);

		//
		GearItemData gearData = GameItemTable.Instance.GetGear(reward.ID);
		if (null != gearData)
		{
			SetGearReward(gearData, isNew);
		}
		else
		{
			SetOtherReward(reward);
		}

		base.DoPlayReward(currentIndex);
	}

	// 장비 아이템 연출
	private void SetGearReward(GearItemData gearData, bool newMark)
	{
		string spriteName = null;

		// 표시 이름
		_itemName.DoRefresh(StringTable.Instance.GetItem(gearData.nameID));

		// 글로브 배경
		_openResultBG.color = _bgColor[gearData.rarity - 1];

		// 장비 이미지
		spriteName = EnumUtil<PremiumGearType>.Instance.GetEnumString(gearData.premiumGear);

		ParticleSystem ps = null;

		for (int i = 0; i < _fxRarity.Length; ++i)
		{
			_fxRarity[i].SetActive(i + 1 == gearData.rarity);

			// Particles under every root are cleared and restarted from time 0, so a repeated
			// rarity replays from the start.
			for (int k = 0; k < _fxRarity[i].transform.childCount; k++)
			{
				ps = _fxRarity[i].transform.GetChild(k).GetComponent<ParticleSystem>();
				if (ps != null)
				{
					ps.Clear();
					ps.time = 0;
					ps.Play();
				}
			}
		}

		// 새로운 템이 속해 있는 후원상자 있는지 검색
		if (newMark)
		{
			BoxVipTypeInfo boxVipTypeInfo = GetBoxVipTypeInfo(gearData.itemID);

			SetSponsorInfo(boxVipTypeInfo);
			_vipCurrentItemID = gearData.itemID;
		}

		if (null != stylePremium)
		{
			// Gear with no premium type string falls back to the default glow style.
			if (string.IsNullOrEmpty(spriteName))
			{
				spriteName = stylePremium.DefaultStyleName;
			}

			stylePremium.Select(spriteName);
		}
	}

	//
	private void SetOtherReward(GameItemReward rewardData)
	{
		if (rewardData.TYPE != "I")
		{
			_itemName.DoRefresh(string.Empty);
		}
		else
		{
			GameItemData gameItemData;
			if (rewardData.OriginalItemId == 0)
			{
				gameItemData = GameItemTable.Instance.GetItemData(rewardData.ID);
			}
			else
			{
				gameItemData = GameItemTable.Instance.GetItemData(rewardData.OriginalItemId);
			}

			if (gameItemData != null)
			{
				_itemName.DoRefresh(StringTable.Instance.GetItem(gameItemData.nameID));
			}
			else
			{
				_itemName.DoRefresh(string.Empty);
			}
		}
		
		// The other effect roots were already switched off in DoPlayReward, so only the first one
		// plays here.
		_fxRarity[0].SetActive(true);

		ParticleSystem ps = null;
		for (int k = 0; k < _fxRarity[0].transform.childCount; k++)
		{
			ps = _fxRarity[0].transform.GetChild(k).GetComponent<ParticleSystem>();
			if (ps != null)
			{
				ps.Clear();
				ps.time = 0;
				ps.Play();
			}
		}

		if (null != stylePremium)
		{
			stylePremium.Select(stylePremium.DefaultStyleName);
		}
	}

	// 새로운 템인지
	protected override bool IsNew(GameItemReward rewardData)
	{
		//
		GearItemData gearData = GameItemTable.Instance.GetGear(rewardData.ID);

		if (null != gearData)
		{
			return IsNewItemRemove(gearData.itemID);
		}

		return false;
	}

	// 후원 정보 대입
	private void SetSponsorInfo(BoxVipTypeInfo info)
	{
		bool isVip = (null != info);
		_isVip = isVip;

		if (null != _vip)
		{
			_vip.SetActive(isVip);
		}

		if (false == isVip)
		{
			return;
		}

		if (null != _vipIcon)
		{
			VipData vipData = null;
			VipTable.Items.TryGetValue(info.vipID, out vipData);

			if (null != vipData)
			{
				var atlas = vipData.GetIconName();
				_vipIcon.SetTexture(atlas);
			}
		}

		if (null != _vipGradeText)
		{
			// The grade enum name completes the string key, for example "Common_VIpGrade_Bronze"
			// for Bronze.
			_vipGradeText.DoRefresh(StringTable.Instance.GetItem(string.Format("Common_VIpGrade_{0}", info.type.ToString())));
		}

		UpdateSponsorCurrentCount(info.curCount);
		UpdateSponsorMaxCount(info.maxCount);
	}

	//
	private void UpdateSponsorCurrentCount(int count)
	{
		if (null != _vipCurCountText)
		{
			_vipCurCountText.DoRefresh(count);
		}
	}

	private void UpdateSponsorMaxCount(int count)
	{
		if (null != _vipMaxCountText)
		{
			_vipMaxCountText.DoRefresh(count);
		}
	}

	// 후원 달성 카운트 처리
	public void OnStartVipTypeCurCount()
	{
		BoxVipTypeInfo info = GetBoxVipTypeInfo(_vipCurrentItemID);
		if (null != info)
		{
			_isViewVipCount = true;

			++info.curCount;
			UpdateSponsorCurrentCount(info.curCount);
		}
	}

	/// <summary>
	/// For non-sponsor rewards playback ends here; sponsor rewards wait for
	/// OnComplateBoxOpenResultVIP.
	/// </summary>
	public void OnComplateBoxOpenResult()
	{
		if (false == _isVip)
		{
			_playing = false;
		}
	}

	/// <summary>
	/// Ends playback and raises the count only when OnStartVipTypeCurCount has not already set
	/// _isViewVipCount.
	/// </summary>
	public void OnComplateBoxOpenResultVIP()
	{
		_playing = false;

		if (false == _isViewVipCount)
		{
			BoxVipTypeInfo info = GetBoxVipTypeInfo(_vipCurrentItemID);
			if (null != info)
			{
				++info.curCount;
				UpdateSponsorCurrentCount(info.curCount);
			}
		}
	}

	// 여기 바로 없애기
	private bool IsNewItemRemove(int itemID)
	{
		bool isNew = false;
		for (int i = 0; i < _newGearItems.Count; i++)
		{
			if (_newGearItems[i] == itemID && !IsBeforePurchasedItem(itemID))
			{
				isNew = true;
				_newGearItems.Remove(_newGearItems[i]);
				break;
			}
		}

		return isNew;
	}

	// 연출뿌릴때 remove
	private bool IsNewAllOpenItemRemove(int itemID, GameItemReward reward = null)
	{
		bool isNew = false;

		for (int i = 0; i < _newListOpenItems.Count; i++)
		{
			if (_newListOpenItems[i] == itemID && !IsBeforePurchasedItem(itemID))
			{
				isNew = true;

				// 후원시스템 (후원 상자 처리)
				BoxVipTypeInfo boxVipTypeInfo = GetBoxVipTypeInfo(itemID);
				if (null != boxVipTypeInfo)
				{
					if (false == _vipOpenCount.ContainsKey(boxVipTypeInfo.vipID))
					{
						_vipOpenCount.Add(boxVipTypeInfo.vipID, 1);
					}
					else
					{
						++_vipOpenCount[boxVipTypeInfo.vipID];
					}
				}

				//
				_newListOpenItems.Remove(_newListOpenItems[i]);
				break;
			}
		}

		return isNew;
	}

	//
	private bool IsNewItem(int itemID)
	{
		bool isNew = false;

		for (int i = 0; i < _newGearItems.Count; i++)
		{
			if (_newGearItems[i] == itemID)
			{
				isNew = true;
			}
		}

		return isNew;
	}

	// 에잇히서  vip 음슴
	private void SetBeforeVip()
	{
		VipGradeType[] grades = EnumUtil<VipGradeType>.Instance.EnumValues;

		foreach (VipData vipData in VipTable.Items.Values)
		{
			foreach (VipGradeType gradeType in grades)
			{
				VipOptionData optionData = vipData.GetOptionData(gradeType);

				if (null == optionData)
				{
					continue;
				}

				AchievementCollectData collectData = AchievementManager.GetCollectionData(optionData.unlockId);
				if (null == collectData || null == collectData.CollectList)
				{
					continue;
				}

				List<int> itemIDs = collectData.CollectList;

				BoxVipTypeInfo boxVipTypeInfo = new BoxVipTypeInfo();
				boxVipTypeInfo.vipID = vipData.Id;
				boxVipTypeInfo.type = gradeType;
				boxVipTypeInfo.maxCount = itemIDs.Count;

				for (int i = 0; i < itemIDs.Count; ++i)
				{
					// 새로 오픈한것은 따로 처리
					if (true == IsNewItem(itemIDs[i]))
					{
						continue;
					}

					bool isPurchasedItem = MaldivesInventory.IsPurchasedItem(itemIDs[i]);
					if (isPurchasedItem)
					{
						++boxVipTypeInfo.curCount;
					}
				}

				// All collection ids are stored, including the new ones, so GetBoxVipTypeInfo can
				// still find their sponsor.
				boxVipTypeInfo.listItemID.AddRange(itemIDs);
				_vipTypeList.Add(boxVipTypeInfo);
			}
		}
	}

	// 상자 속한 후원 검색
	private BoxVipTypeInfo GetBoxVipTypeInfo(int itemID)
	{
		BoxVipTypeInfo retVal = null;

		foreach (BoxVipTypeInfo boxVipTypeInfo in _vipTypeList)
		{
			foreach (int id in boxVipTypeInfo.listItemID)
			{
				if (itemID == id)
				{
					retVal = boxVipTypeInfo;
					return retVal;
				}
			}
		}

		return retVal;
	}

	// vip 체크
	private class BoxVipTypeInfo
	{
		public int vipID;
		public int curCount;
		public int maxCount;
		public VipGradeType type = VipGradeType.Bronze;
		public List<int> listItemID = new List<int>();
	}



	public override void OnPopupCancel()
	{
		base.OnPopupCancel();

		bool isFTUploadTutorial = OutGameTutorialManager.instance.PlayTutotial(CheckTimingType.FTUploadTutorial);
		bool isStartIndicator = OutGameTutorialManager.instance.StartIndicator(CheckTimingType.FTUploadTutorial);
		bool isEndIndicator = OutGameTutorialManager.instance.EndIndicator(CheckTimingType.FTUploadTutorial);

		// 튜토리얼이 없을 경우
		if (!isFTUploadTutorial && !isStartIndicator && !isEndIndicator)
		{
			OpenFacebookConnectPopup();
		}
	}

	#region Repurchase
	private int productID = -1;
	/// <summary>
	/// Stops when the product is not box purchase data. If the money check fails it shows the
	/// shortage popup. The purchase request is sent only after the gear-inventory check passes.
	/// </summary>
	public void OnRepurchase()
	{
		bool isMoneyFree = productItem.priceType.Equals("C");

		// 재구매 가격
		int rePurchasePrice = CommonLogicFunc.CalcRePurchasePrice(productItem.priceAmount, discountHandler);

		// 상품이 없을 경우 return
		var boxProductData = ShopPurchaseTable.Instance.GetPurchaseData(productID) as BoxProductData;
		if (null == boxProductData)
		{
			return;
		}
		BoxData boxData = BoxTable.Instance.GetBoxData(boxProductData.boxID);

		// 보유금액이 작으면 PopupShortage 출력
		if (isMoneyFree.GetMoney() < rePurchasePrice)
		{
			UIPopupShortcut.ShowShortagePopup(null, null);
			return;
		}

		// 가져갈 장비의 수가 가득 찼는지 체크하고 인벤토리 가득찬 팝업 or 장비 인벤 슬롯 없어서 구매불가 팝업	구매 급지 일때는 경고창 기본 (바닥으로 수정)
		bool check = UIPopupShortcut.CheckGearInventory(
													boxData.InventoyCheckValue,
													true,
													(() =>
													{
														UIPopupManager.instance.ClosePopup();
														UIPopupShortcut.ShowNotEnoughResource(
													   true,
													   (() =>
													   {
														   // 가구매 해제
														   UIPopupManager.instance.ClosePopup();
														   return;
													   }));
														return;
													}));

		if (check)
		{
			ShopService.RequestPurchaseShopProduct(productID);
		}
	}
	#endregion
}
