/*
 * Lets the player pick a country from a recycling scroll list sorted by display name. Show
 * activates the panel, builds the list and scroll view once, scrolls the current choice into view
 * and places the select mark. The scroll view calls OnScrolling whenever a row is bound to an
 * index, and each bind re-checks where the mark belongs. A press stores the country code and
 * passes it to the delegate from SetSelectDelegate. SetCountry only stores a code, which takes
 * effect on the next Show.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Country;

public class UICountrySelect : MonoBehaviour
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;
    [SerializeField]
    private GameObject selectMarkPrefab;

    private SortedList<string, CountryItem> countryList;

    private GameObject _selectMarkInstance;
    private EventDelegate onSelect;
    
    public string selectedCountry { get; private set; }

    private bool initialized = false;

    public void Show()
    {
        gameObject.SetActive(true);
        Init();
        AutoScroll();
        UpdateSelectMark();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Init()
    {
        if (initialized)
            return;
        
        // 국가 데이터 읽어온다
        if (countryList == null)
        {
            countryList = new SortedList<string, CountryItem>();

            var table = CountryTable.Instance;
            var emmCountryList = table.GetAllCountries();

            for (int i = 0; i < emmCountryList.Count; ++i)
            {
                var country = emmCountryList[i];
                string countryName = country.CountryCode.GetCountryDisplayName();
                // SortedList.Add throws if two countries share a display name.
                countryList.Add(countryName, country);
            }
        }

        _scrollView.Initialization(countryList.Count, OnScrolling);
        initialized = true;
    }

    void AutoScroll()
    {
        string countryName = selectedCountry.GetCountryDisplayName();
        // A code with no listed country leaves the scroll position as it is.
        if (!countryList.ContainsKey(countryName))
            return;

        int index = countryList.IndexOfKey(countryName);
        // With 12 rows in the view this is 5. A selection at index 20 of 50 then scrolls to row
        // 15, index 7 scrolls to 0, and index 48 is capped at 50 - 10 = 40.
        int maxVisibleCount = (_scrollView.ItemCount - 2) / 2;       // 블러 리스트 아이템의 2배의 숫자들 중에 중간이 중심이 나오면 된다.
        int visibleIndex = index - maxVisibleCount < maxVisibleCount ? 0 : index - maxVisibleCount;     // 마지막에 보이는 것을 최소로 쓰기 위해
        visibleIndex = visibleIndex < countryList.Count - maxVisibleCount * 2 ? visibleIndex : countryList.Count - maxVisibleCount * 2; // 최소로 쓰지만, 위의 계산은 첫 부분만 체크

        _scrollView.AutoScroll(visibleIndex, 3f);
    }

    void OnScrolling(UIRecyclingListItem item, int index)
    {
        var listItem = item.GetComponent<CountryListItem>();
        if (listItem == null)
            return;

        CountryItem curCountry = null;
        // The index follows the sorted key order, so row 0 shows the first name in sort order.
        string countryName = countryList.Keys[index];
        countryList.TryGetValue(countryName, out curCountry);

        if (curCountry != null)
        {
            listItem.Set(curCountry.CountryCode);
            listItem.SetClick(OnSelectCountry);
        }

        // Rows are recycled, so the mark must be moved or hidden each time one is rebound.
        UpdateSelectMark();
    }

    void HideSelectMark()
    {
        if (_selectMarkInstance != null)
        {
            _selectMarkInstance.SetActive(false);
        }
    }

    void ShowSelectMark(GameObject target)
    {
        if (_selectMarkInstance == null)
        {
            _selectMarkInstance = GameObjectUtils.AttatchObject(target.transform, selectMarkPrefab);
        }

        _selectMarkInstance.SetActive(true);
        // The single mark instance is reparented to the new row and centred on it.
        _selectMarkInstance.transform.parent = target.transform;
        _selectMarkInstance.transform.localPosition = Vector3.zero;
    }

    void UpdateSelectMark()
    {
        GameObject targetObject = null;

        foreach(var target in _scrollView.Items)
        {
            var item = target.GetComponent<CountryListItem>();
            if (item != null)
            {
                // The mark goes on the first visible row whose code matches; if no such row is
                // visible, the mark is hidden.
                if (item.countryCode == this.selectedCountry)
                {
                    targetObject = target.target;
                    break;
                }
            }
        }

        if (targetObject != null)
        {
            ShowSelectMark(targetObject);
        }
        else
        {
            HideSelectMark();
        }
    }

    void OnSelectCountry(CountryListItem selected)
    {
        if (selected == null)
        {
            return;
        }
        
        this.selectedCountry = selected.countryCode;

        if (onSelect != null)
        {
            onSelect(selected.countryCode);
        }
    }

    public void SetCountry(string countryCode)
    {
        selectedCountry = countryCode;
    }

    public delegate void EventDelegate(string countryCode);
    public void SetSelectDelegate(EventDelegate func)
    {
        onSelect = func;
    }
}
