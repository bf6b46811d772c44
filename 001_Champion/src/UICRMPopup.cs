/*
 * Popup that offers a CRM package. OnCreate reads the product ID, product number, button type,
 * texture URL and guide flag from the Intent, starts the texture download and, for IN_APP buttons,
 * shows the store price. The purchase button either closes the popup and opens the bundle shop
 * category, or buys the in-app item through GameItemManager after a guest-user check. Closing an
 * IN_APP popup may first show a package guide popup.
 */
using System;
using System.Collections.Generic;
using Evdebex.Bill;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.UnexpectedPopupTerms;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

public class UICRMPopup : UIPopupActivity
{
    // IN_APP 버튼 구매시 필요함
    private string _inAppProductId;
    private int _inAppProductNo;
    private CRMButtonType _inAppButtonEventType;
    private bool _askPackageGuidePopup;

    [SerializeField]
    private UITexture _packageTexture;
    [SerializeField]
    private UILabel _priceLabel;

    public override void OnCreate(Intent it)
    {
        // Each Intent value is unboxed with a direct cast, so every key must be present with the
        // matching type when the popup is created.
        _inAppProductId = (string)it["IN_APP_PRODUCT_ID"];
        _inAppProductNo = (int)it["IN_APP_PRODUCT_NO"];
        _inAppButtonEventType = (CRMButtonType)it["IN_APP_BUTTON_EVENT_TYPE"];
        _packageTexture.DownloadTexture(this, (string)it["PACKAGE_TEXTURE_URL"]);
        _askPackageGuidePopup = (bool)it["ASK_PACKAGE_GUIDE_POPUP"];

        if (null != _priceLabel && _inAppButtonEventType == CRMButtonType.IN_APP)
        {
            var goods = MaldivesPurchase.Find(_inAppProductId);
            // A product ID that the purchase lookup cannot find shows the [ERROR] text instead of
            // a price.
            _priceLabel.text = null == goods ? "[ERROR]" : MaldivesPurchase.GetPrice(goods);
        }
    }

    public override void OnClose()
    {
        
    }

    #region Button Event
    public void OnCancelButtonClick()
    {
        OnCloseButtonClick();
    }

    public void OnCloseButtonClick()
    {
        // Only IN_APP popups with the guide flag show the guide popup, and its callback calls
        // ClosePopup. Every other case closes straight away.
        if (_inAppButtonEventType == CRMButtonType.IN_APP && _askPackageGuidePopup)
        {
            UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_CRM_PackageGuide_Title"),
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_CRM_PackageGuide_Desc"),
                true,
                () => { MonoSingleton<UIPopupManager>.instance.ClosePopup(); });
        }
        else
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
        }
    }

    public void OnPurchaseButtonClick()
    {
        switch (_inAppButtonEventType)
        {
            case CRMButtonType.EVENT_MOVE:
                OnCancel();
                UIPanelManager.ShowInAppPurchase((int)UIInAppCategoryType.Bundle);
                break;
            case CRMButtonType.IN_APP:
                // If the table has no entry for this ID and number pair, the click ends without a
                // purchase.
                var inAppItemData = BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>.Instance.GetItemData(_inAppProductId, _inAppProductNo);
                if(null == inAppItemData)
                    break;

                // When the guest check returns true, the purchase is left to it with
                // RequestBuyItem as its callback. Otherwise the buy is requested directly here.
                if (UIPopupShortcut.CheckBuyItemForGuestUser(RequestBuyItem))
                    return;

                RequestBuyItem();
                break;
            default:
                // Any button type other than EVENT_MOVE and IN_APP throws.
                throw new Exception(string.Format("처리되지 않은 타입입니다. inAppButtonEventType={0}", _inAppButtonEventType));
        }
    }

    void RequestBuyItem()
    {
        // The table lookup is repeated because this method is also handed to the guest check as a
        // callback. A missing entry stops the purchase.
        var data = BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>.Instance.GetItemData(_inAppProductId, _inAppProductNo);
        if (null == data)
            return;

        // OnPurchaseSuccess runs only through BuyItem's success callback and closes the popup.
        MonoSingleton<GameItemManager>.instance.BuyItem(data, OnPurchaseSuccess);
    }

    void OnPurchaseSuccess()
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }

    public void OnWithdrawal()
    {
        MonoSingleton<NorveVan.NorveVanClient>.instance.OpenWithdraw();
    }

    #endregion
}
