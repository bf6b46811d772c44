/*
 * Cost confirmation popup that sets the title, contents and price, and picks the cost icon by
 * type. It also reads optional next, close and confirm-text values from the intent. OnOK runs the
 * next callback and closes the popup only if CLOSE_ON_OK was passed as true; OnClose runs the
 * close callback.
 */
using System;
using Evdebex;
using UnityEngine;

public class UICommonNewCostPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel titleText;

	[SerializeField]
	private UILabel descText;

	[SerializeField]
	private UILabel sellCostLabel;

	[SerializeField]
	private UISprite costTypeSprite;

	[SerializeField]
	private UILabel confirmText;

	[SerializeField]
	private GameObject buttonOk;

	[SerializeField]
	private GameObject buttonYes;

	[SerializeField]
	private GameObject buttonNo;

	private CommonPopupType _popupType;

	/// <summary>
	/// Defaults to false, so without CLOSE_ON_OK the popup stays open after OK.
	/// </summary>
	private bool closeOnOk;

	private string costType;

	private OnClickAction _onCostCallback;

	private OnClickAction _onCloseCallback;

	public override void OnCreate(Intent it)
	{
		string costValue = (string)it["COST_VALUE"];
		titleText.text = (string)it["TITLE"];
		descText.text = (string)it["CONTENTS"];
		sellCostLabel.text = costValue;
		costType = it["COST_TYPE"] as string;
		// "S" selects the glove star sprite, and other types get their price icon. COST_TYPE must
		// be present, because a null costType is dereferenced here.
		if (costType.Equals("S"))
		{
			costTypeSprite.spriteName = "TCH_CommonGUI_ico_GlovesStar_1";
		}
		else
		{
			costTypeSprite.spriteName = MarlboroExtension.GetPriceIconName(costType);
		}
		if (it.Contains("ON_NEXT"))
		{
			_onCostCallback = it["ON_NEXT"] as OnClickAction;
		}
		if (it.Contains("ON_CLOSE"))
		{
			_onCloseCallback = it["ON_CLOSE"] as OnClickAction;
		}
		if (it.Contains("CLOSE_ON_OK"))
		{
			closeOnOk = (bool)it["CLOSE_ON_OK"];
		}
		if (it.Contains("TEXT_CONFIRM"))
		{
			confirmText.text = it["TEXT_CONFIRM"] as string;
		}
		InitPopupButtonType();
	}

	public override void OnClose()
	{
		if (_onCloseCallback != null)
		{
			_onCloseCallback();
		}
	}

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

	/// <summary>
	/// The OK type shows only OK, and YES_NO shows Yes and No; any other type hides all three
	/// buttons.
	/// </summary>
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
