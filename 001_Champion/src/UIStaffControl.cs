/*
 * Drives the hire panel for one staff. Init sorts the staff's product rows and the ad unit into
 * fields. Refresh sets the unlock toggle, ad button, unlock offer and bonus banner from
 * StaffManager, then writes prices and periods. While a bonus is on, UpdateTime counts it down
 * every second and calls Refresh when it ends. Each button handler checks the player's currency
 * through ResourceShortage before asking StaffManager to purchase.
 */
using System;
using UnityEngine;
using Evdebex;
using Evdebex.Advertisement;
using Evdebex.Shop;
using Evdebex.Xml;
using TelteRex.Util;
using System.Collections;

public class UIStaffControl : MonoBehaviour
{
    [SerializeField]
    UIToggle toggleUnlock;
    [SerializeField]
    GameObject bonusObject;
    [SerializeField]
    UILabelHelper bonusRemainTimeLabel;
    [SerializeField]
    UILabelHelper hcPriceLabel;
    [SerializeField]
    UILabelHelper hcPeriodLabel;
    [SerializeField]
    UILabelHelper scPriceLabel;
    [SerializeField]
    UILabelHelper scPeriodLabel;
    [SerializeField]
    GameObject adButtonObject;
    [SerializeField]
    UILabelHelper adPeriodLabel;

    [SerializeField]
    GameObject unlockObject;
    [SerializeField]
    UILabelHelper unlockPriceLabel;

    StaffProductData hcProductData;
    StaffProductData hcBonusProductData;
    StaffProductData scProductData;
    StaffProductData unlockProductData;
    AdUnitData adData;
    StaffProductItem item;
    DateTime bonusExpireTime;
        
    public void Init(StaffProductItem item)
    {
        this.item = item;

        SetProductData(item.StaffID);
        Refresh();       
    }

    public void Refresh()
    {
        // Stops a bonus countdown left by an earlier refresh so only one runs.
        StopAllCoroutines();
        
        bool isUnlocked = MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeUnlocked(item.StaffOptionType);
        toggleUnlock.value = isUnlocked;
        adButtonObject.SetActive(isUnlocked && MonoSingleton<Champion.Advertisement.AdManager>.instance.IsReady(adData.ID));

        // The ad-shown log is sent once, guarded by a static flag on StaffService, and only when
        // the button is actually visible.
        if (!StaffService.hasSentAdmobLog && adButtonObject.activeInHierarchy)
        {
            LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, new string[] { "Staff" });
            MonoSingleton<Champion.Advertisement.AdManager>.instance.curAdName = "Staff";
            StaffService.hasSentAdmobLog = true;
        }

        StaffProductItem nextUnlockStaff = MonoSingleton<StaffManager>.instance.GetNextUnlockStaff();
        // The unlock offer appears only on the locked staff that is next in unlock order; other
        // locked staff show just the locked toggle.
        unlockObject.SetActive(!isUnlocked && nextUnlockStaff == item);
        bonusObject.SetActive(MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeBonus(item.StaffOptionType));
        bonusExpireTime = MonoSingleton<StaffManager>.instance.GetBonusExpireTimeOfType(item.StaffOptionType);
        
        SetLabelInfo();
       
        if (MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeBonus(item.StaffOptionType))
        {
            StartCoroutine(UpdateTime());
        }
        
    }
    
    void SetProductData(int staffId)
    {
        // Purchase type is tested first, so an unlock or bonus row is never used as a plain price
        // row, whatever its price type. The remaining rows are sorted by price type "C" or "G".
        // Rows matching nothing are ignored, and a later matching row overwrites an earlier one.
        System.Collections.Generic.List<StaffProductData> staffProductDataRef = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetAllStaffProduct(staffId);
        for(int i=0; i< staffProductDataRef.Count;i++)
        {
            StaffProductData data = staffProductDataRef[i];
            
            if (data.StaffPurchaseType == StaffPurchaseCategory.Unlock)
            {
                unlockProductData = data;
            }
            else if (data.StaffPurchaseType == StaffPurchaseCategory.Bonus)
            {
                hcBonusProductData = data;
            }
            else if (data.priceType == "C")
            {
                hcProductData = data;
            }
            else if (data.priceType == "G")
            {
                scProductData = data;
            }
        }
        
        adData = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get("Staff");
    }

    void SetLabelInfo()
    {
        // During a bonus the hard currency price and period come from the bonus product.
        // OnClickHCHire makes the same choice, so the price shown is the price charged.
        StaffProductData hcProductData = MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeBonus(item.StaffOptionType) ? hcBonusProductData : this.hcProductData;

        hcPriceLabel.DoRefresh(hcProductData.priceAmount.ToString("N0"));
        // Period is taken as minutes: 90 becomes 1 hour 30 minutes before formatting.
        hcPeriodLabel.DoRefresh(StringTableExtension.ToString(new TimeSpan(0, hcProductData.Period, 0), 2));
        scPriceLabel.DoRefresh(scProductData.priceAmount.ToString("N0"));
        scPeriodLabel.DoRefresh(StringTableExtension.ToString(new TimeSpan(0, scProductData.Period, 0), 2));
        int period = 0;

        // The ad reward parameter is also read as minutes; text that does not parse leaves 0.
        Int32.TryParse(adData.ParamReward, out period);
        
        adPeriodLabel.DoRefresh(StringTableExtension.ToString(new TimeSpan(0, period, 0), 2));
        unlockPriceLabel.DoRefresh(unlockProductData.priceAmount.ToString("N0"));
    }

    

    IEnumerator UpdateTime()
    {
        while (MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeBonus(item.StaffOptionType))
        {
            // Uses the expiry captured at the last Refresh, so a change to it shows only after
            // Refresh runs again.
            bonusRemainTimeLabel.DoRefresh(StringTableExtension.ToString(bonusExpireTime - CommonUtil.UTCNow, 2));
            yield return YieldInstructionCache.WaitForSeconds(1.0f);
        }
        Refresh();
    }

    public void OnClickHCHire()
    {
        StaffProductData hcProductData = MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeBonus(item.StaffOptionType) ? hcBonusProductData : this.hcProductData;

        ResourceShortage.CheckHardCurrency(hcProductData.priceAmount, () => {
            MonoSingleton<StaffManager>.instance.RequestPurchase(hcProductData.productID);
        });
    }

    public void OnClickSCHire()
    {
        ResourceShortage.CheckSoftCurrency(scProductData.priceAmount, () => {
            MonoSingleton<StaffManager>.instance.RequestPurchase(scProductData.productID);
        }, () => {
            MonoSingleton<StaffManager>.instance.RequestPurchase(scProductData.productID, false, true);
        });
    }

    public void OnAdReward()
    {
        // Ad rewards are requested with the staff ID and ad unit ID rather than a product ID.
        MonoSingleton<StaffManager>.instance.RequestPurchase(item.StaffID, adData.ID);
    }

    public void OnClickUnlock()
    {
        ResourceShortage.CheckHardCurrency(unlockProductData.priceAmount, () => {
            MonoSingleton<StaffManager>.instance.RequestPurchase(unlockProductData.productID, true);
        });
    }
}
