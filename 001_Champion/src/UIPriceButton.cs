/*
 * Fills a price button's amount label, currency icon and title; with a price of zero or less, the
 * amount and icon are hidden and the title moves to the local origin.
 */
using Evdebex;
using UnityEngine;
using Evdebex.Xml;

public class UIPriceButton : TCImageButton
{
    public UILabel _price;
    public UISprite _priceType;
    public UILabel _priceTitle;

    private Vector3 storedPos;

    private void Awake()
    {
        if (_priceTitle != null)
        {
            // The title's scene-set position is saved so SetPrice can put it back whenever the
            // price becomes positive again.
            storedPos = _priceTitle.transform.localPosition;
        }
    }

    public void SetPrice(int price, eMoneyType moneyType, string priceTitle)
    {
        if (_priceTitle != null)
        {
            _priceTitle.text = priceTitle;
            _priceTitle.transform.localPosition = price > 0 ? storedPos : Vector3.zero;
        }

        if (_priceType != null)
        {
            _priceType.spriteName = MarlboroExtension.GetPriceIconName(moneyType);
            _priceType.ResetAspectRatio();

            _priceType.cachedGameObject.SetActive(price > 0);
        }

        if (_price != null)
        {
            _price.cachedGameObject.SetActive(price > 0);
            // Gold uses its own colour string from the string table and every other money type
            // uses the cash one; its {0} slot receives the amount with n0 grouping, e.g. 12500 as
            // 12,500 under an English culture.
            string colorTag = (moneyType == eMoneyType.Gold) ? BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GoldCost_Color") : BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_CashCost_Color");
            _price.text = string.Format(colorTag, price.ToString("n0"));
        }
    }
}
