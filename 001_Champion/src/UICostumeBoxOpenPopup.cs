/*
 * Specialises box opening for costume boxes. After the base setup, it totals exchange-item
 * quantities and, when the intent names a product that allows repurchase, shows a repurchase
 * button with a plain or discounted price. Rewards are resolved through OriginalItemId when it is
 * nonzero; such rewards count as not new and sort after the others. Each shown reward tints the
 * background and activates the effect matching its costume rarity before the base class plays the
 * sound, icon and tweens.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.GameItem;
using Evdebex.Xml;
using Champion.UI;
using Evdebex.Shop;
using Evdebex.Common;

// 코스튬 전용 뽑기상자.
public class UICostumeBoxOpenPopup : UIBoxOpenPopupBase
{
    [SerializeField] private Color32[] _bgColor;

    [SerializeField] private UISprite _openResultBG;

    [SerializeField] private GameObject[] _fxRarity;

    [SerializeField] private GameObject exchangeAmountObject;

    [SerializeField] private UILabelHelper exchangeAmountLabel;

    [SerializeField] private GameObject repurchaseBtn;       //재구매 버튼 오브젝트

    [SerializeField] private GameObject saleObj01;

    [SerializeField] private GameObject saleObj02;

    [SerializeField] private UITable   saleTable;

    [SerializeField] private UILabelHelper repurchasePriceText;       //재구매 가격(플레이어 재화). 할인 없을 때 쓰이는 것

    [SerializeField] private UILabelHelper salePerText;               //재구매 할인가(플레이어 재화)

    [SerializeField] private UILabelHelper saleBeforePriceText;       //할인 되기 전 가격(ex 100)

    [SerializeField] private UILabelHelper saleRepurchasePriceText;   //할인 된 가격(ex 1)

    private int productID = -1;

    private ShopData productItem;

    private int discountHandler = 0;     //할인율

    public override void OnCreate(Intent it)
    {
        base.OnCreate(it);

        // 보내준 Reward중에 교환권 보상 수량을 합산함. 
        var calcTemp = 0;

        // Sums OriginalItemValue over rewards whose ID equals the item ID from
        // GetGiftReceitItemID; the amount object is shown only when the sum is positive.
        for (int i = 0; i < _rewardTotal.Count; i++)
        {
            var tempReward = _rewardTotal[i];

            if (tempReward.ID == BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>.Instance.GetGiftReceitItemID())
            {
                calcTemp += tempReward.OriginalItemValue;
            }
        }

        exchangeAmountLabel.DoRefresh(calcTemp);

        exchangeAmountObject.SetActive(calcTemp > 0);


        // PRODUCT_ID is optional; without it, productID stays -1 and productItem stays null, which
        // keeps the repurchase button hidden.
        if (it.Contains("PRODUCT_ID"))
        {
            productID = (int)it["PRODUCT_ID"];
            productItem = BaseTable<int, ShopData, ShopContainer, ShopTable>.Instance.Get(productID);
            if (productItem != null)
            {
                discountHandler = productItem.DiscountHandler;
            }
        }

        repurchaseBtn.SetActive(false);

        // With a discount, both sale objects show and the plain price label is hidden; with none,
        // only the plain price shows. All labels are filled either way.
        if ((productItem != null && productID > 0) && productItem.UseRepurchase)
        {
            repurchaseBtn.SetActive(true);
            saleObj01.SetActive(discountHandler > 0);
            saleObj02.SetActive(discountHandler > 0);
            repurchasePriceText.gameObject.SetActive(discountHandler == 0);

            salePerText.DoRefresh(discountHandler);
            repurchasePriceText.DoRefresh(productItem.priceAmount);

            //할인여부 따질 필요 없음. 숫자 그대로 넘김.
            saleBeforePriceText.DoRefresh(productItem.priceAmount);

            // The discounted price comes from CalcRePurchasePrice with the same inputs
            // OnRepurchase uses for its money check.
            var saleRepurchasePrice = CommonLogicFunc.CalcRePurchasePrice(productItem.priceAmount, discountHandler);

            saleRepurchasePriceText.DoRefresh(saleRepurchasePrice);
        }
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// saleTable is repositioned after the base spreads the rewards into the grid.
    /// </summary>
    public override void OnSkip()
    {
        base.OnSkip();
        saleTable.Reposition();
    }

    /// <summary>
    /// Rewards with a nonzero OriginalItemId sort after those without. Within the same group, they
    /// compare by DrectionSort of the resolved ID (OriginalItemId if set, else ID).
    /// </summary>
    protected override int CompareI(GameItemReward a, GameItemReward b)
    {
        var resId01 = a.OriginalItemId != 0 ? a.OriginalItemId : a.ID;
        var resId02 = b.OriginalItemId != 0 ? b.OriginalItemId : b.ID;

        var ret = 0;

        if (a.OriginalItemId != 0 && b.OriginalItemId == 0)
        {
            ret = 1;
        }
        else if (a.OriginalItemId == 0 && b.OriginalItemId != 0)
        {
            ret = -1;
        }
        else
        {
            ret = BaseTable<int, GameItemInfo, ItemContainer, ItemTable>.Items[resId01].DrectionSort.CompareTo(BaseTable<int, GameItemInfo, ItemContainer, ItemTable>.Items[resId02].DrectionSort);
        }

        return ret;
    }

    /// <summary>
    /// A reward is new only when it carries no OriginalItemId.
    /// </summary>
    protected override bool IsNew(GameItemReward rewardData)
    {
        return rewardData.OriginalItemId == 0;
    }

    /// <summary>
    /// Sets the rarity visuals, then calls the base, which handles the sound, icon and tween
    /// restart.
    /// </summary>
    protected override void DoPlayReward(int currentIndex)
    {
        var tempReward = _rewardTotal[currentIndex];

        // Clear all rarity effects first, so none from the previous reward stay on.
        for (int i = 0; i < _fxRarity.Length; i++)
        {
            _fxRarity[i].SetActive(false);
        }

        var tid = tempReward.OriginalItemId == 0 ? tempReward.ID : tempReward.OriginalItemId;

        var tempData = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.Get(tid);

        if (tempData != null)
        {
            _itemName.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(tempData.nameID));

            // Rarity is 1-based: rarity 1 uses _bgColor[0] and _fxRarity[0].
            _openResultBG.color = _bgColor[tempData.rarity - 1];

            ParticleSystem ps = null;

            // Only the effect at the rarity's position stays active; the direct-child particle
            // systems of every effect are cleared and replayed from time 0.
            for (int i = 0; i < _fxRarity.Length; i++)
            {
                _fxRarity[i].SetActive(((i + 1) == tempData.rarity));

                for (int j = 0; j < _fxRarity[i].transform.childCount; j++)
                {
                    ps = _fxRarity[i].transform.GetChild(j).GetComponent<ParticleSystem>();

                    if (ps != null)
                    {
                        ps.Clear();
                        ps.time = 0.0f;
                        ps.Play();
                    }
                }
            }
        }
        else
        {
            // Without costume data: empty name, first colour and first effect.
            _itemName.DoRefresh(string.Empty);

            _openResultBG.color = _bgColor[0];

            _fxRarity[0].SetActive(true);

            ParticleSystem ps = null;

            for (int j = 0; j < _fxRarity[0].transform.childCount; j++)
            {
                ps = _fxRarity[0].transform.GetChild(j).GetComponent<ParticleSystem>();

                if (ps != null)
                {
                    ps.Clear();
                    ps.time = 0.0f;
                    ps.Play();
                }
            }
        }
        base.DoPlayReward(currentIndex);
    }

    /// <summary>
    /// Cancels through the base, which runs the end action, then closes the popup and goes to the
    /// costume shop.
    /// </summary>
    public void OnClickWear()
    {
        base.OnPopupCancel();

        MonoSingleton<UIPopupManager>.instance.ClosePopup();

        MonoSingleton<GameManager>.instance.Goto("ShowCostumeShop");
    }

    // 재구매 버튼 눌렀을 때
    public void OnRepurchase()
    {
        // Price type "C" selects which money GetMoney checks.
        var isGem = productItem.priceType.Equals("C");

        //할인전, 할인후 가격 필요
        var repurchasePrice = CommonLogicFunc.CalcRePurchasePrice(productItem.priceAmount, discountHandler);

        var costumeData = ShopPurchaseTable.Instance.GetPurchaseData(productID) as CostumeBoxProductData;

        // When funds fall short of the computed price, a shortage popup opens; otherwise the
        // purchase request is sent.
        if (MarlboroExtension.GetMoney(isGem) < repurchasePrice)
        {
            UIPopupShortcut.ShowShortagePopup(null, null);
        }
        else
        {
            //알아서 할인가격, 재화 등등 설정됨
            ShopService.RequestPurchaseShopProduct(productID, null, 0, 1, true);
        }
    }
}
