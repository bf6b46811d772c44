/*
 * Lets the player buy a country change from a scrolling flag list. OnCreate hides the list and
 * reads price and text from the shop entry for _countryChangeProductID. It also builds
 * countryList, keyed and sorted by display name, once per instance. Opening the list gives the
 * recycling scroll view one row per country, scrolls near the current choice and places a single
 * shared select mark on the matching visible row. Picking a row updates the preview and enables
 * submit only for a different, known country. Submitting checks hard currency and requests the
 * change; on success it closes the popup, broadcasts OnPurchaseSuccess and runs the intent
 * callback.
 */
using Champion.UI;
using Evdebex;
using Evdebex.Country;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UINationalityChangePopup : UIPopupActivity
{
    [SerializeField]
    private UILabel _desc;
    [SerializeField]
    private UILabel _price;
    [SerializeField]
    private UISprite _priceIcon;
    [SerializeField]
    private CountryListItem _selectedNation;
    [SerializeField]
    private UICustomButton _changeBtn;
    [SerializeField]
    private GameObject _selectMark;
    [SerializeField]
    private int _countryChangeProductID;
    [SerializeField]
    private UIWidget _flagListObjects;
    [SerializeField]
    private GameObject _boxCollider;
    [SerializeField]
    private UIRecyclingScrollView _scrollView;

    private GameObject _selectMarkInstance;
    private string selectedCountry;
    private string _itemDesc;
    private SortedList<string, CountryItem> countryList;
    private Action _callBack;

    private string _defaultNationForUnselectors = "US";

    private bool canSubmit
    {
        get
        {
            return _changeBtn != null ? _changeBtn.isEnabled : false;
        }

        set
        {
            if (_changeBtn != null)
            {
                _changeBtn.isEnabled = value;
            }
        }
    }

    private string descText
    {
        set
        {
            if (_desc != null)
            {
                _desc.text = value;
            }
        }
    }

    /// <summary>
    /// The list counts as shown only at full alpha. Hiding sets alpha to 0 and deactivates
    /// _boxCollider along with it.
    /// </summary>
    private bool isShowCountyList
    {
        get
        {
            return _flagListObjects != null ? (_flagListObjects.alpha == 1) : false;
        }
        set
        {
            if (_flagListObjects != null)
            {
                _flagListObjects.alpha = value ? 1 : 0;
            }
            if (_boxCollider != null)
            {
                _boxCollider.SetActive(value);
            }
        }
    }


    public override void OnCreate(Intent it)
    {
        isShowCountyList = false;
        _callBack = it["CALLBACK"] as Action;
        canSubmit = false;
        InitBaseUI();
        InitCountry();
    }

    private void InitBaseUI()
    {
        ShopBaseData data = ShopPurchaseTable.Instance.GetPurchaseData(_countryChangeProductID);
        if (data != null)
        {
            _price.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CountryChange_Price_Color", data.priceAmount);
            _priceIcon.spriteName = data.priceType.GetPriceIconName();
            _itemDesc = data.itemDesc;
        }
        descText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_CountryChange_Desc");
    }

    private void InitCountry()
    {
        selectedCountry = MonoSingleton<PCDataManager>.instance.Country;
        if (countryList == null)
        {
            // Keys are display names, so rows appear in display-name order. Display names must be
            // unique here, because SortedList.Add throws on a duplicate key.
            countryList = new SortedList<string, CountryItem>();
            List<CountryItem> countries = BaseTable<string, CountryItem, CountryContainer, CountryTable>.Instance.GetAllCountries();
            for (int i = 0; i < countries.Count; i++)
            {
                CountryItem item = countries[i];
                string countryDisplayName = item.CountryCode.GetCountryDisplayName();
                countryList.Add(countryDisplayName, item);
            }
        }

        // Disabling the preview's collider stops the preview from taking clicks.
        if (_selectedNation != null && _selectedNation.GetComponent<Collider>() != null)
        {
            _selectedNation.GetComponent<Collider>().enabled = false;
        }
        UpdateSelection();
    }

    private void UpdateSelection()
    {
        if (_selectedNation != null)
        {
            _selectedNation.Set(selectedCountry);
        }
    }

    public void OnSelectedCountryButton()
    {
        isShowCountyList = true;
        _scrollView.Initialization(countryList.Count, OnScrolling);
        AutoSelect();
        UpdateSelectMark();
    }

    private void AutoSelect()
    {
        string name = selectedCountry.GetCountryDisplayName();
        // If the current country is not in the list, the scroll position stays where
        // Initialization left it.
        if (!countryList.ContainsKey(name))
        {
            return;
        }

        int index = countryList.IndexOfKey(name);
        // Chooses the first row to scroll to so that the current country sits half a view below
        // the top. With ItemCount 10, half is 4. For 50 countries, index 20 gives 16, any index
        // below 8 gives 0, and index 49 gives 45, which is clamped to 50 - 8 = 42.
        int half = (_scrollView.ItemCount - 2) / 2;
        int value = index - half < half ? 0 : index - half;
        value = value < countryList.Count - (half * 2) ? value : countryList.Count - (half * 2);
        _scrollView.AutoScroll(value, float.MaxValue);
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        CountryListItem comp = item.GetComponent<CountryListItem>();
        if (comp == null)
        {
            return;
        }

        CountryItem country = null;
        // A row index maps to the key at that index in display-name order. A row gets its country
        // code and click handler again each time it is recycled. The mark is then refreshed,
        // because a recycled row may now hold the selected country or may have lost it.
        string key = countryList.Keys[index];
        countryList.TryGetValue(key, out country);
        if (country != null)
        {
            comp.Set(country.CountryCode);
            comp.SetClick(OnSelectCountry);
        }

        UpdateSelectMark();
    }

    private void HideSelectMark()
    {
        if (_selectMarkInstance != null)
        {
            _selectMarkInstance.SetActive(false);
        }
    }

    private void ShowSelectMark(GameObject target)
    {
        // The mark is created once under the first target, and afterwards it is reparented and
        // recentred on each new target.
        if (_selectMarkInstance == null)
        {
            _selectMarkInstance = GameObjectUtils.AttatchObject(target.transform, _selectMark);
        }

        _selectMarkInstance.SetActive(true);
        _selectMarkInstance.transform.parent = target.transform;
        _selectMarkInstance.transform.localPosition = Vector3.zero;
    }

    private void UpdateSelectMark()
    {
        GameObject selectedObject = null;
        // Only rows currently in the scroll view are searched, so when the selected country is out
        // of view the mark is hidden.
        foreach (var listItem in _scrollView.Items)
        {
            CountryListItem comp = listItem.GetComponent<CountryListItem>();
            if (comp != null && comp.countryCode == selectedCountry)
            {
                selectedObject = listItem.target;
                break;
            }
        }

        if (selectedObject != null)
        {
            ShowSelectMark(selectedObject);
        }
        else
        {
            HideSelectMark();
        }
    }

    private void OnSelectCountry(CountryListItem selected)
    {
        if (selected == null)
        {
            return;
        }

        selectedCountry = selected.countryCode;
        UpdateSelection();
        // Submit is enabled only when the pick differs from the player's current country and
        // exists in the country table. Picking any row also closes the list.
        bool isCountryChange = selectedCountry != MonoSingleton<PCDataManager>.instance.Country;
        bool contain = BaseTable<string, CountryItem, CountryContainer, CountryTable>.Instance.Exists(selectedCountry);
        canSubmit = (isCountryChange && contain);
        isShowCountyList = false;
    }

    public void OnChangeNationality()
    {
        // Ignores a click while submit is disabled.
        if (!canSubmit)
        {
            return;
        }

        ShopBaseData data = ShopPurchaseTable.Instance.GetPurchaseData(_countryChangeProductID);
        if (data == null)
        {
            return;
        }

        ResourceShortage.CheckHardCurrency(data.priceAmount, delegate ()
        {
            CharacterService.RequestChangeUserProfile(_countryChangeProductID, "CHANGE_COUNTRY", selectedCountry, delegate (TelteRex.MaldivesResult result)
            {
                if (!result.isSuccess)
                {
                    // A failed request shows the generic server-failure popup and leaves this
                    // popup open.
                    UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
                }
                else
                {
                    OnChangeSuccess();
                }
            });
        });
    }

    private void DisableFlagList()
    {
        isShowCountyList = false;
    }

    public override void OnClose()
    {
    }

    public override void OnCancel()
    {
        // Back first closes an open flag list, and only closes the popup once the list is already
        // hidden.
        if (isShowCountyList)
        {
            isShowCountyList = false;
            return;
        }

        base.OnCancel();
    }

    private void OnChangeSuccess()
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        MonoSingleton<UIPanelManager>.instance.BroadcastToAll("OnPurchaseSuccess");
        if (_callBack != null)
        {
            _callBack.Invoke();
        }
    }
}
