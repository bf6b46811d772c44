/*
 * Runs the clan creation popup. OnCreate shows the configured creation cost and its currency icon,
 * preselects the first mark and sets the confirm button from the current name length. Mark clicks
 * go through OnMarkSelect, which clears every highlight, lights the clicked one and stores the
 * index parsed from that object's name in _curMark. OnCreateBtn rejects an empty name or a missing
 * mark with a toast. It then lets ResourceShortage.CheckSoftCurrency pick one of two callbacks,
 * each calling CreateClan with a one-letter type. CreateClan sends the name, mark key and a random
 * notice to ClanManager, and OnResult refreshes the parent panel and closes the popup.
 */
using System;
using System.Collections.Generic;
using Champion.UI;
using Evdebex.GameCustomData;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIClanCreatePopup : UIPopupActivity
{
	[SerializeField]
	private UIInput _nameInput;

	[SerializeField]
	private UILabelHelper _price;

	[SerializeField]
	private GameObject _markList;

	[SerializeField]
	private UICustomButton _okBtn;

	[SerializeField]
	private UISprite _priceIcon;

	[SerializeField]
	private GameObject _objFirst;

	private UIClanMainPanel _parentPanel;
	/// <summary>
	/// A value of -1 means no mark is chosen, and OnCreateBtn refuses to continue while it stays
	/// negative.
	/// </summary>
	private int _curMark = -1;

	/// <summary>
	/// Mark keys sent to the server, indexed by the number in each mark object's name; an object
	/// named "3" selects "clanmark4".
	/// </summary>
	private string[] _strMark = new string[]
	{
		"clanmark1",
		"clanmark2",
		"clanmark3",
		"clanmark4",
		"clanmark5",
		"clanmark6",
		"clanmark7",
		"clanmark8"
	};

	public override void OnCreate(Intent it)
	{
		_parentPanel = it["PARENT"] as UIClanMainPanel;

		int cost = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCost();

		bool clanCreateCostCashType = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCostCashType();

		_price.DoRefresh(cost);

		string priceIconName = MarlboroExtension.GetPriceIconName(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCostCashTypeString());

		_priceIcon.spriteName = priceIconName;

		// Selecting _objFirst here sets _curMark as soon as the popup opens, provided that
		// object's name parses as an index.
		OnMarkSelect(_objFirst);
		OnInputText();
	}

	public override void OnClose()
	{
	}

	public void InitMarkList()
	{
		foreach (UIClanCreateMarkItem markItem in _markList.GetComponentsInChildren<UIClanCreateMarkItem>())
		{
			markItem.selectObj.SetActive(false);
		}
	}

	public void OnCreateBtn()
	{
		int num = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCost();

		bool clanCreateCostCashType = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanCreateCostCashType();

		// Both checks below show the same string key, and the toast appears only when the table
		// returns non-empty text.
		if (string.IsNullOrEmpty(_nameInput.value))
		{
			string item = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ToastPopup_CharacterCreate_SameNickname_Des");

			if (!string.IsNullOrEmpty(item))
			{
				Toast toast = Toast.Create(item);
				toast.Show();
			}

			return;
		}

		if (_curMark < 0)
		{
			string item2 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ToastPopup_CharacterCreate_SameNickname_Des");

			if (!string.IsNullOrEmpty(item2))
			{
				Toast toast2 = Toast.Create(item2);
				toast2.Show();
			}

			return;
		}

		// The first callback sends type "G" and the second sends "C"; CreateClan turns "C" into
		// true for ClanManager and anything else into false.
		ResourceShortage.CheckSoftCurrency(num, delegate
		{
			CreateClan("G");
		}, delegate
		{
			CreateClan("C");
		});
	}

	protected void CreateClan(string type)
	{
		string[] spreadNames = new string[]
		{
			BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Clan_AutoNotice_1.000"),
			BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Clan_AutoNotice_2.000"),
			BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Clan_AutoNotice_3.000")
		};

		// Random.Range with int bounds excludes the upper bound, so spreadId is 0, 1 or 2.
		int spreadId = UnityEngine.Random.Range(0, spreadNames.Length);

		MonoSingleton<ClanManager>.instance.CreateClan(type == "C", _nameInput.value, _strMark[_curMark], spreadNames[spreadId], true, OnResult);
	}

	public void OnResult()
	{
		_parentPanel.OnRefresh(true);
		OnCancel();
	}

	public void OnMarkSelect(GameObject obj)
	{
		InitMarkList();

		UIClanCreateMarkItem markItem = obj.GetComponent<UIClanCreateMarkItem>();

		if (markItem != null)
		{
			markItem.selectObj.SetActive(true);
		}

		// int.Parse throws if the object's name is not a number, and the value must also be below
		// 8 for the _strMark lookup in CreateClan.
		_curMark = int.Parse(obj.name);
	}

	public void OnInputText()
	{
		int length = _nameInput.value.Length;

		// Confirm is enabled only for 2 to 16 characters, so a 1-character or 17-character name
		// disables it.
		_okBtn.isEnabled = (length >= 2 && length <= 16);
	}
}
