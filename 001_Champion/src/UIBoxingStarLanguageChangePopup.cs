/*
 * Lets the player pick the game language from a scrolling list and, after a confirmation popup,
 * stores it and restarts the game. Init works out the current language and builds the list of
 * supported languages, sorted by their localized display names, once per open.
 * OnSelectedLanguageButton shows that list, fills the recycling scroll view through OnScrolling
 * and scrolls the current language into view. Picking a row goes through OnSelectLanguage to
 * OnChangeLanguage, which asks for confirmation only when the choice differs from the active
 * language. OnClose drops the list so the next Init rebuilds it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;

public class UIBoxingStarLanguageChangePopup : MonoBehaviour
{
	[SerializeField]
	private LanguageListItem _selectedLanguage;

	[SerializeField]
	private UIWidget _flagListObjects;

	[SerializeField]
	private GameObject _boxCollider;

	[SerializeField]
	private UIRecyclingScrollView _scrollView;

	[SerializeField]
	private UIPanel _scollBackgroundPanel;

	/// <summary>
	/// Used when the string table reports no language yet.
	/// </summary>
	private	LangId _defaultNationForUnselectors = LangId.KO;	// 아무것도 모르고 설정에 들어왔을경우.
	private LangId	selectedLanguage;
	/// <summary>
	/// Keyed by the localized display name, compared case-insensitively, so rows are in
	/// alphabetical order of the names the player sees, and a scroll index maps to a key by its
	/// position.
	/// </summary>
	private SortedList<string, LangId>	languageList;

	private System.Action _callBack = null;
	private bool canSubmit = false;

	/// <summary>
	/// Visibility is read back from the widget alpha, so only an alpha of exactly 1 counts as
	/// shown; the setter also switches the box collider on or off along with it.
	/// </summary>
	bool isShowLanguageList {
		get {
			return _flagListObjects != null ? _flagListObjects.alpha == 1f : false;
		}
		set {
			if (_flagListObjects != null) {
				_flagListObjects.alpha = value ? 1f : 0f;
			}

			if (_boxCollider != null) {
				_boxCollider.SetActive(value);
			}
		}
	}

    public  void	Init()
	{
		LangId	autoSelectionNation = LangId.None;
		selectedLanguage = StringTable.Language;
		if (selectedLanguage == LangId.None)
		{
			selectedLanguage = _defaultNationForUnselectors;
		}
		
		if (languageList == null) {
			languageList = new SortedList<string, LangId>( StringComparer.InvariantCultureIgnoreCase );
			for (int i = 0; i < EnumUtil<LangId>.Instance.EnumCount; i++) { 
				LangId langId = EnumUtil<LangId>.Instance.EnumValues[ i ];
				if (langId == LangId.KO_EN || langId == LangId.None || !StringTable.CheckSupportLanguage( langId ))
					continue;

				// Stays None when the current language is not among the supported ones, and in
				// that case the header item is given None.
				if (autoSelectionNation == LangId.None && langId == selectedLanguage)
					autoSelectionNation = langId;

				string strID = string.Format ("Scene_OptionPopup_Language_{0}", langId);
				string localized;
				if( Evdebex.StringTable.StringTable.Instance.TryGetItem( strID, out localized ) )
				{
					// When two languages share a display name, only the first in enum order is
					// kept.
					if( languageList.ContainsKey( localized ) )
						continue;

					languageList.Add( localized, langId );
				}
			}
		}

		_selectedLanguage.SetLanguage(autoSelectionNation);

		SetScrollviewDepth();
    }

	private void SetScrollviewDepth()
	{
		if (_scrollView == null)
			return;

		UIPanel scrollPanel = _scrollView.GetComponent<UIPanel>();
		if (scrollPanel != null)
		{
			// Puts the background one depth above the scroll panel; for example, a scroll panel at
			// depth 10 gives 11.
			_scollBackgroundPanel.depth = scrollPanel.depth + 1;
		}
	}

	public void OnSelectedLanguageButton()
	{
		isShowLanguageList = true;
		_scrollView.Initialization( languageList.Count, OnScrolling );
		AutoSelect();
		UpdateSelectMark();
	}

	void AutoSelect()
	{
		string strID = string.Format ("Scene_OptionPopup_Language_{0}", selectedLanguage);
		string localized = Evdebex.StringTable.StringTable.Instance.GetItem( strID );
		if (!languageList.ContainsKey( localized ))
		{
			_scrollView.AutoScroll(languageList.Count / 2);
			return;
		}
		
		// This is the position in the alphabetical list, the same index OnScrolling uses.
		int index = languageList.IndexOfKey(localized);

		// With more than five rows the index is clamped to 2..Count-3, so the selection is not
		// pinned at an edge; with five or fewer rows the middle row is used.
		if (languageList.Count > 5)
		{
			// 맨 위쪽
			if (index < 2) { index = 2; }
			// 맨 아래쪽
			else if (index > languageList.Count - 3) { index = languageList.Count - 3; }
		}
		else
		{
			// 중앙에 나오게.
			index = languageList.Count / 2;
		}
		
		// 리스트 3줄범위 중간칸일때 리스트 중앙에 위치하게 만들기.
		index += 1;
		// The index is shifted by one and then by the row count before AutoScroll gets it. For
		// example, with 10 rows and the selection at 0, it clamps to 2, becomes 3, then -7. The
		// not-found path above passes Count/2 without this shift.
		index -= languageList.Count;
		_scrollView.AutoScroll(index);
	}

	private void OnScrolling( UIRecyclingListItem item, int index )
	{
		LanguageListItem langItem = item.GetComponent<LanguageListItem>();
		if (langItem == null)
		{
			return;
		}
		
		LangId	langId = LangId.None;
		// The scroll view's row index is taken as a position in the sorted keys.
		string key = languageList.Keys[ index ];
		languageList.TryGetValue(key, out langId);
		if (langId != LangId.None)
			langItem.SetLanguage(langId, OnSelectLanguage);

		// Marks are refreshed on every row fill, since a recycled row may now show a different
		// language.
		UpdateSelectMark();
	}

	void UpdateSelectMark()
	{
		foreach( UIRecyclingListItem item in _scrollView.Items)
		{
			LanguageListItem	langItem = item.GetComponent<LanguageListItem>();
			// Stops the whole loop at the first row that lacks a LanguageListItem.
			if (langItem == null)
				return;
			
			langItem.SetSelected( langItem.langId == selectedLanguage );
		}
	}

	void OnSelectLanguage(LanguageListItem selected)
	{
		if (selected == null)
			return;
		// Picking the already active language leaves canSubmit false, so the list just closes with
		// no popup.
		canSubmit = selected.langId != StringTable.Language;
		isShowLanguageList = false;
		OnChangeLanguage(selected);
	}

	// 언어 변경
	public void OnChangeLanguage(LanguageListItem selected)
	{
		if( !canSubmit )
			return;

		UIPopupUtil.ShowCommonPopup(
			Evdebex.StringTable.StringTable.Instance.GetItem("Popup_LanguagePackApplicationGuide_Title"), 
			Evdebex.StringTable.StringTable.Instance.GetItem("Popup_LanguagePackApplicationGuide_Desc"), true, 
			onConfirm: () => {
				// Runs only on confirm; the cancel handler is empty, so cancelling changes neither
				// the language nor the settings.
				selectedLanguage = selected.langId;

				string strID = string.Format ("Scene_OptionPopup_Language_{0}", selected.langId);
				string localized = Evdebex.StringTable.StringTable.Instance.GetItem( strID );
				LangId langId = LangId.None;
				// The header is updated through the display-name lookup, so a language whose name
				// is not a list key keeps the old header.
				languageList.TryGetValue(localized, out langId);
				
				if (langId != LangId.None)
					_selectedLanguage.SetLanguage(langId);
				
				Evdebex.StringTable.StringTable.Instance.Release();
				
				MaldivesLocale.SelectLanguage( selectedLanguage );
				Champion.Util.Configuration.SetLanguage( selectedLanguage );
				
				// 게임 재시작
				if( Application.isPlaying )
					TelteRexController.Instance.Restart();
			}, 
			onCancel: () => {
				
			}
		);
	}

	public void	DisableLanguageList()
	{
		isShowLanguageList = false;
	}

	public void	OnClose()
	{
		// The next Init sees null and rebuilds the list from the string table.
		languageList = null;
	}
}
