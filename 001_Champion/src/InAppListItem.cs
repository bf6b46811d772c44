/*
 * Shows one product in the in-app shop and sends taps on it to the purchase, gift, rename or
 * nationality-change flows. Create instantiates the prefab under a parent and calls Init. Init
 * looks up as many as three data sources for the product (shop table row, store product info, game
 * item) and then runs each Update method once to fill the labels, sprites and badges. When store
 * product info exists, it overrides the table flags for the hot and gift badges. A label or sprite
 * whose text or name comes out empty is hidden instead of shown blank. Purchase counts are read
 * from GameItemManager on each call, so UpdateItemRemainSaleCount and UpdateSoldoutImage can be
 * run again after a purchase.
 */
using DG.Tweening;
using Evdebex.Bill;
using Evdebex.Database;
using Evdebex.GameItem;
using System;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Champion.Util;


public class InAppListItem : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// String table ID for the price label; its format gets the price text as its one argument.
    /// </summary>
    public static readonly string PRICE_STRING_ID = "Scene_IAP_ProductPrice_Color";

	public UITexture itemIcon;
    public UILabelHelper labelName;
    public UILabelHelper labelDesc;
    public UILabelHelper labelAmount;
    public UISprite spriteAmount;
    public UITable tableAmount;
    public UISprite spritePrice;
    public UILabelHelper labelPrice;
    public UITable tablePrice;

    public GameObject bonusIcon;
    public UILabelHelper labelBonus;

    public GameObject hotIcon;
    public GameObject giftButton;

    public UILabelHelper remainSaleCount;
    public GameObject soldoutRoot;
    public GameObject remainSaleRoot;

    #region Properties
    /// <summary>
    /// Table row given to Init; every Update method reads it, so Init must run before any of them.
    /// </summary>
    public InAppItemData itemData { get; protected set; }

    /// <summary>
    /// Store product data takes precedence; the table flag is used only when the store has no entry
    /// for this product ID.
    /// </summary>
    public bool isHot
    {
        get
        {
            if (_ProductData != null)
                return _ProductData.FamousItem;

            return (itemData != null) ? itemData.isHot : false;
        }
    }

    public bool isGiftable
    {
        get
        {
            if (_ProductData != null)
                return _ProductData.Giftable;

            return (itemData != null) ? itemData.isGiftable : false;
        }
    }

    /// <summary>
    /// Empty for bill items and for any product with no shop table row, so a comparison against it
    /// does not throw.
    /// </summary>
    public string ProductType
    {
        get
        {
            if (_ShopItemData == null)
            {
                return string.Empty;
            }
            return _ShopItemData.productType;
        }
    }

    #endregion

    #region Private fields
    /// <summary>
    /// Set only for non-bill items whose product ID parses as an integer; null otherwise.
    /// </summary>
    protected ShopItemData _ShopItemData;
    /// <summary>
    /// Store-side product info looked up by product ID; null when the store does not know the
    /// product.
    /// </summary>
    protected Evdebex.Bill.BillGoodsInfo _ProductData;

    /// <summary>
    /// Game item bound to the product; looked up only for non-bill items.
    /// </summary>
    protected GameItemData _GameItemData;
    #endregion

    /// <summary>
    /// Formats a string table entry with args; an unknown ID gives an empty string, which hides the
    /// label.
    /// </summary>
    private static void SetLabel(UILabelHelper label, string strID, params object[] args)
    {
        string str = string.Empty;
        
        if (StringTable.Instance.IsExist(strID))
        { 
            str = StringTable.Instance.Format(strID, args);
        }

        SetLabelText(label, str);
    }

    private static void SetLabel(UILabelHelper label, string strID)
    {
        string str = string.Empty;
        if (StringTable.Instance.IsExist(strID))
        {
            str = StringTable.Instance.GetItem(strID);
        }

        SetLabelText(label, str);
    }

    /// <summary>
    /// A null label is ignored. Empty text deactivates the label's GameObject and non-empty text
    /// reactivates it, so one label can switch between states across calls.
    /// </summary>
    private static void SetLabelText(UILabelHelper label, string str)
    {
        if (label == null)
        {
            return;
        }

        bool isValid = !String.IsNullOrEmpty(str);
        label.gameObject.SetActive(isValid);
        if (!isValid)
        {
            return;
        }

        label.Text = str;
    }

    /// <summary>
    /// An empty name hides the sprite; otherwise the name is set and, by default, the aspect ratio
    /// is reset to the sprite's own.
    /// </summary>
    private static void SetSprite(UISprite sprite, string spriteName, bool resetAspect = true, bool pixelPerfect = false)
    {
        if (sprite == null)
        {
            return;
        }

        bool isValid = !String.IsNullOrEmpty(spriteName);
        sprite.gameObject.SetActive(isValid);

        if (isValid)
        {
            sprite.spriteName = spriteName;

            if (resetAspect)
            {
                sprite.ResetAspectRatio();
            }

            if (pixelPerfect)
            {
                sprite.MakePixelPerfectKeepScale();
            }
        }
    }

    #region Create
    /// <summary>
    /// Loads the prefab named by data.PrefabName, attaches an instance under parent and initialises
    /// its InAppListItem; returns null when the prefab cannot be loaded. The prefab must carry an
    /// InAppListItem component.
    /// </summary>
    public static InAppListItem Create(string prefabName, GameObject parent, InAppItemData data)
    {
        InAppListItem comp = null;

        GameObject prefab = ResourceManager.LoadPrefab(data.PrefabName);

        if (prefab == null)
        {
            return null;
        }

        GameObject go = GameObjectUtils.AttatchObject(parent.transform, prefab);
        comp = go.GetComponent<InAppListItem>();
        comp.Init(data);

        return comp;
    }

    public void Init(InAppItemData data)
    {
        itemData = data;

        int productId;
        // Only non-bill products with an integer ID get a shop table row.
        if(!data.isBill && int.TryParse(itemData.productID, out productId ))
         _ShopItemData = GameItemTable.Instance.GetShopItemData(productId);

        // Looked up for every item, bill or not, so the badges can come from the store info.
        _ProductData = TelteRex.MaldivesPurchase.Find(data.productID);
        if (!data.isBill)
        {
            // int.Parse throws if a non-bill product ID is not an integer, so such IDs must be
            // numeric.
            _GameItemData = GameItemTable.Instance.FindItemByProductId(int.Parse(data.productID));
        }

        // Every UI part is filled in one pass here; later refreshes re-run only the sale count and
        // sold-out updates.
        UpdateItemName();
        UpdateItemIcon();
        UpdateItemAmount();
        UpdateBonusInfo();
        UpdateItemDesc();
        UpdateItemPrice();
        UpdateItemRemainSaleCount();
        UpdateSoldoutImage();

        if (hotIcon != null)
            hotIcon.SetActive(isHot);
        if (giftButton != null)
            giftButton.SetActive(isGiftable);
    }

    #endregion

    #region Update
    private void UpdateItemName()
    {
      SetLabel(labelName, itemData.NameString);
    }

    private void UpdateItemIcon()
    {
        if (null != itemIcon && !string.IsNullOrEmpty(itemData.ImageName))
        {
            itemIcon.mainTexture = itemData.ImageName.LoadRewardTexture();
        }
    }

    /// <summary>
    /// Chooses the icon and amount to show: the gold icon for gold consumables, the star icon with
    /// the store amount for bill items, and no icon otherwise. Time-based consumables treat
    /// itemCount as minutes. For example, 120 gives amount 2 and a TimeSpan of 7200 seconds (two
    /// hours); that formatted text replaces the plain count when it is non-empty.
    /// </summary>
    private void UpdateItemAmount()
    {
        int amount = 0;
        string spriteName = string.Empty;
        string modifyAmount = string.Empty;
        ConsumeItemData consumeItemData = _GameItemData as ConsumeItemData;
        if (consumeItemData != null)
        {
            if (consumeItemData.consumeType == ConsumeType.GOLD)
            {
                spriteName = MarlboroExtension.GetPriceIconName(eMoneyType.Gold);
            }

            switch (consumeItemData.consumeType)
            {
                case ConsumeType.MINUTE_ITEM:  //分タイプ
                    amount = _ShopItemData.itemCount / 60;
                    modifyAmount = StringTableExtension.ToString(TimeSpan.FromSeconds(_ShopItemData.itemCount * 60), 2);
                    break;
                case ConsumeType.EVENT_PASS_HOURGLASS:  //砂時計
                    amount = _ShopItemData.itemCount / 60;
                    modifyAmount = StringTableExtension.ToString(TimeSpan.FromSeconds(_ShopItemData.itemCount * 60), 2);
                    break;
                default:
                    amount = _ShopItemData.itemCount;
                    break;
            }
        }
        else if (itemData.isBill)
        {
            spriteName = MarlboroExtension.GetPriceIconName(eMoneyType.Star);
            // The store amount wins over the table amount when the store knows the product.
            amount = (_ProductData != null) ? _ProductData.GoodsAmount : itemData.GoodsAmount;
        }

        if (null != spriteAmount)
        {
            SetSprite(spriteAmount, spriteName);
        }

        if (null != labelAmount)
        {
            // 소모품은 시간이 지급 되므로 변경 된 시간 표시를 해준다.
            if (modifyAmount != string.Empty)
            {
                SetLabel(labelAmount, itemData.AmountString, modifyAmount);
            }
            else
            {
                SetLabel(labelAmount, itemData.AmountString, amount);
            }
        }

        // Parts above may have been hidden, so the table is flagged to lay out its children again.
        if (tableAmount != null)
            tableAmount.repositionNow = true;
    }
    #region Price
    /// <summary>
    /// Bill items show the store's price text with no currency icon. Shop items show their currency
    /// icon and the price amount formatted with group separators by the current culture, e.g. 12000
    /// as 12,000 under a culture that groups with commas.
    /// </summary>
    private void UpdateItemPrice()
    {
        string spriteName = string.Empty;
        string price = string.Empty;

        if (itemData.isBill)
        {
            price = TelteRex.MaldivesPurchase.GetPrice(_ProductData);

            NGUITools.SetActive(spritePrice.cachedGameObject, false);
        }
        else
        {
            spriteName = MarlboroExtension.GetPriceIconName(_ShopItemData);
            price = _ShopItemData.priceAmount.ToString("n0");

            // 와~ 무슨 엔진버그 트래킹 하듯이..
            // 클론오브젝트의 비활성화 설정을 한후 활성화 하지 않으면
            // SetSprite 에서 호출하는 MarlboroExtension.GetPriceIcon->GetDiamondPrice
            // 해당 메서드에서 try cash block 이 동작하지 않는다..
            // 어마무시하다..
            NGUITools.SetActive(spritePrice.cachedGameObject, true);
            SetSprite(spritePrice, spriteName);
            // SetSprite resets the aspect ratio to the sprite's own, so a square ratio is forced
            // after it.
            spritePrice.aspectRatio = 1.0f;
        }

        SetLabel(labelPrice, PRICE_STRING_ID, price);

        if (tablePrice != null)
            tablePrice.repositionNow = true;
    }
    #endregion

    private void UpdateItemDesc()
    {
        SetLabel(labelDesc, itemData.DescString);
    }

    /// <summary>
    /// A SaleLimitCount of zero or less means no limit and hides the counter. Otherwise the label
    /// shows the limit minus purchases, e.g. limit 3 with 1 bought shows 2.
    /// </summary>
    public void UpdateItemRemainSaleCount()
    {
        // 남은 구매 카운트 처리
        if (null != remainSaleRoot)
        {
            remainSaleRoot.SetActive(itemData.SaleLimitCount > 0);
        }

        if (null != remainSaleCount && itemData.SaleLimitCount > 0)
        {
            int purchaseCount = GameItemManager.instance.GetInappPurchaseCount(itemData.productID, itemData.productNo);
            SetLabel(remainSaleCount, "Scene_InApp_RemainSaleCount", itemData.SaleLimitCount - purchaseCount);
        }
    }

    /// <summary>
    /// Sold out only when a limit exists and purchases equal it exactly; e.g. limit 3 with 3 bought
    /// shows the image, and 2 bought hides it.
    /// </summary>
    public void UpdateSoldoutImage()
    {
        // 품절시 사용하는 이미지
        if (null != soldoutRoot)
        {
            soldoutRoot.SetActive(itemData.SaleLimitCount != 0 && itemData.SaleLimitCount == GameItemManager.instance.GetInappPurchaseCount(itemData.productID, itemData.productNo));
        }
    }

    /// <summary>
    /// The bonus icon follows whether the bonus string ID exists, and the label is hidden when that
    /// entry is missing.
    /// </summary>
    private void UpdateBonusInfo()
    {
        bool isExistText = StringTable.Instance.IsExist(itemData.BonusString);
        if (bonusIcon != null)
        {
            bonusIcon.SetActive(isExistText);
        }

        SetLabel(labelBonus, itemData.BonusString);
    }
    #endregion

    /// <summary>
    /// When the guest check returns true it has taken over, and the purchase is left to the
    /// callback handed to it; otherwise the item is bought at once.
    /// </summary>
    public void OnClickPurchase()
    {
        // 비회원 일때는 구매 불가
        if (UIPopupShortcut.CheckBuyItemForGuestUser(() => GameItemManager.instance.BuyItem(itemData)))
        {
            return;
        }

        GameItemManager.instance.BuyItem(itemData);
    }

    /// <summary>
    /// Only bill items are handled here. When the sale limit is reached, a popup naming the reset
    /// period is shown and nothing is bought. A period type outside the three cases shows no popup
    /// but still stops the purchase.
    /// </summary>
    public void OnClickPurchaseDiamond()
    {
        if (!itemData.isBill)
        {
            return;
        }

        if (itemData.SaleLimitCount > 0)
        {
            var purchaseCount = GameItemManager.instance.GetInappPurchaseCount(itemData.productID, itemData.productNo);
            if (itemData.SaleLimitCount <= purchaseCount)
            {
                switch (itemData.PeriodType)
                {
                    case PeriodResetType.ONCE_A_WEEK:
                        UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_InappSaleLimit_LastWeekThursdayReset_Title"),
                                                    StringTable.Instance.GetItem("Popup_InappSaleLimit_LastWeekThursdayReset_Desc"));
                        break;
                    case PeriodResetType.ONCE_A_MONTH:
                        UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_InappSaleLimit_MonthBeginningReset_Title"),
                                                    StringTable.Instance.GetItem("Popup_InappSaleLimit_MonthBeginningReset_Desc"));
                        break;
                    case PeriodResetType.ONLY_ONCE:
                        UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_InappSaleLimit_NoReset_Title"),
                                                    StringTable.Instance.GetItem("Popup_InappSaleLimit_NoReset_Desc"));
                        break;
                }                
                return;
            }
        }

        if (UIPopupShortcut.CheckBuyItemForGuestUser(() => GameItemManager.instance.BuyItem(itemData)))
        {
            return;
        }

        GameItemManager.instance.BuyItem(itemData);
    }

    public void OnClickChangeName()
    {
        // 비회원 일때는 이름 변경 불가
        if (UIPopupShortcut.CheckBuyItemForGuestUser(() => OnPrivateChangeName()))
        {
            return;
        }

        OnPrivateChangeName();
    }

    /// <summary>
    /// Gives OnClickChangeName to CheckBuyItem as its callback, so when that callback is invoked it
    /// goes back through the guest check. The popup opens only when CheckBuyItem returns true, and
    /// it receives the table row under the key InAppData.
    /// </summary>
    private void OnPrivateChangeName()
    {
        int productId = -1;
        if (itemData.isBill || !int.TryParse(itemData.productID, out productId))
            return;

        if (GameItemManager.instance.CheckBuyItem(productId, true, OnClickChangeName))
        {
            Intent popupData = new Intent();
            popupData.AddIntentData("InAppData", itemData);
            UIPopupUtil.ShowPopup("UINameChangePopup", popupData);            
        }
    }

    public void OnClickChangeNationality()
    {
        // 비회원 일때는 국적 변경 불가
        if (UIPopupShortcut.CheckBuyItemForGuestUser(()=>OnPrivateChangeNationality()))
        {
            return;
        }

        OnPrivateChangeNationality();
    }

    /// <summary>
    /// Same flow as the name change, but opens the nationality popup.
    /// </summary>
    private void OnPrivateChangeNationality()
    {
        int productId = -1;
        if (itemData.isBill || !int.TryParse(itemData.productID, out productId))
            return;

        if (GameItemManager.instance.CheckBuyItem(productId, true, OnClickChangeNationality))
        {
            Intent popupData = new Intent();
            popupData.AddIntentData("InAppData", itemData);
            UIPopupUtil.ShowPopup("UINationalityChangePopup", popupData);            
        }
    }

    /// <summary>
    /// The shop row is null for bill items, so the gift popup can receive a null SHOP_DATA.
    /// </summary>
    public void OnClickGift()
    {
        if (!isGiftable)
            return;

        Intent intent = new Intent();
        intent["ITEM_DATA"] = itemData;
        intent["SHOP_DATA"] = _ShopItemData;

        UIPopupUtil.ShowPopup("GiftInAppPopup", intent);
    }
}
