/*
 * Cost confirmation popup. OnCreate fills the title, text and price labels from the intent, picks
 * the cost icon and layout by cost type, and shows OK or Yes/No buttons by popup type. The cost
 * callback runs on OK or through OnCallFunction.
 */
using System;
using Evdebex;
using UnityEngine;

public class UICommonCostPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel titleText;

	[SerializeField]
	private UILabel descText;

	[SerializeField]
	private UILabel gloveCostDescText;

	[SerializeField]
	private UILabel costBtnText;

	[SerializeField]
	private UILabel sellCostLabel;

	[SerializeField]
	private UISprite costTypeSprite;

	[SerializeField]
	private GameObject buttonOk;

	[SerializeField]
	private GameObject buttonYes;

	[SerializeField]
	private GameObject buttonNo;

	[SerializeField]
	private UITable otherCostTable;

	[SerializeField]
	private GameObject gloveCostObjects;

	private CommonPopupType _popupType;

	private string costType;

	private OnClickAction _onCostCallback;

	private bool closeOnOk = true;

	public override void OnCreate(Intent it)
	{
		string costValue = (string)it["COST_VALUE"];
		titleText.text = (string)it["TITLE"];
		descText.text = (string)it["CONTENT"];
		costBtnText.text = (string)it["COST_BTN_NAME"];
		gloveCostDescText.text = costValue;
		sellCostLabel.text = costValue;
		costType = it["COST_TYPE"] as string;
		// Optional keys: when absent, the callback stays null, the popup type keeps its default
		// and closeOnOk stays true.
		if (it.Contains("COST_BTN_CLICK"))
		{
			_onCostCallback = it["COST_BTN_CLICK"] as OnClickAction;
		}
		if (it.Contains("POPUP_TYPE"))
		{
			_popupType = (CommonPopupType)it["POPUP_TYPE"];
		}
		if (it.Contains("ON_CANCEL"))
		{
			SetOnCancel(it);
		}
		if (it.Contains("CLOSE_ON_OK"))
		{
			closeOnOk = (bool)it["CLOSE_ON_OK"];
		}
		// Cost type "S" uses the glove star sprite and the glove label group; any other type uses
		// a price icon and the other-cost table. COST_TYPE must be present, because costType is
		// dereferenced here.
		if (costType.Equals("S"))
		{
			costTypeSprite.spriteName = "TCH_CommonGUI_ico_GlovesStar_1";
		}
		else
		{
			costTypeSprite.spriteName = MarlboroExtension.GetPriceIconName(costType);
		}
		otherCostTable.gameObject.SetActive(!costType.Equals("S"));
		gloveCostObjects.SetActive(costType.Equals("S"));
		if (otherCostTable != null)
		{
			otherCostTable.repositionNow = true;
		}
		InitPopupButtonType();
	}

	public override void OnClose()
	{
	}

	/// <summary>
	/// When closeOnOk is false, the popup stays open and only the callback runs; otherwise it
	/// closes first and then calls back.
	/// </summary>
	public override void OnOK()
	{
		if (closeOnOk)
		{
			base.OnOK();
		}
		if (_onCostCallback != null)
		{
			_onCostCallback();
		}
	}

	public void OnCallFunction()
	{
		if (_onCostCallback != null)
		{
			_onCostCallback();
		}
	}

	private void InitPopupButtonType()
	{
		if (buttonOk != null)
		{
			buttonOk.SetActive(_popupType == CommonPopupType.OK);
		}
		if (buttonYes != null)
		{
			buttonYes.SetActive(_popupType == CommonPopupType.YES_NO);
		}
		if (buttonNo != null)
		{
			buttonNo.SetActive(_popupType == CommonPopupType.YES_NO);
		}
	}
}
