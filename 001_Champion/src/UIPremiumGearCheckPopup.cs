/*
 * Asks the player to confirm an action on premium gear, with the message chosen by GearCheckType
 * (sell, upgrade, donate or dismantle) from an inspector-set table. Counts of exclusive and omega
 * gear are shown only when positive. If the toggle is on when OK is pressed, a flag is saved under
 * IGNORE_PREMIUM_GEAR_CHECK_POPUP_KEY before the normal OK handling runs.
 */
using System;

using UnityEngine;
using System.Collections.Generic;
using TelteRex.Util;
using Evdebex.StringTable;

public class UIPremiumGearCheckPopup : UIPopupActivity
{
	public const string IGNORE_PREMIUM_GEAR_CHECK_POPUP_KEY = "IgnorePremiumGearCheckPopup";

	public override void OnClose()
	{

	}
		
	public override void OnCreate (Intent it)
	{
		SetOnOK(it);
		SetContent(it);
		SetGearCount(it);
	}

	private void SetContent(Intent it)
	{
		if(content != null && it.Contains("GEAR_CHECK_TYPE")) {
			GearCheckType gearCheckType = (GearCheckType)it["GEAR_CHECK_TYPE"];
			// The first entry whose type matches sets the text; with no match, the label keeps its
			// current text.
			for(int i = 0; i < contentStringKeys.Count; i++) {
				ContentStringKey contentStringKey = contentStringKeys[i];
				if(contentStringKey.type == gearCheckType) {
					content.text = StringTable.Instance.GetItem(contentStringKey.stringId);
					return;
				}
			}
		}
	}

	private void SetGearCount(Intent it)
	{
		if(exclusiveCountLabel != null && it.Contains("EXCLUSIVE_COUNT")) {
			int exclusiveCount = (int)it["EXCLUSIVE_COUNT"];
			// A count of zero or less hides the label instead of showing 0.
			if(exclusiveCount > 0) {
				exclusiveCountLabel.gameObject.SetActive(true);
				exclusiveCountLabel.DoRefresh(exclusiveCount);
			} else {
				exclusiveCountLabel.gameObject.SetActive(false);
			}
		}
		
		if(omegaCountLabel != null && it.Contains("OMEGA_COUNT")) {
			int omegaCount = (int)it["OMEGA_COUNT"];
			if(omegaCount > 0) {
				omegaCountLabel.gameObject.SetActive(true);
				omegaCountLabel.DoRefresh(omegaCount);
			} else {
				omegaCountLabel.gameObject.SetActive(false);
			}
		}
	}

	public override void OnOK()
	{
		// The flag is only ever set to true here; leaving the toggle off writes nothing.
		if(toggle.value == true) {
			CommonUtil.SetBool(IGNORE_PREMIUM_GEAR_CHECK_POPUP_KEY, true);
		}
		
		base.OnOK();
	}

	#region Inspector members
	[SerializeField]
	private UILabel content;
	[SerializeField]
	private List<ContentStringKey> contentStringKeys;
	[SerializeField]
	private UILabelHelper exclusiveCountLabel;
	[SerializeField]
	private UILabelHelper omegaCountLabel;
	[SerializeField]
	private UIToggle toggle;
	#endregion

	#region Public members
	public enum GearCheckType
	{
		Sell,
		Upgrade,
		Donate,
		Dismantle
	}

	/// <summary>
	/// Serializable so each type-to-string-id pair can be edited in the inspector list.
	/// </summary>
	[Serializable]
	public class ContentStringKey
	{
		public GearCheckType type;
		public string stringId;
	}
	#endregion
}
