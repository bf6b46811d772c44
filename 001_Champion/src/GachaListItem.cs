/*
 * Shows one gacha price entry as a list row and handles its purchase. Create instantiates the row
 * prefab under a parent. Init caches the GachaPriceItem, its discount expiry date and a refresh
 * action, then RefreshUI fills in the name, amount, price, price icon, image, bonus and discount
 * parts. A purchase passes inventory, play-state and guest checks, then a confirmation popup and
 * the GameItemManager request. The result goes to GloveGachaEffectMode through its static fields
 * before the game switches to that mode. While a discount is live, a coroutine keeps the
 * remaining-time label current and, once it lapses, asks IxbenixsGacha to reload its discount
 * data.
 */
using TelteRex;
using TelteRex.Util;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Gacha;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Tutorial;
using Evdebex.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaListItem : MonoBehaviour
{
    /// <summary>
    /// 가격표시 string_id
    /// N <<1:가격>>
    /// </summary>
    public static readonly string PRICE_STRING_ID = "Scene_IAP_ProductPrice_Color";

    /// <summary>
    /// 할인률 베이스 string_id
    /// N% 할인 <<2:종료일시>>
    /// </summary>
    public static readonly string DISCOUNT_BASE_STRING_ID = "Scene_IAP_ProductName_Glovegacha_BonusTime";

    [SerializeField]
    GameObject bonusObject;
    [SerializeField]
    UILabelHelper bonusLabel;

    [SerializeField]
    UILabelHelper gachaName;
    [SerializeField]
    UILabelHelper gachaAmount;
    [SerializeField]
    UILabelHelper gachaPrice;
    [SerializeField]
    UILabelHelper discountInfo;
    [SerializeField]
    GameObject discountObject;

    [SerializeField]
    UITexture gachaIcon;

    [SerializeField]
    UISprite priceIcon;

    // 할인 종료 시간 체크루틴.
    Coroutine TimerLabel = null;

    System.Action DiscountRefresh;
    /// <summary>
    /// Set by Init. The Update methods and the purchase methods dereference it without a null
    /// check, so Init with a non-null item must run before any of them.
    /// </summary>
    GachaPriceItem cachedItem;
    /// <summary>
    /// Compared with CommonUtil.UTCNow. A date that is not later than now means no active discount,
    /// which hides the discount object and starts no timer.
    /// </summary>
    DateTime discountExpireDate;

    //------------------------------------------------
    static void SetLabelText(UILabelHelper label, string str)
    {
        // Null or empty text hides the label's GameObject instead of showing a blank field, so
        // callers can pass string.Empty to clear a part; a null label is ignored.
        if (label == null)
            return;

        var isActive = !string.IsNullOrEmpty(str);
        label.gameObject.SetActive(isActive);

        if (isActive == false)
            return;

        label.Text = str;
    }

    /// <summary>
    /// Returns null when the prefab could not be attached; otherwise the returned row is already
    /// initialised because Init runs first.
    /// </summary>
    public static GachaListItem Create(Transform parentTRS, GachaPriceItem item, string prefabName, Action discountRefresh = null)
    {
        string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, prefabName);
        var listItem = GameObjectUtils.AttatchObject<GachaListItem>(parentTRS, prefabPath);

        if (listItem == null)
            return null;

        listItem.Init(item, discountRefresh); // 뽑기들 설정.

        return listItem;
    }

    /// <summary>
    /// A null item leaves the row untouched. The expiry date is read only here, so a later change
    /// to the item's discount date is not seen until Init runs again.
    /// </summary>
    public void Init(GachaPriceItem item, Action discountRefresh)
    {
        if (item == null)
            return;

        this.cachedItem = item;
        this.DiscountRefresh = discountRefresh;
        this.discountExpireDate = cachedItem.GetGachaDiscountExpireDate();

        RefreshUI();
    }

    /// <summary>
    /// The checks run in order and any failure stops the purchase. First there must be free gear
    /// slots for SalesCount plus BonusSalesCount (10 + 1 needs room for 11), then
    /// GameManager.playing must be false.
    /// </summary>
    public void OnBuyItem()
    {
        // 가챠 가능한 슬롯수
        if (UIPopupShortcut.CheckGearInventory(cachedItem.SalesCount + cachedItem.BonusSalesCount) == false)
            return;

        if (GameManager.playing == true)
        {
            //구매 불가능한 상황입니다. 잠시 후 다시 시도해주세요.
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_NoPurchase_Title")
                , StringTable.Instance.GetItem("Popup_NoPurchase_Des"));

            return;
        }

        // When CheckBuyItemForGuestUser returns true this method stops, and the purchase continues
        // only if the popup invokes the passed action; when it returns false the purchase starts
        // directly.
        if (UIPopupShortcut.CheckBuyItemForGuestUser(new UIPopupActivity.OnClickAction(() =>
        {
            OnPrivateBuyItem();
        })))
            return;

        OnPrivateBuyItem();
    }

    /// <summary>
    /// Nothing is sent to the server yet. The confirmation popup receives the cost and the item,
    /// and only its OK action calls RequestBuyGachaItem with PurchaseComplete as the result
    /// handler; cancel does nothing.
    /// </summary>
    void OnPrivateBuyItem()
    {
        Intent it = new Intent();
        it.AddIntentData<eReaffirmedType>("ReaffirmedType", eReaffirmedType.Gacha);
        it.AddIntentData<int>("COST", cachedItem.PriceAmount);
        it.AddIntentData<GachaPriceItem>("GachaPriceItem", cachedItem);
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", () =>
        {
            MonoSingleton<GameItemManager>.instance.RequestBuyGachaItem(cachedItem, cachedItem.PriceId, PurchaseComplete);
        });
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", null);
        UIPopupUtil.ShowPopup("CommonReaffirmedPopup", it);
    }

    void PurchaseComplete(Intent it)
    {
        if (cachedItem != null)
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            map["ReaffirmedType"] = eReaffirmedType.Gacha.ToString();
            map["GachaIdx"] = cachedItem.GachaIdx;
            map["GachaName"] = cachedItem.GachaName;
            map["PriceItemId"] = cachedItem.PriceItemId;
            map["PriceType"] = cachedItem.PriceType;
            map["GachaSalesIdx"] = cachedItem.PriceId;
        }

        ProcPurchaseResult(it);
    }

    /// <summary>
    /// Expects ITEMS to be a List&lt;GameItemReward&gt; and BONUSITEM a GachaItemSaleInfo; the as
    /// casts give null for a missing or differently typed value.
    /// </summary>
    void ProcPurchaseResult(Intent it)
    {
        List<GameItemReward> itemList = it["ITEMS"] as List<GameItemReward>;
        GachaItemSaleInfo bonusItem = it["BONUSITEM"] as GachaItemSaleInfo;


        // 튜토리얼에서는 겁나게 단순하게 보여준다
        if (MonoSingleton<TutorialManager>.available == true
            && MonoSingleton<TutorialManager>.instance.CheckCurrentTutorial(TutorialID.OpenBox_Tutorial) == true)
        {
            //Popup_GlovesProductResult_Title = 구매 결과 알림
            UIPopupUtil.ShowGloveResultPopup(itemList, StringTable.Instance.GetItem("Popup_GlovesProductResult_Title"), cachedItem);
            return;
        }

        // These static fields hand the purchase over to GloveGachaEffectPanel, which reads them
        // when the effect mode starts, so they must be set before ChangeGameMode. DiscountItem is
        // the discounted offer with the same counts, which the panel shows as a retry purchase.
        GloveGachaEffectMode.PurchaseItem = cachedItem;
        if (TryFindDiscountPriceItem(cachedItem.GachaIdx, out GloveGachaEffectMode.DiscountItem) == false)
            GloveGachaEffectMode.DiscountItem = null;

        GloveGachaEffectMode.RewardItemList = itemList;
        GloveGachaEffectMode.RewardBonusItem = bonusItem;
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GloveGachaEffectMode);
    }

    /// <summary>
    /// Searches the gacha's price list for a discounted entry with the same SalesCount and
    /// BonusSalesCount as the cached item; the first match in list order wins. The out value is
    /// null whenever false is returned, including when the gacha has no price list.
    /// </summary>
    bool TryFindDiscountPriceItem(int gachaID, out GachaPriceItem item)
    {
        item = null;
        if (MonoSingleton<GameItemManager>.instance.GachaPrice.ContainsKey(gachaID) == false)
            return false;

        var datalist = MonoSingleton<GameItemManager>.instance.GachaPrice[gachaID];

        for (var i = 0; i < datalist.Count; i++)
        {
            var priceIndex = datalist[i];
            if (priceIndex.IsDiscountSales == false)
                continue;
            if (priceIndex.BonusSalesCount == cachedItem.BonusSalesCount && priceIndex.SalesCount == cachedItem.SalesCount)
            {
                item = priceIndex;
                return true;
            }
        }
        return false;
    }

    void RefreshUI()
    {
        UpdateTitle();

        UpdateAmount();

        UpdatePrice();

        UpdatePriceIcon();

        UpdateTexture();

        UpdateBonusObject();

        UpdateDiscountInfo();
    }

    /// <summary>
    /// With a bonus, the dozen format receives both counts, for example 10 and 1; without a bonus,
    /// the individual format receives only SalesCount.
    /// </summary>
    void UpdateAmount()
    {
        var amountStr = string.Empty;
        if (cachedItem.BonusSalesCount > 0)
        {
            amountStr = StringTable.Instance.Format("Scene_IAP_ProductName_Glovegacha_Dozen"
                , new object[] { cachedItem.SalesCount, cachedItem.BonusSalesCount });
            // 3갑 + 안 <<1:갯수>> (<<2:보너스갯수>> 보너스)
        }
        else
        {
            amountStr = StringTable.Instance.Format("Scene_IAP_ProductName_Glovegacha_Individual"
                , new object[] { cachedItem.SalesCount });
        }
        SetLabelText(gachaAmount, amountStr);
    }

    /// <summary>
    /// A zero or negative price shows the bare text "0". Positive prices are formatted with n0
    /// group separators before going into PRICE_STRING_ID, so 12000 becomes 12,000 in a culture
    /// that uses commas.
    /// </summary>
    void UpdatePrice()
    {
        var priceStr = "0";
        if (cachedItem.PriceAmount > 0)
        {
            priceStr = StringTable.Instance.Format(PRICE_STRING_ID, new object[] { cachedItem.PriceAmount.ToString("n0") });
        }
        SetLabelText(gachaPrice, priceStr);
    }

    void UpdateTitle()
    {
        // GetCommonGoodsName supplies the display name, which is then wrapped in the colored
        // product format.
        string goodsName = MonoSingleton<GameItemManager>.instance.GetCommonGoodsName(cachedItem);

        SetLabelText(gachaName, StringTable.Instance.Format("Scene_Gacha_Product_Color", new object[] { goodsName }));
    }

    void UpdateTexture()
    {
        gachaIcon.DownloadTexture(this, cachedItem.GachaShopImageUrl);
    }

    void UpdatePriceIcon()
    {
        string priceIconName = string.Empty;

        // Price type "T" uses the glove-point icon. "C" maps to the Evdebex currency icon, and
        // any other value falls back to the Star icon.
        if (cachedItem.PriceType == "T")
        {
            priceIconName = "TCH_CommonGUI_ico_GlovePiont";
        }
        else
        {
            bool isNormalCurrencyType = cachedItem.PriceType == "C";
            priceIconName = MarlboroExtension.GetPriceIconName(isNormalCurrencyType ? eMoneyType.Evdebex : eMoneyType.Star);
        }

        priceIcon.spriteName = priceIconName;
    }

    void UpdateBonusObject()
    {
        // The bonus object and its guide label are updated only when BonusSalesCount is positive;
        // at zero the object is hidden and the label text is not touched.
        bonusObject.SetActive(cachedItem.BonusSalesCount > 0);

        if (cachedItem.BonusSalesCount > 0)
            SetLabelText(bonusLabel, StringTable.Instance.Format("Scene_IAP_ProductName_Glovegacha_BonusGuide", new object[] { cachedItem.BonusSalesCount }));
    }

    void UpdateDiscountInfo()
    {
        // The discount badge needs an unexpired date, the IsDiscountSales flag and a positive
        // rate, while the timer needs only the first and last of these.
        var isDiscount = discountExpireDate > CommonUtil.UTCNow;

        discountObject.SetActive(isDiscount && cachedItem.IsDiscountSales && CalcDiscountRate() > 0);

        if (isDiscount == false || CalcDiscountRate() <= 0)
            return;

        // An existing timer is not restarted and the label is only refreshed, so repeated
        // RefreshUI calls never stack coroutines.
        if (TimerLabel != null)
        {
            RefreshDiscountLabel();
            return;
        }
        TimerLabel = StartCoroutine(OnTimerLabel());
    }

    // 할인 기간 체크 및 라벨 리프레시
    IEnumerator OnTimerLabel()
    {
        // The first wait lines the refresh up with the minute boundary of the remaining time, and
        // every later wait is one second. With 125.5 s left, remainMinute is 2 and the first wait
        // is 5.5 s, leaving exactly 120 s; under a minute every wait is 1 s.
        double remainTime = (discountExpireDate - CommonUtil.UTCNow).TotalSeconds;
        bool isDiscount = discountExpireDate > CommonUtil.UTCNow;

        int remainMinute = (int)(remainTime / 60.0);
        float refreshTime = remainMinute >= 1 ? (float)(remainTime - 60f * remainMinute) : 1.0f; // 1분 이상이면 정각에 갱신해주고, 1분 이하면 1초마다 갱신.

        // The loop also ends when discountInfo is null.
        while (discountInfo != null && isDiscount == true)
        {
            RefreshDiscountLabel();
            yield return YieldInstructionCache.WaitForSeconds(refreshTime);
            refreshTime = 1.0f;
            isDiscount = discountExpireDate > CommonUtil.UTCNow;
        }

        // Clearing the handle lets UpdateDiscountInfo start a fresh timer later; the discount data
        // reload is then requested once.
        TimerLabel = null;
        IxbenixsGacha.Instance.RefreshDiscountDataList();
    }

    // Unity stops coroutines when the object is disabled, so the handle no longer refers to a running timer.
    void OnDisable()
    {
        TimerLabel = null;
    }

    /// <summary>
    /// Does nothing once the discount has expired. The percentage and remaining time are written
    /// only while GameItemManager still holds a price list for this gacha.
    /// </summary>
    void RefreshDiscountLabel()
    {
        bool isDiscount = discountExpireDate > CommonUtil.UTCNow;

        if (isDiscount == false)
            return;

        var remainTime = discountExpireDate - CommonUtil.UTCNow;
        var timeString = StringTableExtension.GetRemainTimeString(StringTable.Instance, remainTime);

        var discountPercentage = string.Empty;
        if (MonoSingleton<GameItemManager>.instance.GachaPrice.ContainsKey(cachedItem.GachaIdx) == true)
        {
            discountPercentage = Mathf.RoundToInt(CalcDiscountRate()).ToString();
            SetLabelText(discountInfo, StringTable.Instance.Format(DISCOUNT_BASE_STRING_ID, new object[] { discountPercentage, timeString }));
        }
    }

    //---------------------------------------------------
    // private util
    //----------------------------------------------------
    int CalcDiscountRate()
    {
        // Compares with the first non-discount entry that has the same SalesCount and returns the
        // saving as a rounded percentage. A base price of 1000 and a current price of 800 give
        // (1000 - 800) / 1000 * 100 = 20. With no such entry, no price list or no cached item, the
        // result is 0, which keeps the discount UI hidden.
        var discountRate = 0.0f;

        if (cachedItem != null && MonoSingleton<GameItemManager>.instance.GachaPrice.ContainsKey(cachedItem.GachaIdx))
        {
            var dataList = MonoSingleton<GameItemManager>.instance.GachaPrice[cachedItem.GachaIdx];
            if (dataList != null && dataList.Count > 0)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (dataList[i].SalesCount == cachedItem.SalesCount && !dataList[i].IsDiscountSales)
                    {
                        discountRate = ((float)(dataList[i].PriceAmount - cachedItem.PriceAmount) / dataList[i].PriceAmount) * 100f;
                        break;
                    }
                }
            }
        }

        return Mathf.RoundToInt(discountRate);
    }
}
