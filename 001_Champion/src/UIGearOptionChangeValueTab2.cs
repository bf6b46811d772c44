/*
 * Drives a tab where the player changes a gear's options paid with hard currency, optionally
 * fixing some options. OnEnterPanel takes the gear and parent panel from the Parcel, draws the
 * initial cost and resets the check marks. The OnOptionCheck handlers toggle fixed options into
 * listFixedOption, and each toggle re-runs UpdateOptions(false), so the O-coin requirement and
 * price follow the fix-rate row for the gear's rarity and the current check count.
 * OnOptionChangeHard sends the request with that list, swaps in the returned gear, informs the
 * parent and opens the result popup.
 */
using System.Collections.Generic;
using UnityEngine;

using Evdebex;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.StringTable;
using Champion.UI;
using Champion.UI.Gear;

using TelteRex;

public class UIGearOptionChangeValueTab2 : UITabActivity 
{
    Evdebex.GameItem.GearItem  gear;               // 기어
    GearItemData        gearData;           // 기어 데이터 

    #region Node
    [SerializeField]
    private UIGearListItem _myGearListItem;  // 기어
    [SerializeField]
    Champion.UI.Gear.UIGearOptionGroupContainer gearOptions; // 일체형 UI
    [SerializeField]
    UITable             gearTable;          // 옵션 테이블
    [SerializeField]
    UILabel             _materialLabel;     // 메테리얼 갯수
    UIGearOptionChangePanel     _gearOptionChangePanel;     // 부모 패널
    [SerializeField]
    UILabel _priceHardLabel;                        // 옵션변경 비용
    [SerializeField]
    UICustomButton _btnOptionHardChange;
    [SerializeField]
    GameObject[] _checkMarkBack;
    [SerializeField]
    GameObject[] _checkMark;
    [SerializeField]
    GameObject[] _fixEffect;
    [SerializeField]
    UILabel[] _nameColor;
    [SerializeField]
    UILabel[] _valueColor;

    [SerializeField]
    UnityEngine.GameObject[] _initOptions;
    #endregion

    /// <summary>
    /// Option IDs of the ticked slots, read from each slot's GetGearOptionID component. The same
    /// list is sent as the fixed options of every change request until a tick is removed or the
    /// panel is re-entered.
    /// </summary>
    List<int> listFixedOption = new List<int>();
    /// <summary>
    /// Locked rows use colorLock for both name and value; unlocked rows return to colorUnLockName
    /// and colorUnLockValue.
    /// </summary>
    Color32 colorLock       = new Color32(184,  194,  204,  255);
    Color32 colorUnLockName = new Color32(255,  255,  255,  255);
    Color32 colorUnLockValue = new Color32(255, 252, 0, 255);
    //---------------------------------------------------------------------------------------------
    #region 기어 인포 갱신
    /// <summary>
    /// 기어 정보 갱신
    /// </summary>
    void UpdateOptions(bool bInit)
    {
        // Only the initial refresh hides the _initOptions objects; later refreshes leave them as
        // they are.
        if( bInit )
        {
            for (int i = 0; i < _initOptions.Length; ++i)
            {
                _initOptions[i].SetActive(false);
            }
        }

        // 원코인 갱신
        int myOCoinCount = 0;
        // The O-coin count stays 0 when the inventory has no matching entry or the entry is not an
        // InventoryItem, which disables the change button whenever any O-coin is required.
        var ocoin   = MaldivesInventory.Find(BaseTable<int, ConsumeItemData, ConsumeItemContainer, ConsumeItemTable>.Instance.GetOCointItemID());
        InventoryItem item = null;
        if (ocoin is InventoryItem)
        {
            item = (InventoryItem)(ocoin as InventoryItem);
        }
 
        if(item != null)
            myOCoinCount = item.ItemValue;

        if(_myGearListItem != null )
        {
            _myGearListItem.init(gear, base.gameObject, true, 1, true);
        }
        if(bInit) // 초기 세팅
        {
            // The initial cost uses the unscaled O-coin count and price, with no fix rate applied.
            int gearOcoin = CommonLogicFunc.GetGearCanDismantleOCoinCount(false, gear, gearData);
            if(myOCoinCount >= gearOcoin)
            {
                _materialLabel.text =  string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EquipGradeUp_ValueRate_Complete"), myOCoinCount, gearOcoin );
            }
            else
            {
                _materialLabel.text =  string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EquipGradeUp_ValueRate"), myOCoinCount, gearOcoin );
            }
            // The button is enabled only when owned O-coin covers the requirement, the same case
            // in which the label uses the Complete string.
            _btnOptionHardChange.isEnabled = myOCoinCount >= gearOcoin;

            // 프라이스 초기
            _priceHardLabel.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_RewardExpressWay_Gold"), CommonLogicFunc.GetGearOptionChangePrice(true, gear, gearData));
        }
        else
        {
            // The fix-rate row depends on the gear's rarity and the number of ticked slots, and it
            // scales both the O-coin requirement and the price, so each tick change moves both
            // numbers.
            GearOptionFixRate optionFix = BaseTable<int, GearOptionChange, GearOptionChangeContainer, GearOptionChangeTable>.Instance.GetGearOptionFixRate(gearData.rarity, GetCurCheckCount());

            int calOcoin =  CommonLogicFunc.GetGearCanDismantleOCoinCount(false, gear, gearData);
            calOcoin = BaseTable<int, GearOptionChange, GearOptionChangeContainer, GearOptionChangeTable>.Instance.CalcValueOCoin(optionFix, calOcoin);

            if(myOCoinCount >= calOcoin)
            {
                _materialLabel.text =  string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EquipGradeUp_ValueRate_Complete"), myOCoinCount, calOcoin );
            }
            else
            {
                _materialLabel.text =  string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_EquipGradeUp_ValueRate"), myOCoinCount, calOcoin );
            }

            // Uses the same price formula as OnOptionChangeHard, so the label matches the price
            // the request is checked against.
            int priceCal = BaseTable<int, GearOptionChange, GearOptionChangeContainer, GearOptionChangeTable>.Instance.CalcValuePrice(optionFix, CommonLogicFunc.GetGearOptionChangePrice(true, gear, gearData));
            _btnOptionHardChange.isEnabled = myOCoinCount >= calOcoin;
            _priceHardLabel.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_RewardExpressWay_Gold"), priceCal);
        }
        
        if (gearOptions != null)
        {
            gearOptions.Set(gear);
        }

        // Repositions the table after gearOptions has been refilled, so the rows lay out for the
        // new content.
        gearTable.Reposition();
    }
    #endregion

    #region 버튼이벤트
    /// <summary>
    /// 분해
    /// </summary>
    public void OnDismantle()
    {
        var intent      = new Intent();
        intent["IS_SELL"]      = false;
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearSellMode, intent);
    }

    /// <summary>
    /// 옵션 현황
    /// </summary>
    public void OnOptionList()
    {
        Intent intent = Champion.UI.Gear.UIGearOptionChangeListPopup.CreateContext(gear);
        UIPopupUtil.ShowPopup("GearOptionChangeListPopup", intent );
    }

    /// <summary>
    /// 옵션 변경 하드 버튼
    /// </summary>
    public void OnOptionChangeHard()
    {
        // The price is recomputed from the current tick count and captured by the callbacks, so
        // the popup reports the amount this request was priced at.
        GearOptionFixRate optionFix = BaseTable<int, GearOptionChange, GearOptionChangeContainer, GearOptionChangeTable>.Instance.GetGearOptionFixRate(gearData.rarity, GetCurCheckCount());
        int price = BaseTable<int, GearOptionChange, GearOptionChangeContainer, GearOptionChangeTable>.Instance.CalcValuePrice(optionFix, CommonLogicFunc.GetGearOptionChangePrice(true, gear, gearData));
        // The request runs only inside the CheckHardCurrency callback, so nothing is sent when
        // that check does not invoke it.
        ResourceShortage.CheckHardCurrency(price, () =>
        {
            MonoSingleton<GameItemManager>.instance.RequestGearOptionChange(gear, listFixedOption, true, true, (MaldivesResult result, GearItem before, GearItem after) =>
            {
                // A failed result changes nothing on this tab.
                if (result.isSuccess)
                {
                    // The returned gear replaces the local one and its table data is reloaded, so
                    // later price and fix-rate lookups use the new gear.
                    gear = after;
                    gearData = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Items[gear.id];

                    // 부모한테 기어 정보 넘겨줌
                    _gearOptionChangePanel.SetGearItem(gear );

                    string popupName = "GearOptionChangeResultPopup";
                    // If the result popup is already open it is not reopened, but the tab still
                    // refreshes below.
                    if (!MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName))
                    {
                        Intent intent = new Intent();
                        intent.AddIntentData("RESULT_GEAR", gear);
                        // ONE_MORE lets the popup repeat this same paid change with the same
                        // fixed-option list.
                        intent.AddIntentData("ONE_MORE", new System.Action(OnOptionChangeHard));

                        // Each lock name is the slot's label text when its lock icon reports
                        // locked, and empty otherwise. Indexes 0 to 3 are read, so _nameColor
                        // needs at least four entries.
                        intent.AddIntentData<string>("LOCK_NAME_01", _nameColor[0].GetComponent<UIGearOptionLockIconLink>().IsLock() ? _nameColor[0].text : string.Empty);
                        intent.AddIntentData<string>("LOCK_NAME_02", _nameColor[1].GetComponent<UIGearOptionLockIconLink>().IsLock() ? _nameColor[1].text : string.Empty);
                        intent.AddIntentData<string>("LOCK_NAME_03", _nameColor[2].GetComponent<UIGearOptionLockIconLink>().IsLock() ? _nameColor[2].text : string.Empty);
                        intent.AddIntentData<string>("LOCK_NAME_04", _nameColor[3].GetComponent<UIGearOptionLockIconLink>().IsLock() ? _nameColor[3].text : string.Empty);

                        intent.AddIntentData<int>("PRICE", price);
                        intent.AddIntentData<bool>("CASH_TYPE", true);

                        UIPopupUtil.ShowPopup(popupName, intent);
                    }

                    // The existing ticks are kept, so the new gear is priced with the same fix
                    // rate.
                    UpdateOptions(false);
                }
            });
        });
    }
    #endregion


    //------------------------------------------------------------------------------------------
    #region 오버라이드 함수
    public override void OnClose()
    {
    }

    /// <summary>
    /// 패널 진입
    /// </summary>
    public override void OnEnterPanel()
    {
        // Back markers are hidden before UpdateOptions(true) runs, so the count below depends on
        // which markers that refresh turns back on.
        for(int i = 0; i< _checkMarkBack.Length; ++i)
        {
            _checkMarkBack[i].SetActive(false);
        }

        for(int i =0; i < _nameColor.Length; ++i)
        {
            _nameColor[i].text = string.Empty;
        }

        _gearOptionChangePanel = Parcel["PARENT"] as UIGearOptionChangePanel;

        gear        = Parcel["GEAR_ITEM"] as GearItem;            // 현재 기어
        gear.BrandLevel = 0;
        gearData    = BaseTable<int, GearItemData, GearItemContainer, GearItemTable>.Items[gear.id];

        UpdateOptions(true);

        for (int i = 0; i < _checkMark.Length; ++i)
        {
            _checkMark[i].SetActive(false);
        }

        // The limit is the number of visible back markers minus one. Four active slots allow three
        // ticks; one active slot gives 0, so no tick is allowed.
        maxChangeOptionCount = 0;
        for (int i = 0; i < _checkMarkBack.Length; ++i)
        {
            if (_checkMarkBack[i].activeInHierarchy)
            {
                ++maxChangeOptionCount;
            }
        }
        --maxChangeOptionCount;

        // Ticks and fixed IDs are reset together, so listFixedOption matches the cleared check
        // marks.
        listFixedOption.Clear(); 

        for(int i= 0; i < _nameColor.Length; ++i)
        {
            _nameColor[i].color = colorUnLockName;
        }
        for (int i = 0; i < _valueColor.Length; ++i)
        {
            _valueColor[i].color = colorUnLockValue;
        }
    }

    /// <summary>
    /// 패널 벗어날때에
    /// </summary>
    public override void OnLeavePanel()
    {
    }
    #endregion

    /// <summary>
    /// Button handlers for the four slots, mapping to indexes 0 to 3.
    /// </summary>
    public void OnOptionCheck01()
    {
        OnCheckOption(0);
    }

    public void OnOptionCheck02()
    {
        OnCheckOption(1);
    }

    public void OnOptionCheck03()
    {
        OnCheckOption(2);
    }

    public void OnOptionCheck04()
    {
        OnCheckOption(3);
    }
    private int maxChangeOptionCount;
    private void OnCheckOption(int index)
    {
        // The limit blocks only new ticks; removing an existing tick is always allowed. Example:
        // with a limit of 3 and three slots ticked, pressing an unticked slot shows the failure
        // toast, while pressing a ticked one unticks it.
        if(maxChangeOptionCount <= GetCurCheckCount() && _checkMark[index].activeInHierarchy == false)
        {
            string msg = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedBackToast_OptionSelect_Fail");
            var toast = Toast.Create(msg);
            toast.Show();
        }
        else
        {
            var getGearOptionID = _checkMarkBack[index].GetComponent<GetGearOptionID>();

            // A slot without a GetGearOptionID component cannot be toggled and triggers no
            // refresh.
            if (getGearOptionID == null)
                return;

            if(_checkMark[index].activeInHierarchy)
            {
                _checkMark[index].SetActive(false);
                _nameColor[index].color = colorUnLockName;
                _valueColor[index].color = colorUnLockValue;
                listFixedOption.Remove(getGearOptionID.OptionID);
            }
            else
            {
                _checkMark[index].SetActive(true);
                _nameColor[index].color = colorLock;
                _valueColor[index].color = colorLock;
                listFixedOption.Add(getGearOptionID.OptionID);
            }
            UpdateOptions(false);
        }
    }

    void UpdateCheckList()
    {

    }

    /// <summary>
    /// Counts ticks by activeInHierarchy, so a mark under an inactive parent is not counted. The
    /// count both picks the fix-rate row and is checked against maxChangeOptionCount.
    /// </summary>
    int GetCurCheckCount()
    {
        int curCount = 0;

        for (int i = 0; i < _checkMark.Length; ++i)
        {
            if (_checkMark[i].activeInHierarchy)
            {
                ++curCount;
            }
        }

        return curCount;
    }

}
