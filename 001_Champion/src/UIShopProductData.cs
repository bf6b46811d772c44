using System;

using Evdebex;
using Evdebex.Box;
using Evdebex.GameItem;
using Evdebex.Shop;
using Evdebex.Vip;

/// <summary>
/// Display model for one shop slot. The slot type is fixed at construction; the Set*Data methods
/// fill price, limits and item details according to the product kind.
/// </summary>
public class UIShopProductData
{
	public UIShopProductData (ShopCategory type)
	{
		slotType = type;
	}

	public ShopCategory slotType { private set; get; } // 슬롯 타입

	public int productID { private set; get; } // Shop.xlsx의 ID

	public int productPrice { private set; get; } // 캐쉬 및 골드 가격

	public int productBoxID { private set; get; } // 박스ID

	public int productBuyCount { private set; get; } // 구매 수량

	public int productBuyCountMax { private set; get; } // 구매 가능 최대 횟수

	public string productItemName { private set; get; } // 구매 능력치 이름

	public string productOptionName { private set; get; } // 구매 장비 능력치 이름

	public string productOptionValue { private set; get; } // 구매 장비 능력치 수치

	public Rarity productGrade { private set; get; } // 장비 등급 UI

	public string productImage { private set; get; } // 아템 이미지명

	public string productTypeName { private set; get; } // 아이템 타입

	public string productPriceType { private set; get; } // 가격 타입

	public CRMCategory crmType { private set; get; } // CRM 타입

	public DateTime expiredTime { private set; get; } // 일회성 CRM 남은시간 / 구독 BM 남은시간
	public string packageID { private set; get; } // 일회성 CRM PackageID

	public MainOptionType gloveType { private set; get; } // 장갑 종류

	public GameItemCategory itemCategory { set; get; } // 아이템 종류

	/// <summary>
	/// 품절 확인
	/// </summary>
	/// <returns> 판매 가능 횟수가 0인지 확인 </returns>
	public bool IsSoldOut ()
	{
		// Counts as sold out once purchases reach or pass the limit. A max of 0 with 0 bought is
		// therefore sold out, and so is a negative remaining count.
		return productBuyCountMax - productBuyCount <= 0 ? true : false;
	}

	/// <summary>
	/// 캐쉬 인지?
	/// </summary>
	public bool IsCash ()
	{
		// A missing price type is treated as not cash, so a product whose price type was never set
		// shows as non-cash.
		if (productPriceType == null)
			return false;

		// Only the exact, case-sensitive code "C" means cash. Any other code, including "c",
		// returns false.
		if (productPriceType.Equals("C"))
			return true;

		return false;
	}

	/// <summary>
	/// 로테이션 아이템 셋팅
	/// </summary>
	/// <param name="data">로테이션 데이터</param>
	public void SetRotationData (RotationProductData data)
	{
		// Price and ID are set first, so they remain valid even when the item lookup below fails
		// and the method returns early.
		SetShopData(data.category, data.productID, data.priceAmount, data.priceType);

		productBuyCount = data.buyCount;
		productBuyCountMax = data.limitCount;

		var item = GameItemTable.Instance.GetItemData(data.itemID);
		// With an unknown itemID, the image, name, grade and type fields keep their previous or
		// default values.
		if (item == null)
			return;

		productImage = item.iconName;
		productItemName = Evdebex.StringTable.StringTable.Instance.GetItem(item.nameID);
		itemCategory = item.category;

		if (item.category == GameItemCategory.GEAR_CATEGORY)
		{
			// The category check is relied on to guarantee a GearItemData. If the cast yields
			// null, gearItem is dereferenced on the next lines.
			GearItemData gearItem = item as GearItemData;

			GearOption mainOption = GearOptionTable.FindOption(gearItem, GearOptionGroupType.MAIN);
			// Option name and value are left unchanged when the gear has no main option.
			if (mainOption != null)
			{
				this.productOptionName = GearOptionTable.GetOptionName(mainOption.Type, mainOption.Param);

				this.productOptionValue = GearOptionTable.GetOptionValueString(mainOption.ID, 1);
			}
			productTypeName = Evdebex.StringTable.StringTable.Instance.GetItem(gearItem.mainOptionTypeString);
			productGrade = (Rarity)gearItem.rarity;
			gloveType = gearItem.mainOptionType;
		}
		else if (item.category == GameItemCategory.MATERIAL)
		{
			GearMaterialData gearItem;
			gearItem = item as GearMaterialData;

			productTypeName = Evdebex.StringTable.StringTable.Instance.GetItem(gearItem.MaterialTypeDesc);

			productGrade = gearItem.Rarity;
		}
	}

	/// <summary>
	/// 박스 아이템 셋팅
	/// </summary>
	/// <param name="data">박스 데이터 </param>
	public void SetBoxData (BoxProductData data)
	{
		var box = BoxTable.Instance.GetBoxData(data.boxID);

		// When the box ID is not in BoxTable, nothing is set, not even the price or product ID.
		if (box == null)
			return;

		productBoxID = box.BoxID;

		SetShopData(data.category, data.productID, data.priceAmount, data.priceType);
	}

	/// <summary>
	/// 기타 아이템 셋팅
	/// </summary>
	/// <param name="data">기타 아이템 데이터</param>
	public void SetOtherData (OtherProductData data)
	{
		SetShopData(data.category, data.productID, data.priceAmount, data.priceType);
	}

	/// <summary>
	/// 골드 아이템 셋팅
	/// </summary>
	/// <param name="data">골드 아이템 데이터</param>
	public void SetGoldData (GoldProductData data)
	{
		SetShopData(data.category, data.productID, data.priceAmount, data.priceType);
	}

	/// <summary>
	/// 고급 아이템 셋팅
	/// </summary>
	/// <param name="data">고급 아이템 데이터</param>
	public void SetCashData (CashProductData data)
	{
		SetShopData(data.category, data.productID, data.priceAmount, data.priceType);
	}

	/// <summary>
	/// 구독 BM 아이템 셋팅
	/// </summary>
	/// <param name="data"> 구독 BM 데이터</param>
	public void SetSubScriptionData (SubScriptionProductData data)
	{
		SetShopData(data.category, data.productID, data.priceAmount, data.priceType);
		// The expiry comes from the shop service by product ID, not from the product data.
		this.expiredTime = ShopService.GetSubscriptionExpiredDate(data.productID);
	}

	/// <summary>
	/// CRM 아이템 셋팅
	/// </summary>
	/// <param name="data"> CRM 데이터</param>
	public void SetCRMData(CRMProductData data, DateTime endTime)
	{
		crmType = data.CRMType;
		// endTime is supplied by the caller, so one-time CRM expiry follows whatever deadline the
		// caller passes.
		expiredTime = endTime;
		packageID = data.PackageID;
		SetShopData(data.category, data.productID, data.priceAmount, data.priceType);
	}

	/// <summary>
	/// The type argument is never stored. slotType stays the value given to the constructor.
	/// </summary>
	void SetShopData (ShopCategory type, int id, int price, string priceType)
	{
		productID = id;
		productPrice = price;
		productPriceType = priceType;
	}

	/// <summary>
	/// 상품 가격 타입 변경
	/// </summary>
	/// <param name="type"></param>
	public void SetPriceType (string type)
	{
		productPriceType = type;
	}
}
