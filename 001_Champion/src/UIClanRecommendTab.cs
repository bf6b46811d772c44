/*
 * Shows ClanManager's recommended clans in a recycling scroll view and lets the player search for
 * a clan by name. Init runs on every panel entry. It reads the parent panel from Parcel, requests
 * the recommend list when ClanManager has none yet and otherwise reuses it, then disables the
 * search button and resets the input. Rows and search results both open the clan info popup with
 * the clan's index, its info and the parent panel.
 */
using Champion.UI;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using RawDictionary = System.Collections.Generic.Dictionary<string, string>;

public class UIClanRecommendTab : UITabActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;

    [SerializeField]
    private UIInput _input;
    [SerializeField]
    private UILabel _labelInput;

    [SerializeField]
    private UILabel _searchResultLabel;

    [SerializeField]
    private UICustomButton _searchButton;

    [SerializeField]
    private GameObject _titleDefault;
    [SerializeField]
    private GameObject _titleSearchResult;

    private UIClanMainPanel _clanMainPanel;
    ClanManager cm;

    public void Init()
    {
         // The PARENT entry is cast with as, so a missing value or one of another type leaves
         // _clanMainPanel null, and that null is then passed to rows and popups.
         _clanMainPanel = Parcel["PARENT"] as UIClanMainPanel;

         cm = ClanManager.instance;
        
        // A null list means the list has not been fetched yet; an empty list leaves the scroll
        // view as it was.
        if (cm.recommendClanList == null)
        {
            cm.GetClanRecommendList(OnClanRecommendList);
        }
        else if (cm.recommendClanList.Count >0)
        {
            // recycling list
            _scrollView.Initialization(cm.recommendClanList.Count, OnScrolling);
        }

        _searchButton.isEnabled = false;

        // no clan info
        ShowNoClan();

        // reset input
        _input.value = string.Empty;
        // After the value is cleared, the input's label gets the localized guide text.
        _labelInput.text = BaseTable<LangId, RawDictionary, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_ClanSearchTextField_Guide");
    }

    public void OnClanRecommendList(TelteRex.MaldivesResult result, List<ClanInfo> clanList)
    {
        if (result.isSuccess)
        {
            // The view is sized from clanList, but OnScrolling reads cm.recommendClanList, so the
            // two must hold the same clans.
            if (clanList.Count > 0) {
                // recycling list
                _scrollView.Initialization(clanList.Count, OnScrolling);
            }

            ShowClanRecommend();
        }
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        UIClanListItem temp = item.GetComponent<UIClanListItem>();

        if (temp == null)
        {
            return;
        }

        // Rows read ClanManager's stored list directly; this tab keeps no list of its own.
        ClanInfo info = cm.recommendClanList[index];
        temp.SetClanInfo(info, _clanMainPanel, OnJoinClan);
    }

    private void OnJoinClan(UIClanListItem selected)
    {
        if (selected == null)
        {
            return;
        }

        string popupKey = "ClanInfoPopup";
        // An info popup that is already open is not opened again.
        if (!UIPopupManager.instance.IsShowPopup(popupKey))
        {
            Intent intent = new Intent();
            intent.AddIntentData("CLAN_IDX", selected.info.ClanIdx);
            intent.AddIntentData("PARENT", _clanMainPanel);
            intent.AddIntentData("CLAN_INFO", selected.info);
            UIPopupUtil.ShowPopup(popupKey, intent, true);
        }
    }

    #region input search button
    public void OnSearchButton()
    {
        // The check is repeated here even though the button follows OnInputChange. On failure a
        // toast shows the localized text under Scene_Social_Popup_Search_AddFriendFail.
        if (!IsValidInput())
        {
            Toast toast = Toast.Create(BaseTable<LangId, RawDictionary, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_Search_AddFriendFail"));
            toast.Show();
            return;
        }

        // Sends the raw input value. A successful reply with null info means no clan matched and
        // shows the NoClan toast; a failed result shows nothing.
        ClanManager.instance.SearchClan(_input.value,
            (result, searchClanInfo) =>
        {
            if (result.isSuccess)
            {
                if (searchClanInfo != null)
                {
                    string popupKey = "ClanInfoPopup";
                    if (!UIPopupManager.instance.IsShowPopup(popupKey))
                    {
                        Intent intent = new Intent();
                        intent.AddIntentData("CLAN_IDX", searchClanInfo.ClanIdx);
                        intent.AddIntentData("PARENT", _clanMainPanel);
                        intent.AddIntentData("CLAN_INFO", searchClanInfo);
                        UIPopupUtil.ShowPopup(popupKey, intent, true);
                    }
                }
                else
                {
                    Toast toast = Toast.Create(BaseTable<LangId, RawDictionary, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_ClanSearchResult_NoClan"));
                    toast.Show();
                    return;
                }
            }
        });
    }
    #endregion

    /// <summary>
    /// Keeps the search button's enabled state in step with IsValidInput as the text changes.
    /// </summary>
    public void OnInputChange()
    {
        if (IsValidInput())
        {
            _searchButton.isEnabled = true;
        }
        else
        {
            _searchButton.isEnabled = false;
        }
    }

    private bool IsValidInput()
    {
        if (_input == null)
        {
            return false;
        }

        // Both length bounds are inclusive: "ab" passes and "a" fails, 16 characters pass and 17
        // fail.
        if (_input.value.Length < 2 || _input.value.Length > 16)
        {
            return false;
        }

        return true;
    }

    private void ShowClanRecommend()
    {
        _scrollView.gameObject.SetActive(true);
        _searchResultLabel.gameObject.SetActive(false);
    }
    private void ShowNoClan()
    {
        _scrollView.gameObject.SetActive(true);
        _searchResultLabel.gameObject.SetActive(false);
    }

    #region tab callback
    public override void OnClose()
    {
    }

    public override void OnEnterPanel()
    {
        Init();
    }

    /// <summary>
    /// Leaving clears the input and disables the button, so old search text is gone when the player
    /// comes back.
    /// </summary>
    public override void OnLeavePanel()
    {
        _input.value = string.Empty;
        _searchButton.isEnabled = false;
    }
    #endregion
}
