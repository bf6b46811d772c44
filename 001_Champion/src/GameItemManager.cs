/*
 * Tracks the local player's equipped costumes, main glove and gear slots, and turns shop, equip,
 * upgrade and expiry requests into service calls whose callbacks update that state and re-dress
 * GameManager.player. Init(Intent) must run first: it loads the costume list and slot map, applies
 * them, and builds the time-limited item stack that FixedUpdate checks about once a second.
 * Purchases keep the pending item, friend and success callback in fields that the result handlers
 * read and then clear. Static helpers build default, random and Conan outfits and turn gear and
 * costume option values into display text, and a gacha section wraps the IxbenixsGacha shop.
 */
using System.Collections.Generic;
using TelteRex;
using TelteRex.Core;
using UnityEngine;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.Common;
using Evdebex.StringTable;
using Evdebex.Shop;
using Facebook.Unity;
using TelteRex.LitJson;
using Evdebex.GearSet;
using Evdebex.Level;
using System.Linq;
using Evdebex.Stat;
using Version = TelteRex.MaldivesVersion;
using System;
using Evdebex.Clan;
using Evdebex.CostumeSet;
using Evdebex.Bill;
using Evdebex.MatchRound;
using Champion.Game;

public class GameItemManager : MonoSingleton<GameItemManager>
{
    /// <summary>
    /// Main-slot glove. InitSlot sets it from the slot flagged MainSlot, and EquipItem,
    /// RequestEquipGearSlot, UpdateSlot(long,long), RefreshGearItem and UpdateItem replace it. It
    /// stays null until a main slot is seen. UpdateItem, GetMainGlove_Slot, RefreshGearItem,
    /// RequestGearExchange and CheckGloveSell read its sn directly, so they expect it to be set.
    /// </summary>
    private GearItem                        _myEquipGloveItem               = null;
    /// <summary>
    /// Equipped costume entries as received in the Init intent, kept as that same list object.
    /// EquipItem replaces the entry of the same costume type or appends one, UpdateItem swaps in
    /// fresh objects by sn, and callers of equipCostumeList can edit it directly.
    /// </summary>
    private List<InventoryItem>             _myEquipCostumeList             = null;
    /// <summary>
    /// Gear slots keyed by slot index. InitSlot rebuilds the map, UpdateSlot(GearSlotItem) adds or
    /// replaces one entry, and UpdateSlot(long,long) rewrites glove sns inside the entries.
    /// GetGloveCost reads indices 2 to 4 and GetArmor scans 0 to 7.
    /// </summary>
    private Dictionary<byte, GearSlotItem>  _myGearSlotItems                = new Dictionary<byte, GearSlotItem>();

    /// <summary>
    /// Pending purchase context. BuyItem and GiftItem set the item and the target friend, which is
    /// null for a purchase for oneself. OnItemBuy(string,...) reads the item's display name for its
    /// popups, and OnSuccessBuyItem clears both fields.
    /// </summary>
    private InAppItemData purchasingItem = null;
    /// <summary>
    /// Time-limited inventory items waiting to expire. CheckExpiredItems only looks at the top, and
    /// an entry is popped only after the server confirms its deletion. The field is null until
    /// RefreshTimeLimitedStack finds items.
    /// </summary>
    private Stack<InventoryItem> cacheTimeLimitedStack;
    private long? purchasingFriend = null;

    public  delegate    void    GachaPurchaseDelegate(Intent it);

    private bool _needRefreshReward = false;
    public bool needRefreshReward
    {
        get { return _needRefreshReward; }
        // Setting true is dropped while the MailPopup is showing, so a refresh request raised
        // during that popup is not recorded; setting false always goes through. Example: with
        // MailPopup open, needRefreshReward = true leaves the flag false.
        set { if (value && MonoSingleton<UIPopupManager>.available && MonoSingleton<UIPopupManager>.instance.IsShowPopup("MailPopup")) return; _needRefreshReward = value; }
    }

    public delegate void    PurchaseCallback();
    public delegate void    PurchaseCallbackArg1(Intent it);
    /// <summary>
    /// Success callback of the current purchase. BuyItem, GiftItem and RequestBuyInAppItem each
    /// overwrite it, so only the latest request's callback is kept. OnSuccessBuyItem runs it and
    /// then clears it, and OnItemBuy(int,int) passes its current value into SendBuyItem for
    /// non-consumable products.
    /// </summary>
    private PurchaseCallback onPurchaseSucess = null;

    public readonly string _costumeNewKey = "NEW_{0}_{1}";
    /// <summary>
    /// Subscription status from the Init intent, later replaced by SetSubscriptionStatus when a
    /// response carries SUBSCRIPTION_STATUS.
    /// </summary>
    private int _inappSubscriptionStatus = 0;
    /// <summary>
    /// Per-product in-app purchase counts. Init and SetPurchaseinfoList replace the whole list, and
    /// GetInappPurchaseCount searches it. Null means no data, which counts as zero purchases.
    /// </summary>
    private List<PurchaseCountInfo> _inappPurchaseCountInfoList = null;

    /// <summary>
    /// Set from IS_LOGIN_RESTORE only when the Init intent contains that key; otherwise it keeps
    /// its previous value.
    /// </summary>
    public bool isLoginRestore = false;

    //IN_APP POPUP에 재요청 팝업창의 예약을 하기 위해서 사용함

    public int exchangeItemBuyCost = 0;
    /// <summary>
    /// Pending currency exchange: the cost that SendExchangeBuyItem converts, and the action run
    /// after a successful exchange. SetCurrencyExchange, CheckBuyItem and CheckGearExchange set
    /// them, and they are reset to 0 and null once an exchange response arrives.
    /// </summary>
    public UIPopupActivity.OnClickAction onExchangeReconfirm = null;

    /// <summary>
    /// Returns the field itself, so changes made through this property change the list that
    /// EquipItem, IsEquipCostume and ApplyMyEquipCostume use.
    /// </summary>
    public List<InventoryItem> equipCostumeList { get { return _myEquipCostumeList; } }

    public void Buy(int productId)
    {
        ShopBaseData purchaseData = ShopPurchaseTable.Instance.GetPurchaseData(productId);

        if (purchaseData == null)
        {
            return;
        }
    }

    /// <summary>
    /// Item id of the first equipped costume whose data is a FaceItem, found by walking the
    /// equipped list in order. Returns 0 when no equipped costume is a face item. Needs Init to
    /// have set the list.
    /// </summary>
    public int depenencyId
    {
        get
        {
            for (int i = 0; i < _myEquipCostumeList.Count; i++)
            {
                var data = GameItemTable.Instance.GetItemData( _myEquipCostumeList[i].id ) as CostumeItemData;

                if (data != null && data.costumeType == CostumeType.FaceItem)
                {
                    return data.itemID;
                }
            }

            return 0;
        }
        
    }
    /// <summary>
    /// Reads EQUIPPED_COSTUMES, EQUIPPED_GEAR_SLOT, SUBSCRIPTION_STATUS and PURCHASEINFO_LIST from
    /// the intent; IS_LOGIN_RESTORE is optional. The as-casts give null for a missing or
    /// differently typed value, while the SUBSCRIPTION_STATUS unboxing cast needs an int value.
    /// </summary>
    public override void Init(Intent it)
    {
        _myEquipCostumeList             = it["EQUIPPED_COSTUMES"] as List<InventoryItem>;
        List<GearSlotItem> slots        = it["EQUIPPED_GEAR_SLOT"] as List<GearSlotItem>;

        // Slots go before ApplyMyAllEquipItem because InitSlot sets _myEquipGloveItem, which
        // ApplyMyEquipGlove reads through GetMainGlove. RefreshTimeLimitedStack then seeds the
        // stack that FixedUpdate starts checking once initDone holds.
        InitSlot(slots);
        ApplyMyAllEquipItem();
        RefreshTimeLimitedStack();

        // Clears any leftover exchange cost and reconfirm action.
        SetCurrencyExchange(0, null);
        _inappSubscriptionStatus = (int)it["SUBSCRIPTION_STATUS"];
        _inappPurchaseCountInfoList = it["PURCHASEINFO_LIST"] as List<PurchaseCountInfo>;

        if (it.Contains("IS_LOGIN_RESTORE"))
        {
            isLoginRestore = (bool)it["IS_LOGIN_RESTORE"];
        }
    }

    /// <summary>
    /// Rebuilds the slot map from the server list. Dictionary.Add throws ArgumentException if two
    /// slots share a SlotIdx. The main glove is looked up by the main slot's GloveSn. If several
    /// slots are flagged main, the last one wins. If none is, _myEquipGloveItem keeps whatever it
    /// held before, because it is not reset here.
    /// </summary>
    private void InitSlot(List<GearSlotItem> slots)
    {
        _myGearSlotItems.Clear();

        if (slots != null && slots.Count > 0)
        {
            foreach (GearSlotItem slot in slots)
            {
                _myGearSlotItems.Add(slot.SlotIdx, slot);

                if (slot.MainSlot)
                {
                    _myEquipGloveItem = GetGearItemFromSn(slot.GloveSn);
                }
            }
        }
    }

    public override void Init()
    {
        base.Init();
    }

    public int inappSubscriptionStatus { get { return _inappSubscriptionStatus; } }

    public void SetCurrencyExchange(int itemCost, UIPopupActivity.OnClickAction reconfirm)
    {
        exchangeItemBuyCost = itemCost;
        onExchangeReconfirm = reconfirm;
    }

    /// <summary>
    /// FixedUpdate's gate: the game shop must be available and loaded, and Init must have set the
    /// costume list.
    /// </summary>
    private bool initDone { get { return MaldivesGameShop.Available && MaldivesGameShop.Instance.isLoaded && _myEquipCostumeList != null; } }

    public static int LastGloveBonusRate { get; protected set; }

    public override void OnReset()
    {
    }

    /// <summary>
    /// A product counts as on sale whenever ShopTable has an entry for its id.
    /// </summary>
    public static bool IsOnSale(int productId)
    {
        return ShopTable.Instance.Get(productId) != null;
    }

    //옷을 입으면 적용 시킨다.
    public void ApplyMyAllEquipItem()
    {                
        // Costumes are applied first and the glove second. ApplyGlove reads the character's
        // current part names and changes only the glove part, so the glove from GetMainGlove is
        // what remains on the player. ApplyMyEquipGlove also refreshes gear options.
        ApplyMyEquipCostume();
        ApplyMyEquipGlove();
    }

    //아이템이 변경될 경우 myEquipItems updated.
    public void UpdateItem(GameItem changedItem)
    {
        // Swaps a changed item into the cached references so that later reads see its new data.
        // Consumables are ignored, and costumes are matched by sn in the equipped list. Gear
        // replaces _myEquipGloveItem only when both id and sn match the main glove, so other
        // slotted gear is not touched here.
        var gameItemData = GameItemTable.Instance.GetItemData( changedItem.id );

        switch( gameItemData.category )
        {
            case GameItemCategory.CONSUME: break;
            case GameItemCategory.COSTUME:
                for ( int i = 0; i < _myEquipCostumeList.Count; i++)
                {
                    if ( _myEquipCostumeList[i].sn == changedItem.sn )
                    {
                        _myEquipCostumeList[i] = changedItem as InventoryItem;
                        break;
                    }
                }
            break;
            case GameItemCategory.GEAR: 
                if( _myEquipGloveItem.id == changedItem.id && _myEquipGloveItem.sn == changedItem.sn )
                {
                    _myEquipGloveItem = changedItem as GearItem;
                }
            break;
        }
    }

    public void RequestItemEquip(long itemSn, short costumeType, PurchaseCallback equipSuccess = null)
    {
        // On success the returned item is equipped locally and the optional callback runs. On
        // failure nothing local changes and the callback is not called.
        GameItemService.RequestItemEquip(itemSn, costumeType, (result, item) =>
        {
            if (result.isSuccess)
            {
                EquipItem(item, costumeType);

                if (equipSuccess != null)
                {
                    equipSuccess();
                }
            }
        });
    }

    public void RequestItemEquipAll(List<KeyValuePair<long, short>> item_list, PurchaseCallback equipSuccess = null)
    {
        // On success the whole equipped list is re-applied to the player. The list is not edited
        // here, so the re-dress shows whatever _myEquipCostumeList already holds.
        GameItemService.RequestItemEquipAll(item_list, (result) => 
        {
            if (result.isSuccess)
            {
                ApplyMyEquipCostume();

                if (equipSuccess != null)
                {
                    equipSuccess();
                }
            }
        });
    }

    public void RequestEquipGloveLog(GearItem before, GearItem after)
    {
        GameItemService.RequestEquipGloveLog(before, after);
    }

    /// <summary>
    /// Returns true only when the product is on sale and PCDataManager says the price can be paid.
    /// Before the affordability check it stores the product's price and reconfirmCall as the
    /// pending exchange. They therefore stay set even when the check fails, and SendExchangeBuyItem
    /// can later work with that price.
    /// </summary>
    public bool CheckBuyItem(int productId, bool popupInapp = true, UIPopupActivity.OnClickAction reconfirmCall = null, UIPopupActivity.OnClickAction onOK = null, UIPopupActivity.OnClickAction onCancel = null)
    {
        if (!IsOnSale(productId))
        {
            return false;
        }

        var shopProductData = ShopTable.Instance.Get(productId);

        if (shopProductData == null)
        {
            return false;
        }

        exchangeItemBuyCost = shopProductData.priceAmount;
        onExchangeReconfirm = reconfirmCall;

        if (!MonoSingleton<PCDataManager>.instance.CanPurchase(shopProductData.priceType, shopProductData.priceAmount, shopProductData.priceItemId))
        {
            return false;
        }
        return true;
    }

    private bool CheckStaminaFull(int itemID)
    {
        var data = GameItemTable.Instance.GetItemData(itemID);
        if (data == null)
        {
            return false;
        }

        if (data.category == GameItemCategory.CONSUME 
            && (data as ConsumeItemData).consumeType == ConsumeType.STAMINA 
            && MonoSingleton<PCDataManager>.instance.isFullStamina
            && MonoSingleton<PCDataManager>.instance.isStaminaLimited)
        {
            UIPopupShortcut.OnFullStamina();
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Starts a purchase for oneself; a null item does nothing. Billing items go straight to
    /// RequestBuyInAppItem. Other items open PurchaseInAppPopup with the callback, and the purchase
    /// continues from that popup.
    /// </summary>
    public void BuyItem(InAppItemData itemData, PurchaseCallback PurchaseSuccess = null)
    {
        if (null == itemData)
        {
            return;
        }

        purchasingItem = itemData;
        purchasingFriend = null;

        onPurchaseSucess = PurchaseSuccess;
        int productId = -1;

        if( itemData.isBill)
        {
            RequestBuyInAppItem(itemData, null, PurchaseSuccess);
        }
        else
        {
            if( !itemData.isBill &&  int.TryParse(itemData.productID, out productId ))
            {
                var gameItemData = GameItemTable.Instance.FindItemByProductId( productId );
                var consumeItemData = gameItemData as ConsumeItemData;
            }

            CallPurchaseInappPopup(PurchaseSuccess);
        }
    }

    /// <summary>
    /// Builds the popup intent from purchasingItem, so it must be called after that field is set.
    /// </summary>
    private void CallPurchaseInappPopup(PurchaseCallback PurchaseSuccess)
    {
        Intent it = new Intent();
        it["ITEM_DATA"] = purchasingItem;
        it["PURCHASE_CALLBACK"] = PurchaseSuccess;
        UIPopupUtil.ShowPopup("PurchaseInAppPopup", it);
    }

    //선물하기
    public void GiftItem(InAppItemData itemData, long? friendMemberIdx, PurchaseCallback PurchaseSuccess = null)
    {
        // Opens the same popup as a purchase, but with FRIEND set. friendMemberIdx.Value throws
        // InvalidOperationException when the index is null, so gifting needs a friend index.
        if (null == itemData)
        {
            return;
        }

        purchasingItem = itemData;
        purchasingFriend = friendMemberIdx;

        onPurchaseSucess = PurchaseSuccess;
        Intent it = new Intent();
        it["ITEM_DATA"] = itemData;
        it["FRIEND"] = friendMemberIdx.Value;
        UIPopupUtil.ShowPopup("PurchaseInAppPopup", it);
    }



    /// <summary>
    /// Replaces the success callback, then routes by product kind. Billing items go to the store
    /// purchase with the friend index. Other items need a productID that parses as an int and a
    /// passing CheckBuyItem before the in-game shop purchase; otherwise the method returns
    /// silently.
    /// </summary>
    public void RequestBuyInAppItem(InAppItemData itemData, long? friendMemberIdx = null, PurchaseCallback PurchaseSuccess = null)
    {
        if (itemData == null)
        {
            return;
        }

        this.onPurchaseSucess = PurchaseSuccess;

        if (itemData.isBill)
        {
            OnItemBuy(itemData.productID, itemData.productNo, friendMemberIdx);
        }
        else
        {
            int productId = 0;

            if (!int.TryParse(itemData.productID, out productId))
            {
                return;
            }
            if (!CheckBuyItem(productId))
            {
                return;
            }

            OnItemBuy(productId, itemData.productNo);
        }
    }

    #region 아이템 구매 결제 시작

    /// <summary>
    /// Store purchase by product number. It shows a progress popup naming the item, or "[unknown]"
    /// when no purchasingItem is set. When MaldivesPurchase answers, it closes the top popup and
    /// hands the result to the success or failure handler with the same title and name.
    /// </summary>
    [Obsolete("Use ShopService instead")]
    private void OnItemBuy(string productId, int productNo, long? friendMemberIdx)
    {
        var itemName = purchasingItem == null ? "[unknown]" : purchasingItem.GetDisplayName();
        var title = StringTable.Instance.GetItem("Popup_GoodsPurchaseGuide_Title");
        var isGift = friendMemberIdx != null;

        UIPopupUtil.ShowProgressPopup(title, StringTable.Instance.Format("Popup_GoodsPurchaseGuide_BuyingDes", itemName));
        MaldivesPurchase.Buy(productNo, 0, result =>
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
            if (result.isSuccess)
                OnSuccessBuyItem(title, itemName, result);
            else
                OnFailedBuyItem(title, itemName, result);
        });
    }
    //재화 상품
    private void OnItemBuy(int productId, int productNo)
    {
        // Chooses the purchase path from the category of the item tied to this product.
        // Consumables use the MaldivesGameShop path with its progress and result popups, and every
        // other category goes through ShopService with the current success callback. An unknown
        // product does nothing.
        GameItemData itemData = GameItemTable.Instance.FindItemByProductId(productId);

        if (null == itemData)
        {
            return;
        }

        switch (itemData.category)
        {
            case GameItemCategory.CONSUME:
                SendBuyItem(productId, itemData as ConsumeItemData);
                break;

            default:
                SendBuyItem(productId, onPurchaseSucess);
                break;
        }
    }
    #endregion
    private void OnFaceBookLogEvent()
    {
    }
    private void OnSuccessBuyItem(string title, string itemName, MaldivesResult result)
    {
        // Order matters. Achievements are refreshed first, then the purchase callback runs, panels
        // get OnPurchaseSuccess, the completion popup is shown, and any open SubscriptionPopup is
        // cancelled. The pending fields are cleared last, so a new purchase started from inside
        // the callback would have its pending fields wiped.
        AchievementManager.OnRefreshItem();
        AchievementManager.OnAlways();

        if (onPurchaseSucess != null)
        {
            onPurchaseSucess();
        }

        MonoSingleton<UIPanelManager>.instance.BroadcastToAll("OnPurchaseSuccess");

        string des = StringTable.Instance.Format("Popup_GoodsPurchaseGuide_PurchaseCompletedDes", itemName);
        UIPopupUtil.ShowCommonPopup(title, des);

        UIPopupActivity popup = MonoSingleton<UIPopupManager>.instance.GetPopupActivity("SubscriptionPopup");
        if (null != popup)
            popup.OnCancel();

        //구매후 초기화 해준다.
        purchasingItem = null;
        purchasingFriend = null;
        onPurchaseSucess = null;
    }
    private void OnFailedBuyItem(string title, string itemName, MaldivesResult result)
    {
        // Picks the popup by error tag and code. For server errors, one code gets the standard
        // error-code popup; any other code is shown in a failure text, and TelteRexController
        // restarts when that popup's action fires. For client errors, three codes get the
        // error-code popup, one code gets its own string and a restart, and unlisted codes show
        // detailMessage and restart. Other tags show nothing, and pending purchase fields are not
        // cleared here.
        switch (result.errorTag)
        {
            case MaldivesResult.ErrorTag.SERVER:
                if (result.errorCode == 98601)
                {
                    UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);
                }
                else
                {
                    string serverDes_ = StringTable.Instance.Format("Popup_GoodsPurchaseGuide_PurchaseFailureDes_CommonServerError", result.errorCode);

                    UIPopupUtil.ShowCommonPopup(title, serverDes_, true, () =>
                    {
                        TelteRexController.Instance.Restart();
                    });
                }
                break;

            case MaldivesResult.ErrorTag.CLIENT:
                if ( result.errorCode == 10008)
                {
                }

                else if (result.errorCode == 10030 || result.errorCode == 10031 || result.errorCode == 10040)
                {
                    UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);
                }
                else if (result.errorCode == 10032)
                {
                    string titleText_ = StringTable.Instance.GetItem("Popup_Error_Title");
                    string descriptionText_ = StringTable.Instance.GetItem("Client_ErrorCode_10032");
                    UIPopupUtil.ShowCommonPopup(titleText_, descriptionText_, true, () =>
                    {
                        TelteRexController.Instance.Restart();
                    });
                }
                else
                {
                    string des_ = StringTable.Instance.Format("Popup_GoodsPurchaseGuide_PurchaseFailureDes_CommonClientError", result.detailMessage);

                    UIPopupUtil.ShowCommonPopup(title, des_, true, () =>
                    {
                        TelteRexController.Instance.Restart();
                    });
                }
                break;
        }
    }

    private void ShowRetryPopup(string title, string itemName, MaldivesResult result)
    {
        UIPopupShortcut.CreateServerRequestFailed(result, () =>
        {
            string des_ = StringTable.Instance.Format("Popup_GoodsPurchaseGuide_PurchaseFailureDes", itemName);

            UIPopupUtil.ShowCommonPopup(title, des_, true,
                    RetryItemBuy, CancelRetryItemBuy);
        });
    }

    private void RetryItemBuy()
    {
        if(purchasingItem != null)
        {
            RequestBuyInAppItem(purchasingItem, purchasingFriend);
        }
    }

    private void CancelRetryItemBuy()
    {
        purchasingItem = null;
        purchasingFriend = null;
        onPurchaseSucess = null;
    }

    /// <summary>
    /// Looks the product up in MaldivesGameShop. Returns false with price 0 and an empty type when
    /// the shop is unavailable or has no such product, otherwise true with its amount and price
    /// type.
    /// </summary>
    public bool GetProductPriceData(int productId, out int price, out string priceType)
    {
        GameShopProduct gameShopProduct = null;

        if (MaldivesGameShop.Available)
        {
            gameShopProduct = MaldivesGameShop.Instance.FindProduct(productId);
        }

        if (null == gameShopProduct)
        {
            price = 0;
            priceType = string.Empty;
            return false;
        }

        price = gameShopProduct.PriceAmount;
        priceType = gameShopProduct.PriceType;
        return true;
    }

    /// <summary>
    /// Same lookup as GetProductPriceData, reduced to the amount; 0 when the shop or the product is
    /// missing.
    /// </summary>
    public int GetProductPrice(int productId)
    {
        GameShopProduct gameShopProduct = null;

        if (MaldivesGameShop.Available)
        {
            gameShopProduct = MaldivesGameShop.Instance.FindProduct(productId);
        }

        if (null == gameShopProduct)
        {
            return 0;
        }

        return gameShopProduct.PriceAmount;
    }

    /// <summary>
    /// Same lookup, reduced to the price type; an empty string when the shop or the product is
    /// missing.
    /// </summary>
    public string GetProcutPriceType(int productId)
    {
        GameShopProduct gameShopProduct = null;

        if (MaldivesGameShop.Available)
        {
            gameShopProduct = MaldivesGameShop.Instance.FindProduct(productId);
        }

        if (null == gameShopProduct)
        {
            return string.Empty;
        }

        return gameShopProduct.PriceType;
    }

    /// <summary>
    /// Seconds accumulated since the last expiry check.
    /// </summary>
    float deltaTime = 0;

    /// <summary>
    /// Once initDone holds, adds each physics step's time and runs CheckExpiredItems when more than
    /// one second has built up. The counter is reset to zero rather than reduced by one second, so
    /// time beyond the threshold is dropped and checks come slightly more than a second apart.
    /// </summary>
    private void FixedUpdate()
    {
        if (!initDone)
        {
            return;
        }

        deltaTime += Time.fixedDeltaTime;

        if (deltaTime > 1f)
        {
            CheckExpiredItems();
            deltaTime = 0f;
        }
    }

    /// <summary>
    /// Rebuilds the stack from the inventory's time-limited items. If the inventory is unavailable,
    /// the old stack is kept; a null or empty result clears it. The Stack&lt;T&gt;(IEnumerable)
    /// constructor pushes items in list order, so the last list item is on top and is checked
    /// first: items [A, B, C] give Peek() == C.
    /// </summary>
    public void RefreshTimeLimitedStack()
    {
        if (!MaldivesInventory.Available)
        {
            return;
        }
        var timeLimitedItems = MaldivesInventory.GetTimeLimitItems();

        if (timeLimitedItems == null || timeLimitedItems.Count == 0)
        {
            if (cacheTimeLimitedStack != null)
            {
                cacheTimeLimitedStack.Clear();
            }

            return;
        }

        cacheTimeLimitedStack = new Stack<InventoryItem>(timeLimitedItems);
    }

    private bool IsPossibleCheckTimeLimitedItem()
    {
        // Expiry handling runs only when items are waiting, no match is being played, no popup is
        // showing and the LoadingPanel is not active.
        if (cacheTimeLimitedStack == null || cacheTimeLimitedStack.Count <= 0)
        {
            return false;
        }

        if (GameManager.playing)
        {
            return false;
        }

        if (MonoSingleton<UIPopupManager>.instance.showing || MonoSingleton<UIPanelManager>.instance.IsPanelActive("LoadingPanel"))
        {
            return false;
        }

        return true;
    }

    private void CheckExpiredItems()
    {
        // One item per call: only the top of the stack is inspected, and only that item can be
        // deleted.
        if (!IsPossibleCheckTimeLimitedItem())
        {
            return;
        }
        //스택에서 한번에 하나씩만 체크해서 만료되면 만료처리를 해준다.
        InventoryItem item = cacheTimeLimitedStack.Peek();

        // A null entry at the top ends the check without being popped.
        if (item == null)
        {
            return;
        }

        // 만료되지 않으면 탈출한다.
        if (!MaldivesInventory.IsExpired(item))
        {
            return;
        }

        // Only an expired top item reaches deletion. While it has not expired, items below it
        // wait, even if they expire earlier, until it is removed or the stack is rebuilt.
        DeleteExpiredItems(item);
    }

    /// <summary>
    /// Asks the inventory to delete expired items. On failure nothing changes and the same top item
    /// is tried again at the next check. On success UIBeltLayOffPopup is queued through
    /// SerialTaskManager with ISEQUIP (whether the item was slotted gear or an equipped costume)
    /// and the item's table data, and then the top of the stack is popped.
    /// </summary>
    private void DeleteExpiredItems(InventoryItem deleteItems)
    {
        if (!MaldivesInventory.Available)
        {
            return;
        }

        MaldivesInventory.Instance.DeleteExpiredItems((result) =>
        {
            if (!result.isSuccess)
            {
                return;
            }

            Intent it = new Intent();
            it["ISEQUIP"]   = IsEquipItem(deleteItems.sn);
            it["ITEM"]      = GameItemTable.Instance.GetItemData(deleteItems.id);
            PopupTask task  = new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default, new PopupInfo("UIBeltLayOffPopup", it));

            MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);

            if (cacheTimeLimitedStack.Count > 0)
            {
                cacheTimeLimitedStack.Pop();
            }
        }, deleteItems);
    }

    /// <summary>
    /// True when the sn is in any gear slot or in the equipped costume list.
    /// </summary>
    private bool IsEquipItem(long sn)
    {
        if (IsEquipGear(sn))
        {
            return true;
        }

        for (int i = 0; i < _myEquipCostumeList.Count; i++)
        {
            if (_myEquipCostumeList[i].sn == sn)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when the tab has at least one item whose productID parses as an int, is on sale, and
    /// has a sales type other than NONE. Items whose productID does not parse never count.
    /// </summary>
    public bool IsExistEventInAppItems(short tab)
    {
        var items = InAppItemTable.Instance.GetItems(tab);

        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            int prdID = 0;

            if (int.TryParse(item.productID, out prdID))
            {                
                if (!IsOnSale(prdID))
                {
                    continue;
                }

                if (item.salesType != SalesType.NONE)
                {
                    return true;
                }
            }
        }

        return false;
    }

    // 구독상태를 초기화 한다.
    public void SetSubscriptionStatus(JsonData ack)
    {
        // Leaves the status unchanged when the response has no SUBSCRIPTION_STATUS.
        if (ack.ContainsKey("SUBSCRIPTION_STATUS"))
        {
            _inappSubscriptionStatus = (int)ack["SUBSCRIPTION_STATUS"];
        }
    }

    // 인앱상품 구매 상품별 횟수 정보 리스트를 초기화 해준다.
    public void SetPurchaseinfoList(JsonData ack)
    {
        // Rebuilds the typed list by serializing the JSON node back to text and mapping it with
        // JsonMapper. Without the key, the old list stays.
        if (ack.ContainsKey("PURCHASEINFO_LIST"))
        {
            _inappPurchaseCountInfoList = JsonMapper.ToObject<List<PurchaseCountInfo>>(ack["PURCHASEINFO_LIST"].ToJson());
        }
    }

    /// <summary>
    /// In-game shop purchase through ShopService, without a progress popup. A failed request shows
    /// the server-failure popup and skips the callback. On success achievements are refreshed. If
    /// the product is a costume product whose item is a FaceItem, HealthClubManager.SetCharStats is
    /// called with that item id before the callback runs.
    /// </summary>
    private void SendBuyItem(int productId, PurchaseCallback PurchaseSuccess = null)
    {
        ShopService.RequestPurchaseShopProduct(productId, (result, expire, rotation) => 
        {
            if (!result.isSuccess)
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
                return;
            }

            OnFaceBookLogEvent();

            AchievementManager.OnRefreshItem();
            AchievementManager.OnAlways();

            var shopData = CostumeProductTable.Instance.GetCostumeProduct(productId);

            if (shopData != null)
            {
                var costume = CostumeItemTable.Instance.Get(shopData.itemId);

                if (costume != null && costume.costumeType == CostumeType.FaceItem)
                {
                    MonoSingleton<HealthClubManager>.instance.SetCharStats(shopData.itemId, null);
                }
            }

            if (PurchaseSuccess != null)
            {
                PurchaseSuccess();
            }

        });
    }

    /// <summary>
    /// Consumable purchase through MaldivesGameShop. It returns silently, without calling any
    /// callback, when the shop is missing or busy. Otherwise a progress popup names the item and is
    /// closed when the response arrives. Success goes to OnSuccessBuyItem, which runs
    /// onPurchaseSucess, followed by the clan experience update; failure goes to OnFailedBuyItem.
    /// </summary>
    [Obsolete("정리 예정")]
    private void SendBuyItem(int productId, ConsumeItemData itemData)
    {
        if (!MaldivesGameShop.Available || MaldivesGameShop.Instance.isBusy)
        {
            return;
        }

        string itemName = StringTable.Instance.GetItem(itemData.nameID);
        string title = StringTable.Instance.GetItem("Popup_GoodsPurchaseGuide_Title");

        string des = StringTable.Instance.Format("Popup_GoodsPurchaseGuide_BuyingDes", itemName);

        UIPopupUtil.ShowProgressPopup(title, des);

        MaldivesGameShop.Instance.PurchaseGameShopProduct(productId, (result, purchaseItem, resultblackGold, clanExpInfo) =>
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            if (result.isSuccess)
            {
                OnFaceBookLogEvent();

                OnSuccessBuyItem(title, itemName, result);
                MonoSingleton<ClanManager>.instance.UpdateClanExpChangeInfo(clanExpInfo);
            }
            else
            {
                OnFailedBuyItem(title, itemName, result);
            }
        });
    }
    
    /// <summary>
    /// Exchanges cash for gold using exchangeItemBuyCost. The needed amount from
    /// GetCurrencyExchangeDiaCost is compared with GetMoney(true); if it is larger, the shortage
    /// popup opens and the pending exchange is kept. Otherwise the top popup is closed first and
    /// the exchange is sent. onExchangeReconfirm runs only on success, and both outcomes reset the
    /// pending exchange to 0 and null.
    /// </summary>
    public void SendExchangeBuyItem()
    {
        if (!MaldivesGameShop.Available || MaldivesGameShop.Instance.isBusy)
        {
            return;
        }

        if (CommonLogicFunc.GetCurrencyExchangeDiaCost(exchangeItemBuyCost) > MarlboroExtension.GetMoney(true))
        {
            UIPopupShortcut.ShowShortagePopup();
            return;
        }

        MonoSingleton<UIPopupManager>.instance.ClosePopup();

        MaldivesGameShop.Instance.ExchangeGoldByCash(exchangeItemBuyCost, result =>
        {
            if (result.isSuccess)
            {
                if(onExchangeReconfirm != null)
                {
                    onExchangeReconfirm();
                }
            }

            SetCurrencyExchange( 0 , null );
        });
    }

    // 상품코드와 상품번호의 일치하는 구매 횟수 정보를 가지고 온다.
    public int GetInappPurchaseCount(string productId, int productNo)
    {
        // Matches both ProductID and ProductNo and takes the first match. Returns 0 when no list
        // has been loaded or nothing matches.
        if (_inappPurchaseCountInfoList == null)
        {
            return 0;
        }

        var productInfo = _inappPurchaseCountInfoList.Find(info => info.ProductID == productId && info.ProductNo == productNo);

        if (productInfo == null)
        {
            return 0;
        }

        return productInfo.PurchaseCount;
    }

    /// <summary>
    /// Main glove slot index, as read by SetSubGearOption and CompareGearItem. RequestEquipGearSlot
    /// compares with the literal 2, which equals this value only while this value is unchanged.
    /// </summary>
    public static int GloveMainSlotIndex = 2;
    public static readonly int defaultSubGloveSlotCount = 2;

    #region 의상 관련

    private bool ApplySubFaceItem( CostumeItemData currnetCostumeData )
    {
        // 얼굴(눈,코,입)을 변경할 경우 
        if (determineFaceDependencyInfo.faceItemID == currnetCostumeData.itemID)
        {
            List<KeyValuePair<InventoryItem, int>> applySubCostumeItem = new List<KeyValuePair<InventoryItem, int>>();

            foreach (var item in MonoSingleton<GameItemManager>.instance.equipCostumeList)
            {
                CostumeItemData currentCostume = GameItemTable.Instance.GetItemData(item.id) as CostumeItemData;

                if (isDependencyItemType(currentCostume.costumeType))
                {
                    var sub = determineFaceDependencyInfo[currentCostume.costumeType];

                    if (sub != null)
                    {
                        applySubCostumeItem.Add(new KeyValuePair<InventoryItem, int>(item, sub.Value));
                    }
                }
            }

            foreach (var item in applySubCostumeItem)
            {
                InventoryItem subItem = MaldivesInventory.Find(item.Value) as InventoryItem;

                if (null != subItem)
                {
                    MonoSingleton<GameItemManager>.instance.equipCostumeList.Remove( item.Key );
                    MonoSingleton<GameItemManager>.instance.equipCostumeList.Add( subItem );                    
                }
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// Works only for the face that ApplyFaceItemDependency last resolved. It returns the costume
    /// data of that face's chosen accessory, hair and mustache, in that order, skipping ids that
    /// have no costume data. Any other costume gets null, not an empty list.
    /// </summary>
    public List<CostumeItemData>   GetDetermineFaceDepncyItems( CostumeItemData currnetCostumeData )
    {
        // 얼굴(눈,코,입)을 변경할 경우 
        if ( determineFaceDependencyInfo.faceItemID == currnetCostumeData.itemID)
        {
            List<CostumeItemData> list = new List<CostumeItemData>();                       
            CostumeItemData costume = null;

            if (( costume = GameItemTable.Instance.GetItemData(_DeterMineFaceDependency.defaultAccID   ) as CostumeItemData) != null){ list.Add(costume); }
            if (( costume = GameItemTable.Instance.GetItemData(_DeterMineFaceDependency.defaultHairID  ) as CostumeItemData) != null){ list.Add(costume); }
            if (( costume = GameItemTable.Instance.GetItemData(_DeterMineFaceDependency.defaultMustacheID) as CostumeItemData) != null){ list.Add(costume); }

            return list;
        }

        return null;
    }

    /// <summary>
    /// Applies a server-confirmed equip locally. A glove is looked up by sn in the gear inventory,
    /// becomes the main glove, and is drawn with options refreshed; an unknown sn does nothing.
    /// </summary>
    public void EquipItem(GameItem item, short costumeType)
    {
        // gear glove
        if (costumeType == (short)CostumeType.Glove)
        {
            GearItem glove = GetGearItemFromSn(item.sn);

            if (glove == null)
            {
                return;
            }

            _myEquipGloveItem = glove;
            ApplyMyEquipGlove();
        }
        else
        {
            // A costume must exist in the costume inventory by sn. The equipped entry of the same
            // costume type is replaced, otherwise the new one is appended, and then only this
            // costume is drawn on the player. Example: with [Hair, Shirt] equipped, a new Shirt
            // replaces index 1 and a Shoe is added as index 2.
            InventoryItem costume = MaldivesInventory.GetItem(GameItemCategory.COSTUME, item.sn) as InventoryItem;
            CostumeItemData costumeData = GameItemTable.Instance.GetItemData(item.id) as CostumeItemData;

            if (costume == null)
            {
                return;
            }
            List<CostumeItemData> myList = GetMyCostumeItemToItemData();
            bool addNew = false;

            // The index found in myList is used on _myEquipCostumeList. The two lists line up only
            // while every equipped entry resolves to CostumeItemData, since GetCostumeItemData
            // skips those that do not.
            for (int i = 0; i < myList.Count; i++)
            {
                if ((int)myList[i].costumeType == costumeType)
                {
                    _myEquipCostumeList[i] = costume;
                    addNew = true;
                    break;
                }
            }

            if (addNew == false)
            {
                _myEquipCostumeList.Add(costume);
            }

            ApplyCostume(GameManager.player, costume);
        }
    }

    // 의상 상품 정보 획득
    public static ShopData GetPurchaseData(CostumeItemData costume)
    {
        // Maps a costume to its shop entry through CostumeProductTable (by item id) and then
        // ShopTable (by product id). Returns null when any step finds nothing.
        if (costume != null)
        {
            CostumeProductData shopItemData = CostumeProductTable.Instance.Get(costume.itemID);

            if (shopItemData != null)
            {
                return ShopTable.Instance.Get(shopItemData.productId);
            }
        }

        return null;
    }

    /// <summary>
    /// Set when the purchased-costume list should be fetched again. RequestRefreshCostume clears it
    /// only after a successful fetch.
    /// </summary>
    public bool needRefreshCostume;

    /// <summary>
    /// Sends no request while the flag is false. A failed request leaves the flag set, so the next
    /// call tries again. The fetched list is not stored here.
    /// </summary>
    public void RequestRefreshCostume()
    {
        if (false == needRefreshCostume)
        {
            return;
        }

        GameItemService.RequestPurchasedCostume(CostumeType.None, (result, purchasedList) =>
        {
            if (result.isSuccess)
            {
                needRefreshCostume = false;
            }
        });
    }

    private static Material silhouetteMaterial;

    /// <summary>
    /// Loaded on first use and cached. If the load gives null, the next access tries again.
    /// </summary>
    public static Material SilhouetteMaterial
    {
        get 
        {
            if (silhouetteMaterial == null)
            {
                silhouetteMaterial = ResourceManager.Load<Material>("materials/silhouette");
            }

            return silhouetteMaterial;
        }
    }

    /// <summary>
    /// Never returns null: a null input gives an empty list. Entries whose table data is not
    /// costume data are skipped, so the result can be shorter than the input and its indices can
    /// shift.
    /// </summary>
    public static List<CostumeItemData> GetCostumeItemData(List<InventoryItem> items)
    {
        List<CostumeItemData> results = new List<CostumeItemData>();

        if (items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                CostumeItemData costume = GameItemTable.Instance.GetItemData(items[i].id) as CostumeItemData;

                if (costume == null)
                {
                    continue;
                }

                results.Add(costume);
            }
        }

        return results;
    }

    public List<CostumeItemData> GetMyCostumeItemToItemData()
    {
        return GetCostumeItemData(_myEquipCostumeList);
    }

    /// <summary>
    /// Returns the ConstantTable default item for each costume type. FACE and FaceItem share the
    /// face default, and Glove maps to START_GLOVE. Types with no case here, such as Tatto, give
    /// -1.
    /// </summary>
    public static int GetDefaultCostumeID(CostumeType type)
    {
        switch (type)
        {
            case CostumeType.HAIR:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_HAIR_ITEM];
            case CostumeType.FACE:
            case CostumeType.FaceItem:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_FACE_ITEM];
            case CostumeType.Glove:
                return (int)ConstantTable.Items[ConstantsType.START_GLOVE];
            case CostumeType.BELT:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_BELT_ITEM];
            case CostumeType.Shirt:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_SHIRT_ITEM];
            case CostumeType.Shoe:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_SHOE_ITEM];
            case CostumeType.Trunks:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_TRUNKS_ITEM];
            case CostumeType.BodyPaint:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_BODYPAINT_ITEM];
            case CostumeType.MUSTACHE:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_MUSTACHE_ITEM];
            case CostumeType.Accessories:
                return (int)ConstantTable.Items[ConstantsType.DEFAULT_ACC_ITEM];
            default:
                return -1;
        }
    }

    /// <summary>
    /// 장착 여부
    /// </summary>
    public bool IsEquipCostume(int itemId)
    {
        // Matches by item id, not by sn, so any equipped copy of that item counts.
        if (_myEquipCostumeList == null || _myEquipCostumeList.Count == 0)
        {
            return false;
        }

        return _myEquipCostumeList.Find((o) => o.id == itemId) != null;
    }

    /// <summary>
    /// 숨김 여부
    /// </summary>
    public bool IsHideCostume(int itemId)
    {
        // An equipped costume is hidden when some equipped costume with IntrudeParts lists its
        // costume type in IntrudePartArray. Example: with costume X of type HAIR and costume Y
        // whose IntrudePartArray contains HAIR both equipped, IsHideCostume(X's id) is true.
        // Costumes that are not equipped are never hidden.
        if (_myEquipCostumeList == null || _myEquipCostumeList.Count == 0)
        {
            return false;
        }

        List<CostumeItemData> list = GetMyCostumeItemToItemData();

        CostumeItemData cosData = list.Find(t => t.itemID == itemId);

        if (cosData == null)
        {
            return false;
        }

        // Only costumes that intrude on other parts are checked, and the costume being tested is
        // among them, so one that lists its own type counts as hidden.
        var targetList = list.Where(t => t.IntrudeParts != IntrudePart.None);

        foreach (var item in targetList)
        {
            if (item.IntrudePartArray.Any(t => t == cosData.costumeType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when every item of the set type is equipped; a set with no items gives false.
    /// </summary>
    public bool IsEquipSetCostume(int setType)
    {
        List<CostumeItemData> items = CostumeItemTable.Instance.findAllSetItem(setType);

        if (items == null || items.Count == 0)
        {
            return false;
        }

        int equipCount = 0;

        foreach (var item in items)
        {
            if (IsEquipCostume(item.itemID))
            {
                equipCount++;
            }
        }

        return (equipCount == items.Count) ? true : false;
    }

    /// <summary>
    /// First equipped costume of the type, in list order; null when there is none.
    /// </summary>
    public CostumeItemData GetEquipCostume(CostumeType type)
    {
        foreach (var invItem in _myEquipCostumeList)
        {
            CostumeItemData data = GameItemTable.Instance.GetItemData(invItem.id) as CostumeItemData;

            if (data != null && data.costumeType == type)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// 보유 중의상 목록에서 획득
    /// </summary>
    public List<InventoryItem> GetEquipCostumeItemInMyList(int itemId)
    {
        // Null when nothing is equipped, otherwise a possibly empty list of the equipped entries
        // with this item id.
        if (_myEquipCostumeList == null || _myEquipCostumeList.Count == 0)
        {
            return null;
        }

        return _myEquipCostumeList.FindAll((o) => o.id == itemId);
    }

    /// <summary>
    /// 보유 혹은 장착 여부
    /// </summary>
    public bool IsOwnCostume(int itemId)
    {
        // Owned means present in the inventory or currently equipped.
        if (MaldivesInventory.IsOwnItem(itemId) || IsEquipCostume(itemId))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 세트의상 구매 여부
    /// </summary>
    public bool IsCompleteSetCostume(List<CostumeItemData> setItems)
    {
        // Null entries are skipped, so a list of only nulls counts as complete; a null or empty
        // list does not.
        if (setItems == null || setItems.Count == 0)
        {
            return false;
        }

        foreach (CostumeItemData cosItem in setItems)
        {
            if (cosItem != null)
            {
                if (IsOwnCostume(cosItem.itemID) == false)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// type 별 의상
    /// </summary>
    public List<CostumeItemData> GetCostumeItemDataByType(CostumeType type)
    {
        // Inactive costumes are listed only if the player owns one. Returns null rather than an
        // empty list when nothing matches, and GetMyCostumeItemDataByType relies on that.
        List<CostumeItemData> targetItems = new List<CostumeItemData>();
        List<CostumeItemData> list = GameItemTable.Instance.GetCostumeList();

        foreach (var item in list)
        {
            if (item.costumeType != type)
            {
                continue;
            }

            if (item.IsActive == false)
            {
                if (MaldivesInventory.IsOwnItem(item.itemID) == false)
                {
                    continue;
                }
            }

            targetItems.Add(item);
        }

        if (targetItems.Count == 0)
        {
            return null;
        }

        return targetItems;
    }

    public List<CostumeItemData> GetMyCostumeItemDataByType(CostumeType _type)
    {
        // Keeps costumes of the type that have at least one inventory copy. The result list is
        // created only on the first match, so null means none.
        List<CostumeItemData> items = GetCostumeItemDataByType(_type);
        List<CostumeItemData> myitems = null;

        if (items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                List<InventoryItem> itemInMy = GetCostumeItemsInMyList(items[i].itemID);

                if (itemInMy.Count > 0)
                {
                    if (myitems == null)
                    {
                        myitems = new List<CostumeItemData>();
                    }
                    myitems.Add(items[i]);
                }
            }
        }

        return myitems;
    }

    /// <summary>
    /// 보유 중의상 목록에서 획득
    /// </summary>
    public List<InventoryItem> GetCostumeItemsInMyList(int itemId)
    {
        // Never null. Inventory entries with the id that are not InventoryItem are left out.
        List<InventoryItem> ownItems = new List<InventoryItem>();
        List<GameItem> inventoryItems = MaldivesInventory.FindAll(itemId);

        if (inventoryItems != null && inventoryItems.Count > 0)
        {
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                InventoryItem item = inventoryItems[i] as InventoryItem;

                if (item == null)
                {
                    continue;
                }

                ownItems.Add(item);
            }
        }
        return ownItems;
    }

    /// <summary>
    /// TP로 구매할 수 있는 의상
    /// </summary>
    public List<CostumeItemData> GetPurchasableCostumesWithTP()
    {
        // A costume is listed when the achievement named by its achievementID has been rewarded;
        // null table entries are skipped.
        List<CostumeItemData> list = new List<CostumeItemData>();
        List<CostumeItemData> items = GameItemTable.Instance.GetCostumeList();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
            {
                continue;
            }

            if (MonoSingleton<AchievementManager>.instance.IsRewarded(items[i].achievementID))
            {
                list.Add(items[i]);
            }
        }

        return list;
    }

    /// <summary>
    /// 의상 장착- 아이템 돌려주기
    /// </summary>
    public void RequestItemEquip(int itemId, PurchaseCallback equipSuccess = null)
    {
        // Equips the first inventory copy of the item id. Does nothing when the item is not owned
        // or is not a costume.
        InventoryItem item = MaldivesInventory.Find(itemId) as InventoryItem;
        if (null == item) return;

        CostumeItemData costume = GameItemTable.Instance.GetItemData(itemId) as CostumeItemData;
        if (null == costume) return;

        RequestItemEquip(item.sn, (short)costume.costumeType, equipSuccess);
    }

    /// <summary>
    /// 의상 구매(구매 팝업이 뜨고 모든 처리를 완료한다.)
    /// </summary>
    public void RequestBuyCostumeItem(int productID, PurchaseCallback purchase = null, UIPopupActivity.OnClickAction reconfirm = null)
    {
        // CheckBuyItem also stores the price and the reconfirm action as the pending exchange.
        // When the check fails, nothing is sent.
        if (CheckBuyItem(productID, true, reconfirm) == false)
        {
            return;
        }
       
        SendBuyItem(productID, purchase);
    }

    /// <summary>
    /// 장착중인 의상 정보를 통해 적용
    /// </summary>
    public static void ApplyCostumes(Character target, List<InventoryItem> costumeList)
    {
        // Builds one full part-name array and equips it in a single call. A null target, a null or
        // empty list, or a list with no costume data does nothing.
        if (target == null || costumeList == null || costumeList.Count == 0)
        {
            return;
        }

        List<CostumeItemData> costumes = GetCostumeItemData(costumeList);

        if (costumes == null || costumes.Count == 0)
        {
            return;
        }

        // item
        string[] parts = target.GetPartsNames();

        // body
        string bodyShapeName = GetBodyShapeName(costumeList);

        // Accessory, mustache, BodyPaint and Tatto parts are reset first, so an outfit without
        // them does not keep the previous ones. Other part types keep their current name unless a
        // costume sets them.
        PartsAsset.ResetPartsName(ref parts, CostumeType.Accessories);
        PartsAsset.ResetPartsName(ref parts, CostumeType.MUSTACHE);
        PartsAsset.ResetPartsName(ref parts, CostumeType.BodyPaint);
        PartsAsset.ResetPartsName(ref parts, CostumeType.Tatto);

        // Costumes are written in list order, so a later entry of the same type overwrites an
        // earlier one. Each costume's new mark is also reset.
        for (int i = 0; i < costumes.Count; i++)
        {           
            PartsAsset.SetPartsName(ref parts, costumes[i].costumeType, costumes[i].partsName);
            costumes[i].ResetNewCostume();
        }

        // The body shape comes from the first listed item whose face dependency info has a
        // non-empty shape name; it is null when no item has one.
        target.Equip(parts, bodyShapeName);

        // Item options are rebuilt from the inventory entries after the parts are equipped.
        if (target.costumeOption != null)
        {
            target.costumeOption.BuildItemOptions(costumeList);
        }
    }

    /// <summary>
    /// Posts the face and its chosen hair, mustache and accessory ids to FaceInfo/UpdateFaceInfo.
    /// </summary>
    private void SendDependencyData(JsonData input, int faceID)
    {
        TelteRexController.Instance.SendPacket("FaceInfo/UpdateFaceInfo", input, (result, req, ack) =>
        {
            if (result.isSuccess)
            {               
            }
        });
    }

    /// <summary>
    /// Hair, mustache and accessories are the costume types that depend on the equipped face.
    /// </summary>
    private bool isDependencyItemType( CostumeType type )
    {
        return ( type == CostumeType.MUSTACHE || type == CostumeType.Accessories || type == CostumeType.HAIR);
    }

    /// <summary>
    /// Handles every part slot whose current part is hair, mustache or accessory. For each, it
    /// picks the item to show with the given face, writes that item's part name into parts, records
    /// it in determineFaceDependencyInfo, and then sends the choices to the server. baseData is the
    /// table's default set for the face; data is the server-side choice set and may be null. A face
    /// with no table data changes nothing.
    /// </summary>
    private void ApplyFaceItemDependency(ref string[] parts, int faceItemID)
    {
        FaceDependencyData data = GameItemManager.instance.GetFaceDependencyInfo(faceItemID);
        FaceDependencyData baseData = CostumeItemTable.Instance.GetFaceDependencyInfo(faceItemID);

        if (baseData == null)
        {
            return;
        }

        // The face id is recorded before the loop. The default*ID fields are written only for
        // types that resolve to an owned item.
        determineFaceDependencyInfo.faceItemID = faceItemID;
        JsonData sendData = new JsonData();

        sendData["FACE_ITEM_ID"]        = faceItemID;

        for (int i = 0; i < parts.Length; i++)
        {
            PartsData partsData = PartsAsset.instance[parts[i]];
            GameItem item = null;

            if (partsData == null)
            {
                continue;
            }

            // The type comes from the part currently in the slot, looked up in PartsAsset. Part
            // names that PartsAsset does not know are skipped.
            CostumeType type = (CostumeType)partsData.Type;

            if (isDependencyItemType(type))
            {
                var baseValue = (baseData as FaceDependencyData)[type];

                if (baseValue == null)
                {
                    continue;
                }

                var dependencyValue = data == null ? null : data[type];

                // A stored non-zero choice wins if it is owned, with the table default as
                // fallback. Example: face default hair 200 and stored hair 250. Owning 250 shows
                // 250; owning only 200 shows 200; owning neither leaves the slot as it was.
                if (dependencyValue != null && dependencyValue != 0)
                {
                    //find in mylist.
                    item = MaldivesInventory.Find(dependencyValue.Value);

                    if( item == null)
                    {
                        item = MaldivesInventory.Find( baseValue.Value );
                    }
                }
                else
                {
                    item = MaldivesInventory.Find(baseValue.Value);
                }                
            }
            else
            {
                //no processing
                continue;
            }

            if (item != null)
            {
                var costumeItemData = GameItemTable.Instance.GetItemData(item.id) as CostumeItemData;
                parts[i] = costumeItemData.partsName;

                switch (costumeItemData.costumeType)
                {
                    case CostumeType.MUSTACHE:
                        determineFaceDependencyInfo.defaultMustacheID = item.id;
                        sendData["MUSTACHE_ITEM_ID"] = item.id;
                        break;

                    case CostumeType.Accessories:
                        determineFaceDependencyInfo.defaultAccID = item.id;
                        sendData["ACC_ITEM_ID"] = item.id;
                        break;

                    case CostumeType.HAIR:
                        determineFaceDependencyInfo.defaultHairID = item.id;
                        sendData["HAIR_ITEM_ID"] = item.id;
                        break;
                }
            }
        }

        SendDependencyData(sendData, faceItemID);
    }

    public void ApplyCostume(Character target, InventoryItem costumeItem)
    {
        // Resolves the inventory entry to its costume data; entries without costume data do
        // nothing.
        CostumeItemData costumeItemData = GameItemTable.Instance.GetItemData(costumeItem.id) as CostumeItemData;

        if (costumeItemData == null)
        {
            return;
        }

        ApplyCostume(target, costumeItemData);
    }

    /// <summary>
    /// A costume with dependencyID 0 fits any face. Otherwise an equipped FaceItem with exactly
    /// that item id must be present. Example: dependencyID 100 passes only while face 100 is in the
    /// equipped list.
    /// </summary>
    private bool CheckApplyCostume( CostumeItemData dest )
    {
        if (dest.dependencyID == 0)
        {
            return true;
        }

        for (int i = 0; i < _myEquipCostumeList.Count; i++)
        {
            CostumeItemData data = GameItemTable.Instance.GetItemData(_myEquipCostumeList[i].id) as CostumeItemData;

            if (data != null && data.costumeType == CostumeType.FaceItem && data.itemID == dest.dependencyID)
            {
                return true;
            }
        }

        return false;
    }
    public void ApplyCostume(Character target, CostumeItemData costumeItemData)
    {
        if (costumeItemData == null)
        {
            return;
        }

        // Hair, mustache or accessories tied to a face other than the equipped one are not drawn.
        if (isDependencyItemType(costumeItemData.costumeType) && CheckApplyCostume(costumeItemData) == false)
        {
            return;
        }

        string[] parts = target.GetPartsNames();
        PartsAsset.SetPartsName(ref parts, costumeItemData.costumeType, costumeItemData.partsName);

        // body
        bool isFaceItem = costumeItemData.costumeType == CostumeType.FaceItem;
        string bodyShapeName = null;

        // A face writes its dependent parts into the same array before the single Equip call and
        // supplies the body shape. For other costumes, the shape passed is null.
        if (isFaceItem)
        {
            ApplyFaceItemDependency(ref parts, costumeItemData.itemID);
            bodyShapeName = GetBodyShapeName(costumeItemData.itemID);
        }

        target.Equip(parts, bodyShapeName);
    }

    /// <summary>
    /// Returns the first non-empty shape name among the items, in list order.
    /// </summary>
    private static string GetBodyShapeName(List<InventoryItem> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            InventoryItem costume = items[i];
            string bodyShapeName = GetBodyShapeName(costume.id);

            if (false == string.IsNullOrEmpty(bodyShapeName))
            {
                return bodyShapeName;
            }
        }

        return null;
    }

    /// <summary>
    /// Shape animation name from the face dependency table; null for items with no dependency
    /// entry.
    /// </summary>
    public static string GetBodyShapeName(int itemId)
    {
        FaceDependencyData faceData = CostumeItemTable.Instance.GetFaceDependencyInfo(itemId);
        return faceData == null ? null : faceData.shapeAnimName;
    }

    public void ApplyMyEquipCostume()
    {
        ApplyCostumes(GameManager.player, _myEquipCostumeList);
    }

    /// <summary>
    /// True when the item id equals the ConstantTable default for its costume type, for example a
    /// HAIR item whose id equals DEFAULT_HAIR_ITEM.
    /// </summary>
    public bool isDefaultCostume(CostumeItemData item)
    {
        if (null == item)
        {
            return false;
        }

        if (GetDefaultCostumeID(item.costumeType) == item.itemID)
        {
            return true;
        }

        return false;
    }

    private bool IsDefaultFaceDependencyItem(CostumeItemData item)
    {
        //요구되는 옷인지 확인
        FaceDependencyData data = CostumeItemTable.Instance.GetFaceDependencyInfo(item.dependencyID);

        if (data != null)
        {
            int? value = data[item.costumeType];

            if (value != null && value == item.itemID)
            {
                return true;
            }
        }

        return false;
    }

    #region RandomCostume
    /// <summary>
    /// Outfits and glove ids built on first read and shared by all callers; the properties below
    /// fill them.
    /// </summary>
    static List<InventoryItem> _DefaultCostumes = null;
    static List<InventoryItem> _ConanCostumes   = null;
    static int? _DefaultGearItemId              = null;
    static int? _ConanGearItemId                = null;

    static List<InventoryItem> defaultCostumes
    {
        get { if (_DefaultCostumes == null) InitDefaultCostume(); return _DefaultCostumes; }
        set { _DefaultCostumes = value; }
    }

    static List<InventoryItem> conanCostumes
    {
        get { if (_ConanCostumes == null) InitConanCostume(); return _ConanCostumes; }
        set { _ConanCostumes = value; }
    }

    /// <summary>
    /// Reading this while unset runs InitDefaultCostume, which also rebuilds defaultCostumes.
    /// </summary>
    static int defaultGearItemId
    {
        get { if (_DefaultGearItemId == null) InitDefaultCostume(); return _DefaultGearItemId.Value; }
        set { _DefaultGearItemId = value; }
    }

    static int conanGearItemId
    {
        get { if (_ConanGearItemId == null) InitConanCostume(); return _ConanGearItemId.Value; }
        set { _ConanGearItemId = value; }
    }

    /// <summary>
    /// 랜덤으로 착용할 얼굴을 선택하고 종속된 아이템까지 착용시킨다. 하체의상은 변경하지 않음(캐릭터 기본 아이템으로)
    /// </summary>
    public static List<InventoryItem> GetRandomCostumes()
    {
        // Picks a random face. Returns null when the table gives none or the face has no
        // dependency info.
        CostumeItemTable table = CostumeItemTable.Instance;

        CostumeItemData randomFace = table.GetRandomItem(CostumeType.FaceItem);

        if (randomFace == null)
        {
            return null;
        }

        // 얼굴 기준 종속관계 의상을 찾는다.
        FaceDependencyData dependencies = CostumeItemTable.Instance.GetFaceDependencyInfo(randomFace.itemID);

        if (dependencies == null)
        {
            return null;
        }

        // 랜덤으로 선정된 얼굴과 종속 의상 등록
        List<InventoryItem> newCostumes = new List<InventoryItem>();
        // Adds the face first, then its default hair, mustache and accessory.
        // AddDefaultCostumeItem drops ids without table data, so the list can be shorter.
        AddDefaultCostumeItem(newCostumes, randomFace.itemID);
        AddDefaultCostumeItem(newCostumes, dependencies.defaultHairID   );
        AddDefaultCostumeItem(newCostumes, dependencies.defaultMustacheID);
        AddDefaultCostumeItem(newCostumes, dependencies.defaultAccID    );

        // 랜덤으로 착용시킬 근육을 결정한다.
        CostumeType[] types = new CostumeType[] { CostumeType.Shirt, CostumeType.Trunks, CostumeType.Shoe };

        // Shirt, trunks and shoes are each picked at random, and a type with no item is left out.
        // Belt, BodyPaint and glove are not part of the result.
        foreach (var type in types)
        {
            CostumeItemData randomCostume = table.GetRandomItem(type);

            if(randomCostume != null)
            AddDefaultCostumeItem(newCostumes, randomCostume.itemID);
        }
            
        return newCostumes;
    }

    /// <summary>
    /// faceItemID에서 종속적요소가 있다. Default 근육착용
    /// </summary>
    public static List<InventoryItem> GetDefaultCostumes(int faceItemId)
    {
        // Adds the face and its default hair, mustache and accessory, then the ConstantTable
        // defaults for shirt, trunks, shoes and BodyPaint.
        List<InventoryItem> costumes = new List<InventoryItem>();

        // 얼굴 기준 종속관계 의상을 찾는다.
        FaceDependencyData dependencies = CostumeItemTable.Instance.GetFaceDependencyInfo(faceItemId);

        // Null when the face has no dependency info, which ApplyDefaultCostumes(Character,int)
        // treats as nothing to apply.
        if (dependencies == null)
        {
            return null;
        }

        AddDefaultCostumeItem(costumes, faceItemId);
        AddDefaultCostumeItem(costumes, dependencies.defaultHairID);
        AddDefaultCostumeItem(costumes, dependencies.defaultMustacheID);
        AddDefaultCostumeItem(costumes, dependencies.defaultAccID);
        AddDefaultCostumeItem(costumes, GetDefaultCostumeID(CostumeType.Shirt));
        AddDefaultCostumeItem(costumes, GetDefaultCostumeID(CostumeType.Trunks));
        AddDefaultCostumeItem(costumes, GetDefaultCostumeID(CostumeType.Shoe));
        AddDefaultCostumeItem(costumes, GetDefaultCostumeID(CostumeType.BodyPaint));

        return costumes;
    }

    //Default 착용
    public static List<InventoryItem> GetConanCostumes()
    {
        // Fixed outfit of eight ConstantTable ids: face, accessory, hair, mustache, shirt, trunks,
        // shoes and belt. ApplyConanGlove handles the glove.
        List<InventoryItem> costumes = new List<InventoryItem>();

        AddDefaultCostumeItem(costumes, (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_FACE_ITEM]);
        AddDefaultCostumeItem(costumes, (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_ACC_ITEM]);
        AddDefaultCostumeItem(costumes, (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_HAIR_ITEM]);
        AddDefaultCostumeItem(costumes, (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_MUSTACHE_ITEM]);
        AddDefaultCostumeItem(costumes, (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_SHIRT_ITEM]);
        AddDefaultCostumeItem(costumes, (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_TRUNKS_ITEM]);
        AddDefaultCostumeItem(costumes, (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_SHOE_ITEM]);
        AddDefaultCostumeItem(costumes, (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_BELT_ITEM]);

        return costumes;
    }

    /// <summary>
    /// The defaultCostumes getter already runs InitDefaultCostume when the cache is empty. If the
    /// default face has no dependency info, the cache stays null and each read tries again. In that
    /// case ApplyCostumes does nothing, but the glove is still applied.
    /// </summary>
    public static void ApplyDefaultCostumes(Character target)
    {
        if (defaultCostumes == null)
        {
            InitDefaultCostume();
        }

        ApplyCostumes(target, defaultCostumes);
        ApplyGlove(target, defaultGearItemId);
    }

    /// <summary>
    /// Same pattern for the Conan outfit, whose list is never null once built.
    /// </summary>
    public static void ApplyConanCostumes(Character target)
    {
        if (conanCostumes == null)
        {
            InitConanCostume();
        }

        ApplyCostumes(target, conanCostumes);
        ApplyConanGlove(target);
    }

    public static void ApplyConanGlove(Character target)
    {
        ApplyGlove(target, conanGearItemId);
    }

    /// <summary>
    /// Built for the given face on each call, not cached. Nothing is applied, glove included, when
    /// the face has no dependency data.
    /// </summary>
    public static void ApplyDefaultCostumes(Character target, int faceItemId)
    {
        List<InventoryItem> newCostumes = GetDefaultCostumes(faceItemId);

        if (newCostumes == null || newCostumes.Count == 0)
        {
            return;
        }

        ApplyCostumes(target, newCostumes);
        ApplyGlove(target, defaultGearItemId);
    }

    static void InitDefaultCostume()
    {
        int dafaultFaceID = GetDefaultCostumeID(CostumeType.FaceItem);
        defaultCostumes = GetDefaultCostumes(dafaultFaceID);
        defaultGearItemId = GetDefaultCostumeID(CostumeType.Glove);
    }

    static void InitConanCostume()
    {
        conanCostumes = GetConanCostumes();
        conanGearItemId = (int)ConstantTable.Items[ConstantsType.DEFAULT_CONAN_GEAR_ITEM];
    }

    /// <summary>
    /// Adds a minimal InventoryItem with only the item id and ItemValue 0, which is enough for
    /// ApplyCostumes to resolve its costume data; its sn is left at the default. Ids unknown to
    /// GameItemTable are skipped.
    /// </summary>
    static void AddDefaultCostumeItem(List<InventoryItem> items, int itemId)
    {
        GameItemData data = GameItemTable.Instance.GetItemData(itemId);

        if (null == data)
        {
            return;
        }

        InventoryItem item = new InventoryItem();
        item.id = itemId;
        item.ItemValue = 0;

        items.Add(item);
    }

    
    #endregion

    #endregion

    #region 장비 관련

    /// <summary>
    /// Comparison for List.Sort: higher rarity first, then higher level, then higher item id, then
    /// lower sn. Example: rarity 5 comes before rarity 3; at equal rarity, level 10 comes before
    /// level 7; when all else is equal, sn 11 comes before sn 42. Items without gear data compare
    /// as equal.
    /// </summary>
    public static int Sort(GearItem a, GearItem b)
    {
        GearItemData aGear = GameItemTable.Instance.GetItemData(a.id) as GearItemData;
        GearItemData bGear = GameItemTable.Instance.GetItemData(b.id) as GearItemData;

        if (aGear == null || bGear == null)
        {
            return 0;
        }

        if (aGear.rarity != bGear.rarity)
        {
            return bGear.rarity.CompareTo(aGear.rarity);
        }

        if (a.level != b.level)
        {
            return b.level.CompareTo(a.level);
        }

        if (a.id != b.id)
        {
            return b.id.CompareTo(a.id);
        }

        return a.sn.CompareTo(b.sn);
    }

    /// <summary>
    /// Same order as Sort, for GameItem lists; the level step casts both items to GearItem.
    /// </summary>
    public static int SortGlove(GameItem a, GameItem b)
    {
        GearItem glove1 = a as GearItem;
        GearItem glove2 = b as GearItem;

        GearItemData aGear = GameItemTable.Instance.GetItemData(a.id) as GearItemData;
        GearItemData bGear = GameItemTable.Instance.GetItemData(b.id) as GearItemData;

        if (aGear == null || bGear == null)
        {
            return 0;
        }

        if (aGear.rarity != bGear.rarity)
        {
            return bGear.rarity.CompareTo(aGear.rarity);
        }

        if (glove1.level != glove2.level)
        {
            return glove2.level.CompareTo(glove1.level);
        }

        if (a.id != b.id)
        {
            return b.id.CompareTo(a.id);
        }

        return a.sn.CompareTo(b.sn);
    }

    /// <summary>
    /// True when the level is at or above the current upgrade cap from CommonLogicFunc; false for
    /// null.
    /// </summary>
    public static bool IsMaxLevel(GearItem glove)
    {
        if (null == glove)
        {
            return false;
        }

        return glove.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove) ? true : false;
    }

    //메인 글러브를 반환하다.
    public GearItem GetMainGlove()
    {
        // Mode-aware main glove. Replay modes use the replay's glove when it has one. Photo-match
        // wait mode with a borrowed character uses the inventory gear matching the Conan gear id,
        // and photo-match fight mode with a borrowed character uses PhotoMatchManager's glove. Any
        // other case, or a null from those sources, falls back to _myEquipGloveItem.
        if (GameManager.instance.curGameMode != null)
        {
            if (GameManager.instance.curGameMode.ModeId == GameType.ReplayWaitMode || GameManager.instance.curGameMode.ModeId == GameType.ReplayFightMode)
            {
                var glove = ReplayService.GetPlayerMainGlove(); //ReplayHack

                if (glove != null)
                {
                    return glove;
                }
            }
        }

        if (GameManager.instance.curGameMode != null && GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchWaitMode)
        {
            if (MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter == false)
            {
                var glove = GetGearItem(conanGearItemId);

                if (glove != null)
                {
                    return glove;
                }
            }
        }
        else if (GameManager.instance.curGameMode != null && GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchFightMode)
        {
            if (MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter == false)
            {
                var glove = MonoSingleton<PhotoMatchManager>.instance.GetPlayerMainGlove();

                if (glove != null)
                {
                    return glove;
                }
            }
        }

        return _myEquipGloveItem;
    }

    /// <summary>
    /// Returns the slot whose GloveSn equals the main glove's sn, or null when none does. Needs
    /// _myEquipGloveItem to be set.
    /// </summary>
    public GearSlotItem GetMainGlove_Slot()
    {
        foreach (var slotInfo in _myGearSlotItems)
        {
            if (slotInfo.Value.GloveSn == _myEquipGloveItem.sn)
            {
                return slotInfo.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// First inventory match for the item id; the as-cast gives null when that match is not gear.
    /// </summary>
    public GearItem GetGearItem(int itemId)
    {
        return MaldivesInventory.Find(itemId) as GearItem;
    }

    /// <summary>
    /// Calls find_result once for every inventory gear item that has a SPECIAL_ATTACK option whose
    /// Param equals the skill id as text. It passes the item id rather than the sn. Does nothing
    /// when the inventory is unavailable or has no gear list.
    /// </summary>
    private void FindGloveIdBySkillId(int skill_id, System.Action<int> find_result)
    {
        if (!MaldivesInventory.Available)
        {
            return;
        }

        List<GameItem> glove_list = MaldivesInventory.GetItems(Evdebex.GameItem.GameItemCategory.GEAR);

        if (glove_list == null)
        {
            return;
        }

        for (int i = 0; i < glove_list.Count; i++)
        {
            GearItem glove = glove_list[i] as GearItem;

            if (glove == null)
            {
                continue;
            }

            GearOption exist_op_skill_id = glove.Options.Find(option =>
            {
                if (option == null)
                {
                    return false;
                }

                return option.Type == GearOptionType.SPECIAL_ATTACK && option.Param == skill_id.ToString();
            });

            if (exist_op_skill_id != null && find_result != null)
            {
                find_result(glove.id);
            }
        }
    }

    /// <summary>
    /// Returns null when no glove matched. Otherwise each reported item id is turned back into a
    /// gear item through GetGearItem.
    /// </summary>
    public List<GearItem> GetGearItemInFromSkillID(int skill_id)
    {
        List<GearItem> gloveList = null;
        FindGloveIdBySkillId(skill_id, (int glove_id) => 
        {
            if (gloveList == null)
            {
                gloveList = new List<GearItem>();
            }

            gloveList.Add(MonoSingleton<GameItemManager>.instance.GetGearItem(glove_id));
        });

        return gloveList;
    }

    /// <summary>
    /// Gear inventory lookup by sn; null when the item is missing or is not a GearItem.
    /// </summary>
    public GearItem GetGearItemFromSn(long sn)
    {
        return MaldivesInventory.GetItem(GameItemCategory.GEAR, sn) as GearItem;
    }

    /// <summary>
    /// False for null gear, gear without data, or gear flagged disableEquip. Armor whose main
    /// option is ABILITY_LEVEL_HP or ABILITY_LEVEL_TRUSS needs the player level to reach the
    /// matching ConstantTable level: with a required level of 10, level 9 gives false and level 10
    /// gives true. Everything else is equippable.
    /// </summary>
    public bool CanEquip( GearItem gear )
    {
        if( gear == null )
        {
            return false;
        }
            
        var gearData = gear.GetItemData<GearItemData>();
        if ( gearData == null || gearData.disableEquip ) 
        {
            return false;
        }

        int lv = MonoSingleton<PCDataManager>.instance.level;

        switch (gearData.gearItemType)
        {
            case GearItemType.ARMOR:
                switch( gearData.mainOptionType )
                {
                    case MainOptionType.ABILITY_LEVEL_HP:
                    
                        int l1 = (int)ConstantTable.Items[ConstantsType.START_OPEN_ARMOR_LEVEL_RARE_HP];
                        return lv >= l1;

                    case MainOptionType.ABILITY_LEVEL_TRUSS:

                        int l2 = (int)ConstantTable.Items[ConstantsType.START_OPEN_ARMOR_LEVEL_RARE_TRUSS];
                        return lv >= l2;
                }
            break;
        }

        return true;
    }

    /// <summary>
    /// One entry per sn in the same order, with null for sns not in the gear inventory. Returns
    /// null only for a null input.
    /// </summary>
    public List<GearItem> GetGloveListFromSn(List<long> snList)
    {
        if (snList == null)
        {
            return null;
        }

        List<GearItem> gloveItemList = new List<GearItem>();

        for (int i = 0; i < snList.Count; i++)
        {
            gloveItemList.Add(GetGearItemFromSn(snList[i]));
        }

        return gloveItemList;
    }

    /// <summary>
    /// Takes in a changed gear object. It becomes the main glove when the sn matches, and gear
    /// options are reapplied when that sn sits in any slot. Slots hold sns, so they need no change.
    /// </summary>
    public void RefreshGearItem(GearItem refreshGearItem)
    {
        if (_myEquipGloveItem.sn == refreshGearItem.sn)
        {
            _myEquipGloveItem = refreshGearItem;
        }

        if (IsEquip(refreshGearItem))
        {
            RefreshGearOptions();
        }
    }

    // 지정된 볼트 사용
    public void RequestGearUpgrade(long itemSn, List<long> materialItemSn, string priceType, PurchaseCallbackArg1 sucessAction)
    {
        // Validates locally before any request. The level and a clone are captured first so the
        // popup has the pre-upgrade state to compare with. sucessAction is called without a null
        // check and only on success. Example: level 5 before and 6 after sets IS_LEVELUP true; 5
        // before and 5 after sets it false.
        if (!CheckGloveLevelUp(itemSn, materialItemSn))
        {
            return;
        }

        int prevLevel = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(itemSn).level;
        GearItem prevGlove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(itemSn).Clone();

        GameItemService.RequestGearUpgrade(itemSn, materialItemSn, priceType, (result, resultGear) =>
        {
            if (result.isSuccess)
            {
                RefreshGearItem(resultGear);
                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();

                Intent it = new Intent();
                it["ISSUCCESS"] = true;
                it["ITEM"] = resultGear;
                it["PREV_ITEM"] = prevGlove;
                it["IS_LEVELUP"] = resultGear.level > prevLevel;
                sucessAction(it);
            }
        });
    }

    public delegate void OnCheckGearPremiumCount(int exclusiveCount, int omegaCount);

    // 슬롯 장비 변경
    public void RequestEquipGearSlot(byte slotIdx, long gloveSn, GameItemService.OnEquipGearSlot result)
    {
        // A change reported for slot 2 is treated as the main glove: that glove is looked up,
        // stored and drawn on the player. Every successful change then goes through UpdateSlot,
        // which refreshes branded items and gear options. The caller's callback runs on success
        // and failure alike.
        GameItemService.EquipGearSlot(slotIdx, gloveSn, (update_result, changedSlot) =>
        {
            if (update_result.isSuccess)
            {
                bool equip_result = changedSlot.SlotIdx == 2;

                if (equip_result)
                {
                    GearItem glove_item = GetGearItemFromSn(changedSlot.GloveSn);

                    if (glove_item != null)
                    {
                        _myEquipGloveItem = glove_item;
                        ApplyGlove(GameManager.player, _myEquipGloveItem);
                    }
                }

                UpdateSlot(changedSlot);
            }

            if (result != null)
            {
                result(update_result, changedSlot);
            }
        });
    }

    // 장비 슬롯 장비 해제
    public void RequestReleaseGloveSlot(byte slotIdx, GameItemService.OnReleaseGloveSlot result)
    {
        // On success only the slot entry is replaced; the main glove reference is not changed
        // here. The callback runs on both outcomes.
        GameItemService.ReleaseGloveSlot(slotIdx, (update_result, changedSlot) =>
        {
            if (update_result.isSuccess)
            {
                UpdateSlot(changedSlot);
            }

            if (result != null)
            {
                result(update_result, changedSlot);
            }
        });
    }

    // 등급업
    public void RequestGearGradeUp(long target, GameItemService.OnGearGradeUp callback)
    {
        // On success, if the old sn was slotted, every slot holding it is pointed at the returned
        // gear's sn through UpdateSlot(long,long). That call also swaps and redraws the main glove
        // when needed. The callback runs on both outcomes.
        GameItemService.RequestGearGradeUp(target, (result, resultGear) =>
        {
            if (result.isSuccess)
            {
                bool isUpdateSlots = (IsEquipGear(target));

                if (isUpdateSlots && null != resultGear)
                {
                    UpdateSlot(target, resultGear.sn);
                }
            }

            if (null != callback)
            {
                callback(result, resultGear);
            }
            
        });
    }

    /// <summary>
    /// Stores the changed slot (the indexer adds or replaces), hands all slots to the inventory's
    /// RefreshEquipBrandItems, then reapplies gear options.
    /// </summary>
    private void UpdateSlot(GearSlotItem slot)
    {
        _myGearSlotItems[slot.SlotIdx] = slot;

        List<GearSlotItem> slotList = new List<GearSlotItem>();
        foreach (GearSlotItem v in _myGearSlotItems.Values)
        {
            slotList.Add(v);
        }

        MaldivesInventory.Instance.RefreshEquipBrandItems(slotList);

        //고글락스(앵콜) 옵션 적용
        RefreshGearOptions();
    }

    /// <summary>
    /// Same refresh, without changing any slot.
    /// </summary>
    public void UpdateSlot()
    {
        List<GearSlotItem> slotList = new List<GearSlotItem>();
        foreach (GearSlotItem v in _myGearSlotItems.Values)
        {
            slotList.Add(v);
        }

        MaldivesInventory.Instance.RefreshEquipBrandItems(slotList);

        //고글락스(앵콜) 옵션 적용
        RefreshGearOptions();
    }

    /// <summary>
    /// Rewrites in place every slot that holds sn from so that it holds to. Example: main glove 500
    /// graded up into 700. Slots holding 500 now hold 700, and the main glove becomes inventory
    /// item 700 and is redrawn. Gear options are refreshed only when some slot changed.
    /// </summary>
    private void UpdateSlot(long from, long to)
    {
        bool change = false;

        foreach (var slotPair in _myGearSlotItems)
        {
            if (slotPair.Value.GloveSn == from)
            {
                slotPair.Value.GloveSn = to;
                change = true;
            }
        }

        // 착용중인 글러브일 경우
        if (_myEquipGloveItem != null && _myEquipGloveItem.sn == from)
        {
            var itemToChange = MaldivesInventory.GetItem(GameItemCategory.GEAR, to) as GearItem;
            _myEquipGloveItem = itemToChange;
            ApplyGlove(GameManager.player, itemToChange);
        }

        if (change)
        {
            RefreshGearOptions();
        }
    }

    /// <summary>
    /// Forwards the sale. Nothing local is updated here, and the callback runs only when one is
    /// given.
    /// </summary>
    public void RequestGearSell(List<long> gearSnList, GameItemService.OnGearSell result)
    {
        GameItemService.GearSell(gearSnList, (update_result) =>
        {
            if (result != null)
            {
                result(update_result);
            }
        });
    }

    /// <summary>
    /// Forwards the decomposition the same way.
    /// </summary>
    public void RequestGearDecomposition(List<long> gearSnList, GameItemService.OnGearDecomposition result)
    {
        GameItemService.GearDecomposition(gearSnList, (update_result) =>
        {
            if (result != null)
            {
                result(update_result);
            }
        });
    }

    /// <summary>
    /// Returns the gear used for options. Replay modes and borrowed photo-match characters use
    /// their own gear list when the mode supplies one. Otherwise it returns the gear found in each
    /// slot, in dictionary order, skipping empty or unknown sns. Gloves and armor both appear.
    /// </summary>
    public List<GearItem> GetEquipGears()
    {
        if (GameManager.instance.curGameMode != null)
        {
            if (GameManager.instance.curGameMode.ModeId == GameType.ReplayWaitMode || GameManager.instance.curGameMode.ModeId == GameType.ReplayFightMode)
            {
                var equipGears = ReplayService.GetPlayerEquipGears();      //ReplayHack

                if (equipGears != null)
                {
                    return equipGears;
                }
            }
        }

        if (GameManager.instance.curGameMode != null)
        {
            if (GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchWaitMode ||
                GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchFightMode)
            {
                if (MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter == false)
                {
                    var equipGears = MonoSingleton<PhotoMatchManager>.instance.GetPlayerEquipGears();

                    if (equipGears != null)
                    {
                        return equipGears;
                    }
                }
            }
        }

        List<GearItem> results = new List<GearItem>();

        foreach (var slotPair in _myGearSlotItems)
        {
            GearItem item = GetGearItemFromSn(slotPair.Value.GloveSn);

            if (item != null)
            {
                results.Add(item);
            }
        }

        return results;
    }

    /// <summary>
    /// Unlike GetEquipGears, replay and borrowed photo-match modes return their set even when it is
    /// null, with no fallback to PCDataManager.
    /// </summary>
    public OmegaSet GetOmegaSet()
    {
        if (GameManager.instance.curGameMode != null)
        {
            if (GameManager.instance.curGameMode.ModeId == GameType.ReplayWaitMode || GameManager.instance.curGameMode.ModeId == GameType.ReplayFightMode)
            {
                OmegaSet replayOmegaSet = ReplayService.GetPlayerOmegaSet();           //ReplayHack
                return replayOmegaSet;
            }
        }

        if (GameManager.instance.curGameMode != null)
        {
            if (GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchWaitMode ||
                GameManager.instance.curGameMode.ModeId == GameType.PhotoMatchFightMode)
            {
                if (MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter == false)
                {
                    var omegaSet = MonoSingleton<PhotoMatchManager>.instance.GetPlayerOmegaSet();

                    return omegaSet;
                }
            }
        }

        return MonoSingleton<PCDataManager>.instance.omegaSet;
    }

    /// <summary>
    /// Null when the sn is not in the gear inventory or the item has no gear data.
    /// </summary>
    public GearItemData GetGearItemDataFromSn(long sn)
    {
        GearItem item = GetGearItemFromSn(sn);

        if (item == null)
        {
            return null;
        }

        return GameItemTable.Instance.GetItemData(item.id) as GearItemData;
    }

    //장비 교환
    public void RequestGearExchange( long itemSn, long materialItemSn, PurchaseCallbackArg1 requestResult)
    {
        // The target's item id is read before the request, so the sn must exist; the id goes into
        // TARGETID. On success options are refreshed, EQUIP tells whether either sn was the main
        // glove, and needRefreshGloves is set so that the next RequestRefreshGloves fetches the
        // list. requestResult is called only on success, without a null check.
        int itemid = GetGearItemFromSn(itemSn).id;

        GameItemService.RequestGearExchange(itemSn, materialItemSn, (result, combineResult, gloveItem) =>
        {
            if (result.isSuccess)
            {
                Intent it = new Intent();

                RefreshGearOptions();
                
                it["ITEM"] = gloveItem;
                it["EQUIP"] = ((_myEquipGloveItem.sn == materialItemSn) || (_myEquipGloveItem.sn == itemSn));
                it["RESULT"] = combineResult.isSuccess;
                it["TARGETID"] = itemid;

                needRefreshGloves = true;
                requestResult(it);
            }
        });
    }

    /// <summary>
    /// Set after an exchange; RequestRefreshGloves clears it on a successful fetch.
    /// </summary>
    public bool needRefreshGloves = false;

    /// <summary>
    /// Does nothing, callback included, while the flag is false. A failed fetch keeps the flag and
    /// skips the callback.
    /// </summary>
    public void RequestRefreshGloves(System.Action request_Result )
    {
        if (false == needRefreshGloves)
        {
            return;
        }

        GameItemService.RequestGloves( (result, glove_list) =>
        {
            if (result.isSuccess)
            {               
                needRefreshGloves = false;
                request_Result?.Invoke();
            }
        });

    }

    /// <summary>
    /// The stored text under GearNewMark_&lt;sn&gt; defaults to "True", and bool.Parse throws
    /// FormatException for text that is not a boolean. The mark is forced off for unknown gear, the
    /// start glove, any slotted gear, the main glove, and anything above level 1. Example: a
    /// level-1 glove that is not slotted and has no stored key shows as new.
    /// </summary>
    public bool IsNewGearItem( long sn )
    {
        string key = string.Format("GearNewMark_{0}",sn);

        bool      newGearItemSetting = bool.Parse(TelteRex.Util.CommonUtil.GetString(key, true.ToString()));

        GearItem     geartItem = GetGearItemFromSn(sn);

        if (MonoSingleton<GameItemManager>.available == false || geartItem == null) { return false; }	

        if (geartItem.id == ConstantTable.Items[ConstantsType.START_GLOVE])
        {
            newGearItemSetting = false;
        }

        if (MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(sn) != null)
        {
            newGearItemSetting = false;
        }

        GearItem mainGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();

        if (mainGlove != null && sn == mainGlove.sn)
        {
            newGearItemSetting = false;
        }

        if (geartItem.level > 1)
        {
            newGearItemSetting = false;
        }

        return newGearItemSetting;
    }

    /// <summary>
    /// Compares the sn with GetMainGlove, so in replay and borrowed photo-match modes it checks
    /// against that mode's glove.
    /// </summary>
    public bool IsMainGlove(GearItem glove)
    {
        if (glove == null)
        {
            return false;
        }

        GearItem mainGlove = GetMainGlove();
        return (mainGlove != null && mainGlove.sn == glove.sn);
    }

    public bool IsEquip(GearItem item)
    {
        return IsEquipGear(item.sn);
    }

    /// <summary>
    /// Slot membership by sn across all slots, gloves and armor alike.
    /// </summary>
    public bool IsEquipGear(long sn)
    {
        foreach (var v in _myGearSlotItems.Values)
        {
            if (v.GloveSn == sn)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Draws a glove by item id from its own gear data, with no gear-set check. Unknown ids do
    /// nothing.
    /// </summary>
    private static void ApplyGlove(Character target, int itemId)
    {
        GearItemData itemData = GameItemTable.Instance.GetItemData(itemId) as GearItemData;

        if (itemData == null)
        {
            return;
        }

        string[] parts = target.GetPartsNames();
        PartsAsset.SetPartsName(ref parts, CostumeType.Glove, itemData.partsName);

        target.Equip(parts);
    }

    /// <summary>
    /// Only GLOVE gear is drawn. When the character's gear set contains this glove, the set's part
    /// name is used instead of the glove's own.
    /// </summary>
    public void ApplyGlove(Character target, GearItem gloveItem)
    {
        if (gloveItem == null)
        {
            return;
        }

        GearItemData itemData = GameItemTable.Instance.GetItemData(gloveItem.id) as GearItemData;

        if (itemData == null || itemData.gearItemType != GearItemType.GLOVE)
        {
            return;
        }

        string[] parts = target.GetPartsNames();

        string partsName = null;

        GearSetItem gearSetItem = target.GearSet;

        if (gearSetItem != null && gearSetItem.Contains(gloveItem))
        {
            partsName = gearSetItem.SetData.PartsName;
        }
        else
        {
            partsName = itemData.partsName;
        }
        PartsAsset.SetPartsName(ref parts, CostumeType.Glove, partsName);

        target.Equip(parts);
    }

    public void ApplyMyEquipGlove()
    {
        // Draws the mode-aware main glove on the player, then reapplies gear options. A null glove
        // draws nothing, but options still refresh.
        GearItem glove = GetMainGlove();
        ApplyGlove(GameManager.player, glove);

        RefreshGearOptions();
    }

    void RefreshGearOptions()
    {
        //refresh gear option
        var gears = GetEquipGears();
        // Both getters are mode-aware, so in replay and borrowed photo-match modes the player gets
        // that mode's gear and set.
        OmegaSet omegaSet = GetOmegaSet();

        ApplyGearOptions(GameManager.player, gears, omegaSet);
    }

    public void ApplyGearOptions(Character target, List<GearItem> gears, OmegaSet omegaSet)
    {
        // A null target is ignored.
        if (target != null)
        {
            target.ApplyGearOptions(gears, omegaSet);
        }
    }

    /// <summary>
    /// Sort orders with no glove shop type fall back to ALL.
    /// </summary>
    public eGloveShopType GetGloveShopType(UIGloveShopTap.eSortOrder sortOrder)
    {
        eGloveShopType shopType = eGloveShopType.ALL;

        switch (sortOrder)
        {
            case UIGloveShopTap.eSortOrder.GLOVE_MEGAPUNCH: shopType = eGloveShopType.MEGA_PUNCH; break;
            case UIGloveShopTap.eSortOrder.GLOVE_JAB: shopType = eGloveShopType.POWER_JAB; break;
            case UIGloveShopTap.eSortOrder.GLOVE_HOOK: shopType = eGloveShopType.POWER_HOOK; break;
            case UIGloveShopTap.eSortOrder.GLOVE_UPPERCUT: shopType = eGloveShopType.POWER_UPPERCUT; break;
            case UIGloveShopTap.eSortOrder.GLOVE_HP: shopType = eGloveShopType.HP; break;
        }

        return shopType;
    }

    /// <summary>
    /// Sort orders not listed here fall back to ALL.
    /// </summary>
    public eGearManagementType GetGearShopType(eSortOrder sortOrder)
    {
        eGearManagementType shopType = eGearManagementType.ALL;

        switch (sortOrder)
        {
            case eSortOrder.GLOVE_MEGAPUNCH:    shopType = eGearManagementType.MEGA_PUNCH; break;
            case eSortOrder.GLOVE_JAB:          shopType = eGearManagementType.POWER_JAB; break;
            case eSortOrder.GLOVE_HOOK:         shopType = eGearManagementType.POWER_HOOK; break;
            case eSortOrder.GLOVE_UPPERCUT:     shopType = eGearManagementType.POWER_UPPERCUT; break;
            case eSortOrder.ARMOR_HP:           shopType = eGearManagementType.HP; break;
            case eSortOrder.ARMOR_DEF:          shopType = eGearManagementType.DEF; break;
        }

        return shopType;
    }

    #region 새 슬롯 시스템 적용

    public GearItem GetGearItemFromSlotIdx(byte slotIdx)
    {
        GearSlotItem slot = GetGearSlot(slotIdx);

        if (slot == null)
        {
            return null;
        }

        return GetGearItemFromSn(slot.GloveSn);
    }

    public GearSlotItem GetGearSlot(byte slotIndex)
    {
        GearSlotItem item = null;
        // TryGetValue leaves item null for an unknown index.
        _myGearSlotItems.TryGetValue(slotIndex, out item);

        return item;
    }

    public GearSlotItem GetGearSlotItemFromSn(long sn)
    {
        // Returns the first slot holding the sn; null when none does or the map is empty.
        if (_myGearSlotItems == null || _myGearSlotItems.Count == 0)
        {
            return null;
        }

        foreach (var slotPair in _myGearSlotItems)
        {
            if (slotPair.Value.GloveSn == sn)
            {
                return slotPair.Value;
            }
        }

        return null;
    }

    // 방어구만 반환
    public List<GearItem> GetArmor()
    {
        // Scans slot indices 0 to 7 inclusive and keeps only ARMOR. Gloves and empty or unknown
        // slots are skipped.
        List<GearItem> list = new List<GearItem>();

        byte maxIndex = 7;

        for ( byte slotIdx = 0; slotIdx <= maxIndex; slotIdx++ )
        {
            GearItem item = GetGearItemFromSlotIdx( slotIdx );

            if (item == null)
            {
                continue;
            }

            // Glove 는 제외
            GearItemData itemData = item.GetItemData<GearItemData>();

            if (itemData != null && itemData.gearItemType == GearItemType.ARMOR)
            {
                list.Add(item);
            }

            
        }

        return list;
    }

    public int GetGloveCost()
    {
        return GetGloveCost(null);
    }

    /// <summary>
    /// Sums the Rarity of the gear in slots 2 to 4, optionally skipping one slot. Example: rarities
    /// 3, 2 and 1 in slots 2, 3 and 4, with slot 3 excluded, give 3 + 1 = 4. Empty slots add
    /// nothing.
    /// </summary>
    public int GetGloveCost(byte? excludeSlotIndex)
    {
        int toltalCost = 0;

        for (byte i = 2; i <= 4; i++)
        {
            if (excludeSlotIndex != null && i == excludeSlotIndex.Value)
            {
                continue;
            }

            GearItem slotItem = GetGearItemFromSlotIdx(i);

            if (slotItem == null)
            {
                continue;
            }

            toltalCost += slotItem.Rarity;
        }

        return toltalCost;
    }

    public int GetGloveCostMax()
    {
        // The cap that CheckGloveCost compares against.
        return MonoSingleton<PCDataManager>.instance.GloveCost;
    }

    public delegate void OnGearOptionChange(MaldivesResult result, GearItem before, GearItem after);

    public void RequestGearOptionChange(GearItem before, List<int> listOptionID, bool cash, bool onlyValue, OnGearOptionChange result)
    {
        // On success a user action is logged: value-only changes log the item id, and full changes
        // also log the number of options. The changed gear is then taken in through
        // RefreshGearItem, and the current panel gets OnRefreshGearItem. The callback runs on both
        // outcomes, with the before object that was passed in.
        GameItemService.ChangeGearOption(before.sn, listOptionID, cash, onlyValue, (requestResult, resultGear) => {
            if (requestResult.isSuccess)
            {
                LogBase.ActionName log = onlyValue ? LogBase.ActionName.GearOptionValue : LogBase.ActionName.GearOption;
                if (onlyValue)
                {
                    LogManager.instance.UserAction(log, before.id.ToString());
                }
                else
                {
                    LogManager.instance.UserAction(log, before.id.ToString(), listOptionID.Count.ToString());
                }

                RefreshGearItem(resultGear);
                MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnRefreshGearItem", resultGear);
            }

            if (result != null)
            {
                result(requestResult, before, resultGear);
            }
        });
    }

    /// <summary>
    /// Fills option containers from the glove's options, starting at option index 1. Container i is
    /// hidden past the gear's option group count, with no limit when the count is unknown. It shows
    /// the glove option at index i + 1 with its level value when that option exists. For container
    /// 0 only, it shows the table's main option, or a lock when no limit break has been done.
    /// Otherwise it shows the current upgrade cap.
    /// </summary>
    public void SetSubGearOption(GearItem glove, GearItemData gearData, UIGearOptionContainer[] containers)
    {
        int totalGroupCount = Int32.MaxValue;

        if (gearData != null && gearData.OptionGroupIDs != null)
        {
            totalGroupCount = gearData.OptionGroupIDs.Count;
        }

        List<GearOption> glove_option_list = glove != null ? glove.Options : null;
        int curretLimitBreakCount = CommonLogicFunc.GetCurrentLimitBreakCount(glove);

        int currentParamIndex = GloveMainSlotIndex - 1;//메인슬롯의 글러브 옵션은 제외된다.

        // Example with 3 glove options, 4 groups and 4 containers: containers 0 and 1 show options
        // 1 and 2, and containers 2 and 3 show the upgrade cap. With only 2 groups, containers 2
        // and 3 are hidden instead.
        for (int i = 0; i < containers.Length; i++)
        {
            GearOption option = null;

            if (i >= totalGroupCount)
            {
                containers[i].gameObject.SetActive(false);
            }
            else if (glove_option_list != null && currentParamIndex < glove_option_list.Count)
            {
                option = glove_option_list[currentParamIndex];

                var level       = glove.GetOptionLevelIndex(option);
                int optionValue = option.GetValueFromLevelIndex(level);

                containers[i].Set(option, optionValue);
            }
            else if (i == 0)
            {
                option = GearOptionTable.FindOption(gearData, GearOptionGroupType.MAIN);

                if (option != null)
                {
                    containers[i].Set(option);
                }
                else if (curretLimitBreakCount == 0)
                {
                    containers[i].SetLockInvalid();
                }
            }
            else
            {
                containers[i].Set(CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));
            }

            currentParamIndex++;
        }
    }

    /// <summary>
    /// Difference of two stat levels after conversion through GearOptionTable, as display text.
    /// Empty when the value does not increase.
    /// </summary>
    public string GetGloveUpgradeValue(StatType statType, int value, int prev)
    {
        int upgradeValue = GearOptionTable.GetIntervalStatValue(statType, value) - GearOptionTable.GetIntervalStatValue(statType, prev);

        string upgradeValueString = string.Empty;

        if (upgradeValue > 0)
        {
            upgradeValueString = StringTable.Instance.Format("Popup_GlovesUpgradeSuccessGuide_MainOption_AddValue", upgradeValue);
        }
        
        return upgradeValueString;
    }

    /// <summary>
    /// The sprite name is the template with the rarity number filled in.
    /// </summary>
    public void SetRarityImage( UISprite sprite, GearItemData gearData )
    {
        UpdateRarityImage(sprite, gearData, "TCH_CommonGUI_ico_GlovesStar_{0}");
    }

    /// <summary>
    /// Hides the sprite for missing data or a negative rarity; a null sprite does nothing.
    /// </summary>
    public void UpdateRarityImage( UISprite sprite, GearItemData gearData, string stringId )
    {
        if (sprite == null)
        {
            return;
        }

        if (gearData == null || gearData.rarity < 0)
        {
            sprite.cachedGameObject.SetActive(false);
        }
        else
        {
            string spriteName = string.Format(stringId, gearData.rarity);
            sprite.cachedGameObject.SetActive(true);

            sprite.spriteName = spriteName;
            sprite.ResetAspectRatio();
        }
    }

    /// <summary>
    /// Builds per-option differences, target minus equipped. Equipped options go in first with
    /// negated values. Each target option is then added to the entry with the same type and param,
    /// or appended. Options that are null or in group NONE are skipped on both sides. Example: an
    /// equipped option worth 30 and the target's matching option worth 45 give +15. A target-only
    /// option keeps its full value, and an equipped-only option stays negative.
    /// </summary>
    void GetCompareGearItem(GearItem equipedGlove, GearItem targetGlove, GearOptionGroupType type, ref List<GloveCompareResult> compareResult)
    {
        int level = 0;

        if (equipedGlove != null)
        {
            for (int i = 0; i < equipedGlove.Options.Count; i++)
            {
                GearOption option = equipedGlove.Options[i];

                if ((option == null) ||
                    (option.GroupType == GearOptionGroupType.NONE))
                {
                    if (option == null)
                        continue;
                }
                else
                {
                    level = equipedGlove.GetOptionLevelIndex(option);
                    compareResult.Add(new GloveCompareResult(option.Type, option.Param, -option.GetValueFromLevelIndex(level)));
                }
            }
        }

        for (int n = 0; n < targetGlove.Options.Count; n++)
        {
            GearOption gloveOption = targetGlove.Options[n];

            if ((gloveOption == null) || (gloveOption.GroupType == GearOptionGroupType.NONE))
            {
                if (gloveOption == null)
                    continue;
            }

            else
            {
                int index = compareResult.FindIndex(x => x.type == gloveOption.Type && x.paramType.Equals(gloveOption.Param));
                if (index != -1)
                {
                    level = targetGlove.GetOptionLevelIndex(gloveOption);
                    compareResult[index].value = compareResult[index].value + gloveOption.GetValueFromLevelIndex(level);
                }
                else
                {
                    level = targetGlove.GetOptionLevelIndex(gloveOption);
                    compareResult.Add(new GloveCompareResult(gloveOption.Type, gloveOption.Param, gloveOption.GetValueFromLevelIndex(level)));
                }
            }
        }
    }

    public List<GloveCompareResult> CompareGearItem(GearItem targetGlove, byte slotIndex)
    {
        if (targetGlove == null || slotIndex < 0)
        {
            return null;
        }

        GearOptionGroupType type = slotIndex == GloveMainSlotIndex ? GearOptionGroupType.NONE : GearOptionGroupType.SUB;

        List<GloveCompareResult> compareResult = new List<GloveCompareResult>();

        // Compares against whatever the slot holds. For an empty slot, every target option shows
        // its full value.
        GearItem equipItem = GetGearItemFromSlotIdx(slotIndex);
        GetCompareGearItem(equipItem, targetGlove, type, ref compareResult);

        return compareResult;
    }

    public List<GloveCompareResult> GetGearItemOptions(byte slotIndex)
    {
        return new List<GloveCompareResult>();
    }

    /// <summary>
    /// One option of a comparison; value is a signed difference, positive when the target gives
    /// more.
    /// </summary>
    public class GloveCompareResult
    {
        public GearOptionType   type;
        public string           paramType;
        public int              value;

        public GloveCompareResult(GearOptionType _type, string _paramType, int _value)
        {
            type        = _type;
            paramType   = _paramType;
            value       = _value;
        }
    }

    public List<GloveCompareResult> CompareGearItem(GearItem equipedGlove, GearItem targetGlove)
    {
        // Null when either glove is missing; otherwise the target-minus-equipped differences from
        // GetCompareGearItem.
        if (equipedGlove == null || targetGlove == null)
        {
            return null;
        }

        List<GloveCompareResult> compareResult = new List<GloveCompareResult>();

        if (IsMainGlove(equipedGlove))
        {
            GetCompareGearItem(equipedGlove, targetGlove, GearOptionGroupType.NONE, ref compareResult);
        }
        else
        {
            GetCompareGearItem(equipedGlove, targetGlove, GearOptionGroupType.SUB, ref compareResult);
        }

        return compareResult;
    }

    /// <summary>
    /// Glove cost after putting the item into slotIndex: the other glove slots' rarity plus the new
    /// item's rarity, which must not exceed the player's cap. Example: other slots sum to 4, new
    /// rarity 3, cap 6. The total of 7 fails, and the cost-over popup shows 7. Unknown items give
    /// false without a popup.
    /// </summary>
    public bool CheckGloveCost(long itemSN, byte slotIndex)
    {
        bool   checkResult  = true;
        int     totalCost   = 0;

        int curPointGloveCost = GetGloveCost(slotIndex);

        int cost_max = GetGloveCostMax();

        GearItemData itemData = GetGearItemDataFromSn(itemSN);

        if (itemData == null)
        {
            return false;
        }

        totalCost = curPointGloveCost + itemData.rarity;

        checkResult = totalCost <= cost_max;

        if (!checkResult)
        {
            UIPopupUtil.ShowCostOverPopup(false, totalCost);
        }

        return checkResult;
    }

    //핸드툴 제련
    public bool CheckGearExchange(long itemSn, long materialItemSn)
    {
        // Stores the combine price as the pending exchange cost before the money check, so
        // SendExchangeBuyItem would work with that amount. Returns false when either sn is unknown
        // or CheckMoney fails.
        GearItem    itemGear = GetGearItemFromSn(itemSn);
        GearItem    matGear = GetGearItemFromSn(materialItemSn);

        if (itemGear == null || matGear == null)
        {
            return false;
        }

        int cost = CommonLogicFunc.CalcGearCombinePrice(itemGear, matGear);
        MonoSingleton<GameItemManager>.instance.exchangeItemBuyCost = cost;
        if( !UIPopupShortcut.CheckMoney( cost ) )
        {
            return false;
        }

        return true;
    }

    public void CheckGearPremiumCount( List<long> gloveSnList, OnCheckGearPremiumCount result)
    {       
        // Counts Exclusive and Omega gear among the sns; unknown sns count as None. A null or
        // empty list reports 0 and 0. The callback is optional.
        if ( gloveSnList == null || gloveSnList.Count <= 0)
        {
            if( result != null )
            result(0, 0);
            return;
        }

        int exclusiveCount  = 0;
        int omegaCount      = 0;
        for ( int i = 0; i < gloveSnList.Count; ++i)
        {
            PremiumGearType type = GetPremiumGearType(gloveSnList[i]);
            switch( type )
            {
                case PremiumGearType.Exclusive  : exclusiveCount++; break;
                case PremiumGearType.Omega      : omegaCount++; break;
            }
        }

        if (result != null)
            result(exclusiveCount, omegaCount);
    }

    PremiumGearType GetPremiumGearType(long gloveSn)
    {
        // None when the sn or its gear data is missing.
        GearItem        itemGear = GetGearItemFromSn(gloveSn);

        if (itemGear == null)
        { return PremiumGearType.None; }
        GearItemData    itemData = itemGear.itemData as GearItemData;

        if (itemData == null)
        { return PremiumGearType.None; }

        return itemData.premiumGear;
    }


    //판매
    public bool CheckGloveSell(List<long> gloveSnList)
    {
        // Every sn must pass the single-item check; a null or empty list gives false.
        if (gloveSnList == null || gloveSnList.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < gloveSnList.Count; ++i)
        {
            if (!CheckGloveSell(gloveSnList[i]))
            {
                return false;
            }
        }

        return true;
    }

    public bool CheckGloveSell(long gloveSn)
    {
        // Not sellable: the main glove, anything in a slot, unknown gear, and the start glove.
        if (gloveSn == _myEquipGloveItem.sn)
        {
            return false;
        }

        foreach (KeyValuePair<byte, GearSlotItem> slotPair in _myGearSlotItems)
        {
            if (gloveSn == slotPair.Value.GloveSn)
            {
                return false;
            }
        }

        GearItem itemGear = GetGearItemFromSn(gloveSn);

        if (itemGear == null)
        {
            return false;
        }

        if (ConstantTable.Items[ConstantsType.START_GLOVE] == itemGear.id)
        {
            return false;
        }

        return true;
    }

    //승급
    public bool CheckGloveLevelUp(long itemSn, List<long> materialItemSn)
    {
        // Local checks before a level-up request. The target must exist, its disableUpgrade flags
        // must not contain LevelUp, and it must be below the current cap. The bit test (flags &
        // LevelUp) == LevelUp ignores the other flag bits.
        if (null == materialItemSn)
        {
            return false;
        }

        GearItem        itemGear    = GetGearItemFromSn(itemSn);
        List<GearItem>  matList     = GetGloveListFromSn(materialItemSn);

        if (itemGear == null || matList == null)
        {
            return false;
        }

        GearItemData gearData = GameItemTable.Instance.GetItemData(itemGear.id) as GearItemData;

        if ((((int)gearData.disableUpgrade) & (int)DisableUpgrade.LevelUp) == (int)DisableUpgrade.LevelUp)
        {
            return false;
        }

        if (itemGear.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(itemGear))
        {
            return false;
        }

        decimal totalMaterialPrice = 0;

        // Each material is checked with the same bit test on disableMaterial. The first material
        // that may not be used opens the prohibited-gloves popup and fails the check.
        for (int i = 0; i < matList.Count; ++i)
        {
            var material = GameItemTable.Instance.GetGear(matList[i].id);

            if ((((int)material.disableMaterial) & (int)DisableMaterial.LevelUp) == (int)DisableMaterial.LevelUp)
            {
                UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_ProhibitedGlovesGuide_Title"), StringTable.Instance.GetItem("Popup_ProhibitedGlovesGuide_Des"), true
                                    , () =>
                                    {
                                    });
                return false;
            }

            totalMaterialPrice += CommonLogicFunc.GetGloveLevelUpPrice(itemGear, matList[i]);
        }
        
        return true;
    }

    #endregion

    /// <summary>
    /// Returns the sns of owned gear of one type, in inventory order. Items flagged NotMaterial,
    /// slotted gear and the start glove are left out.
    /// </summary>
    public List<long> GetGearsForSell(GearItemType type)
    {
        List<long> resultList = new List<long>();

        var myGears = MaldivesInventory.GetItems(Evdebex.GameItem.GameItemCategory.GEAR);

        int startGlove = (int)ConstantTable.Items[ConstantsType.START_GLOVE];

        foreach (var gear in myGears)
        {
            GearItem myGear = gear as GearItem;

            if (myGear == null)
            {
                continue;
            }

            if (myGear.NotMaterial)
            {
                continue;
            }

            GearItemData gearData = gear.GetItemData<GearItemData>();

            if (gearData.gearItemType != type)
            {
                continue;
            }

            if (IsEquipGear(gear.sn))
            {
                continue;
            }

            if (gear.id == startGlove)
            {
                continue;
            }

            resultList.Add(gear.sn);
        }

        return resultList;
    }

    #endregion

    #region 얼굴 의존관계 아이템

    /// <summary>
    /// Face id plus the hair, mustache and accessory ids last resolved by ApplyFaceItemDependency.
    /// GetDetermineFaceDepncyItems and GetDetermineFaceData read them.
    /// </summary>
    public FaceDependencyData determineFaceDependencyInfo
    {
        get { return _DeterMineFaceDependency; }
        set { _DeterMineFaceDependency = value; }
    }
    private FaceDependencyData _DeterMineFaceDependency = new FaceDependencyData();

    /// <summary>
    /// Costume data of the resolved accessory, hair and mustache, in that order; ids without
    /// costume data are skipped.
    /// </summary>
    public List<CostumeItemData> GetDetermineFaceData ()
    {
        List<CostumeItemData> list = new List<CostumeItemData>();
        CostumeItemData costume = null;

        if ((costume = GameItemTable.Instance.GetItemData(_DeterMineFaceDependency.defaultAccID)    as CostumeItemData) != null) { list.Add(costume); }
        if ((costume = GameItemTable.Instance.GetItemData(_DeterMineFaceDependency.defaultHairID)   as CostumeItemData) != null) { list.Add(costume); }
        if ((costume = GameItemTable.Instance.GetItemData(_DeterMineFaceDependency.defaultMustacheID) as CostumeItemData) != null) { list.Add(costume); }
        
        return list;
    }

    /// <summary>
    /// Per-face choices of dependent items. GetFaceDependencyInfo returns the first entry with the
    /// face id, or null.
    /// </summary>
    public List<FaceDependencyData> FaceDependencyInfoFromServer = new List<FaceDependencyData>();

    public FaceDependencyData GetFaceDependencyInfo(int faceID)
    {
        if (FaceDependencyInfoFromServer == null)
        {
            return null;
        }

        return FaceDependencyInfoFromServer.Find(o => o.faceItemID == faceID);
    }

    #endregion

    /// <summary>
    /// Converts a stat level to its value through CommonLogicFunc with a third argument of 1,
    /// truncated to int.
    /// </summary>
    public static int GetIntervalStatValue( StatType statType,  int value)
    {
        return (int)CommonLogicFunc.GetStatLevelToValue(statType, value, 1);
    }

    /// <summary>
    /// STAT and DOWN_STAT parse the param as a StatType, convert the value, and use the stat's
    /// string as a format. SPEED, GOLD and EXP build a finished percent text with no placeholder,
    /// so the formatted number is not inserted. Other types look up a string named after the type.
    /// The number part is signed and grouped with "n0", and it is returned alone when no string is
    /// found.
    /// </summary>
    public static string GetCostumeOptionValue(GearOptionType optionType, string optionParam, int value)
    {
        string resultString = string.Empty;

        switch (optionType)
        {
            case GearOptionType.STAT:
                StatType optionStatType     = (StatType)int.Parse(optionParam);
                value                       = GetIntervalStatValue(optionStatType, value);
                resultString                = StringTable.Instance.GetGloveStatTypeValue(optionStatType.ToString());
                break;

            case GearOptionType.DOWN_STAT:
                StatType downStatType   = (StatType)int.Parse(optionParam);
                value                   = GetIntervalStatValue(downStatType, value);
                resultString            = StringTable.Instance.GetGloveStatDownTypeValue(downStatType.ToString());
                break;

            case GearOptionType.SPEED:
                resultString = string.Format("+{0}%", value.ToString());
                break;

            case GearOptionType.GOLD:
            case GearOptionType.EXP:
                // GOLD and EXP are scaled as value / 10000 * 100 and floored: 1550 gives
                // Floor(15.5) = 15, shown as "+15%".
                float changeValue = Mathf.Floor(value / 10000.0f * 100.0f);

                resultString = string.Format("+{0}%", changeValue.ToString());
                break;

            default:
                resultString = StringTable.Instance.GetGloveStatTypeValue(optionType.ToString());
                break;
        }

        // Zero and negative values get no plus sign. Under a culture that groups with commas, 1234
        // becomes "+1,234".
        string plus = value > 0 ? "+" : string.Empty;
        string partString = string.Format("{0}{1}", plus, value.ToString("n0"));

        if (false == string.IsNullOrEmpty(resultString))
        {
            return string.Format(resultString, partString);
        }

        return partString;
    }

    /// <summary>
    /// STAT params are stat ids. SPEED, EXP, GOLD and GROGGY_RESIST params are match types, shown
    /// after the option name. Other types get their option string or an empty text. int.Parse
    /// throws FormatException on a non-numeric param.
    /// </summary>
    public static string GetCostumeOptionName(GearOptionType optionType, string optionParam)
    {
        switch (optionType)
        {
            case GearOptionType.STAT:
                {
                    var statType = (StatType)int.Parse(optionParam);
                    return StringTable.Instance.GetStatName(statType);
                }

            case GearOptionType.SPEED:        
            case GearOptionType.EXP:
            case GearOptionType.GOLD:
            case GearOptionType.GROGGY_RESIST:
                {
                    string matchTypeString = StringTableExtension.GetMatchTypeString((MatchType)int.Parse(optionParam));
                    string subString = GetCostumeOptionString(optionType);

                    return string.Format("{0} {1}", StringTable.Instance.GetItem(subString), matchTypeString );
                }
                            
            default:
                string targetString = GetCostumeOptionString(optionType);

                if (false == string.IsNullOrEmpty(targetString))
                {
                    return StringTable.Instance.GetItem(targetString);
                }
            break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Upgrade text for a set option. SPEED and GROGGY_RESIST use the raw difference. EXP and GOLD
    /// use the difference scaled as in GetCostumeOptionValue, so 2500 against 1500 gives 10. Other
    /// types use the difference of the converted stat values. The text is empty when the value does
    /// not increase.
    /// </summary>
    public static string GetCostumeOptionUpValue(CostumeSetOptionData option, int value, int prev)
    {
        int upgradeValue = 0;

        switch (option.TypeID)
        {
            case GearOptionType.SPEED:
            case GearOptionType.GROGGY_RESIST:
                upgradeValue = value - prev;
                break;

            case GearOptionType.EXP:
            case GearOptionType.GOLD:
                upgradeValue = (int)Mathf.Floor((value - prev) / 10000.0f * 100.0f);
                break;

            default:
                upgradeValue = GetIntervalStatValue((StatType)option.TypeParam, value) - GetIntervalStatValue((StatType)option.TypeParam, prev);
                break;
        }

        string upgradeValueString = string.Empty;

        if (upgradeValue > 0)
        {
            upgradeValueString = StringTable.Instance.Format("Popup_GlovesUpgradeSuccessGuide_MainOption_AddValue", upgradeValue);
        }

        return upgradeValueString;
    }

    /// <summary>
    /// String ids for the costume option names; other types get an empty string.
    /// </summary>
    public static string GetCostumeOptionString(GearOptionType type)
    {
        switch (type)
        {
            case GearOptionType.SPEED:          return "Common_CostumeOptionName_SpeedDown";
            case GearOptionType.GOLD:           return "Common_CostumeOptionName_GoldBoost";
            case GearOptionType.EXP:            return "Common_CostumeOptionName_ExpBoost";
            case GearOptionType.GROGGY_RESIST:  return "Common_CostumeOptionName_GroggyResist";
        }

        return string.Empty;
    }
    #region Gacha shop

    /// <summary>The gacha shop: each gacha's price entries, by gacha index (empty before it is loaded).</summary>
    public Dictionary<int, List<Evdebex.Gacha.GachaPriceItem>> GachaPrice
    {
        // A new empty dictionary is returned when the gacha service is unavailable or has no
        // shops, so writes to it are lost.
        get
        {
            var shops = IxbenixsGacha.Available ? IxbenixsGacha.Instance.GachaShops : null;
            return shops ?? new Dictionary<int, List<Evdebex.Gacha.GachaPriceItem>>();
        }
    }

    /// <summary>The random boxes of the shop: the gachas bought with an item (a ticket) rather than with money.</summary>
    public Dictionary<int, List<Evdebex.Gacha.GachaPriceItem>> RandomGachaPrice
    {
        // Built anew on each read. A shop is included when any of its entries has a non-zero
        // PriceItemId. Example: a shop with one money entry and one ticket entry is included.
        get
        {
            var random = new Dictionary<int, List<Evdebex.Gacha.GachaPriceItem>>();
            foreach (var shop in GachaPrice)
                if (shop.Value != null && shop.Value.Exists(p => p.PriceItemId != 0))
                    random.Add(shop.Key, shop.Value);
            return random;
        }
    }

    /// <summary>How much a discounted entry takes off the regular entry of the same gacha and count (0.3 for 30%).</summary>
    public float GetDiscountRate(Evdebex.Gacha.GachaPriceItem discount)
    {
        // Finds the regular (not discounted) entry with the same SalesCount and BonusSalesCount in
        // the same gacha. Example: regular 100 and discounted 70 give 1 - 0.7 = 0.3. It returns 0
        // when there is no regular entry or the regular price is zero or below. A discount priced
        // above the regular one also gives 0, through Clamp01.
        List<Evdebex.Gacha.GachaPriceItem> list;
        if (discount == null || !GachaPrice.TryGetValue(discount.GachaIdx, out list)) return 0f;
        var regular = list.Find(p => !p.IsDiscountSales && p.SalesCount == discount.SalesCount && p.BonusSalesCount == discount.BonusSalesCount);
        if (regular == null || regular.PriceAmount <= 0) return 0f;
        return Mathf.Clamp01(1f - (float)discount.PriceAmount / regular.PriceAmount);
    }

    /// <summary>
    /// Empty for a null item.
    /// </summary>
    public string GetGachaBoxImageName(Evdebex.Gacha.GachaPriceItem item)
    {
        return item != null ? item.GachaboxName : string.Empty;
    }

    /// <summary>The gacha's shown name (its name string id looked up).</summary>
    public string GetCommonGoodsName(Evdebex.Gacha.GachaPriceItem item)
    {
        return item != null ? StringTable.Instance.GetItem(item.GachaName) : string.Empty;
    }

    /// <summary>
    /// Buys a gacha entry; on success the rewards (ITEMS) and the bonus item (BONUSITEM) are handed on
    /// in an intent, on failure the server error is shown.
    /// </summary>
    public void RequestBuyGachaItem(Evdebex.Gacha.GachaPriceItem item, int priceId, GachaPurchaseDelegate onComplete)
    {
        // Returns silently for a null item or an unavailable gacha service. onComplete is optional
        // and runs only on success.
        if (item == null || !IxbenixsGacha.Available) return;
        IxbenixsGacha.Instance.PurchaseGachaItem(item.GachaIdx, priceId, (result, rewards, profile, ticket, discount, bonus) =>
        {
            if (!result.isSuccess)
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
                return;
            }
            Intent it = new Intent();
            it["ITEMS"] = rewards;
            it["BONUSITEM"] = bonus;
            if (onComplete != null) onComplete(it);
        });
    }

    #endregion
}
