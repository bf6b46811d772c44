/*
 * Lets a clan change its mark. OnCreate finds the index of the clan's current SymbolMarkId in
 * _strMark, highlights that mark object with both its select and before-select markers, keeps the
 * change button disabled and shows the change cost. OnMarkSelect moves the select highlight,
 * records the chosen mark key and enables the button only when the key differs from the current
 * one. OnChangeBtn goes through the hard-currency check and sends the new mark to ClanManager. On
 * the reply it runs the SUCCESS action and closes.
 */
using Champion.UI;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIClanMarkChangePopup : UIPopupActivity
{
	[SerializeField]
	private UILabelHelper _price;

	[SerializeField]
	private GameObject _markList;

	[SerializeField]
	private UICustomButton _changeButton;

	private UIClanManagementInfoTab _parentPanel;
	private string _prefabName;
	private string _selectName;
	private System.Action _success;
	private int _curMark = -1;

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
		_parentPanel = it["PARENT"] as UIClanManagementInfoTab;
		_success = it["SUCCESS"] as System.Action;

		InitMarkList();

		string symbolMarkId = MonoSingleton<ClanManager>.instance.clanInfo.SymbolMarkId;

		// Mark objects are named by index, so "clanmark3" maps to the object named "2". If no key
		// matches, _prefabName stays null and no object gets highlighted.
		for (int i = 0; i < _strMark.Length; i++)
		{
			if (symbolMarkId.CompareTo(_strMark[i]) == 0)
			{
				_prefabName = i.ToString();
				break;
			}
		}

		foreach (UIClanCreateMarkItem markItem in _markList.GetComponentsInChildren<UIClanCreateMarkItem>())
		{
			if (markItem.name.CompareTo(_prefabName) == 0)
			{
				markItem.selectObj.SetActive(true);
				markItem.beforeSelectObj.SetActive(true);
				break;
			}
		}

		// The button starts disabled, so a change needs a mark click through OnMarkSelect, which
		// also sets _selectName.
		_changeButton.isEnabled = false;

		_price.DoRefresh(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeMarkCost());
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

	public void OnMarkSelect(GameObject obj)
	{
		InitMarkList();

		UIClanCreateMarkItem markItem = obj.GetComponent<UIClanCreateMarkItem>();

		if (markItem != null)
		{
			markItem.selectObj.SetActive(true);
		}

		// As in the create popup, the object name must parse to an index from 0 to 7.
		_curMark = int.Parse(obj.name);
		_selectName = _strMark[_curMark];

		bool isNewMark = true;

		string symbolMarkId = MonoSingleton<ClanManager>.instance.clanInfo.SymbolMarkId;

		for (int i = 0; i < _strMark.Length; i++)
		{
			if (symbolMarkId.CompareTo(_selectName) == 0)
			{
				isNewMark = false;
				break;
			}
		}

		_changeButton.isEnabled = isNewMark;
	}

	public void OnChangeBtn()
	{
		int clanChangeMarkCost = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChangeMarkCost();

		ResourceShortage.CheckHardCurrency(clanChangeMarkCost, delegate
		{
			MonoSingleton<ClanManager>.instance.ChangeClanMark(_selectName, delegate (
			TelteRex.MaldivesResult result,
			ClanInfo packet_clanInfo)
			{
				_success();
				OnCancel();
			});
		});
	}
}
