/*
 * Runs the profile picture picker. OnCreate registers this popup as the static instance and gives
 * the scroll view one row per profile table entry, with the change button disabled until an entry
 * is picked. Cells report selection through the static OnItemSelect, so the static fields link
 * cells and popup while it is open, and OnClose clears them. The buttons follow the selected
 * entry: owned entries get the change button, buyable ones the buy button with their price, and
 * all others a disabled change button. Changing or buying sends a request to the profile picture
 * service and updates cells in its callback.
 */
using System.Linq;
using Champion.UI;
using Evdebex;
using Evdebex.ProfileItem;
using Evdebex.Rewards;
using Evdebex.Xml;
using UnityEngine;

public class UIProfileSelectPopup : UIPopupActivity {
	#region variable
		[SerializeField] UIRecyclingScrollView	scView;
		[SerializeField] UIPriceItem			piceItem;
		[SerializeField] UICustomButton			btnBuy;
		[SerializeField] UICustomButton			btnChange;
		
		/// <summary>
		/// Shared with the cells: set by OnItemSelect and cleared in OnClose.
		/// </summary>
		static UIProfileSelectItem	selectedItem;
        public	static UIProfileSelectItem	equipItem;
	
		static UIProfileSelectPopup	instnace;
		static System.Action cnb;
		static System.Action cnc;

	#endregion

	#region Builtin Methods
	public override void OnClose()
	{
		instnace = null;
		selectedItem = null;
        equipItem = null;
	}

	public static void OnItemSelect(UIProfileSelectItem select)
	{
		// Choosing the current cell again does nothing; otherwise the old cell loses its
		// highlight.
		if(selectedItem == select)
			return;
		
		if(selectedItem)
			selectedItem.Deselect();
		
		selectedItem = select;
		
		// instnace is null before OnCreate and after OnClose, and selection then only records the
		// cell.
		if(instnace != null)
			instnace.RefreshBtn();
	}

	/// <summary>
	/// Purchase callback: Set is run again on the selected cell so that its new ownership shows,
	/// then the buttons are updated.
	/// </summary>
	private void OnRefresh()
	{
		selectedItem.Refresh();
		RefreshBtn();
	}

	private void RefreshBtn()
	{
		// Enabled first; only the equipped and unavailable cases disable it again.
		btnChange.isEnabled = true;

		if(selectedItem.isOwn)
		{
			btnChange.gameObject.SetActive(true);
			btnBuy   .gameObject.SetActive(false);

            if (equipItem != null && equipItem == selectedItem)
            {
                btnChange.isEnabled = false;
                btnChange.SetDisableStringID("Toast_ProfileChange_Equip");
            }
            
		}
		else if (selectedItem.tableData.PurchaceType != "N")
		{
			btnChange.gameObject.SetActive(false);
			btnBuy   .gameObject.SetActive(true);
			piceItem.SetPrice(selectedItem.tableData.PurchaceType, selectedItem.tableData.PriceValue);
		}
		else
		{
			btnChange.isEnabled = false;
			btnChange.SetDisableStringID("Toast_ProfileChange_Unavailable");
			btnChange.gameObject.SetActive(true);
			btnBuy   .gameObject.SetActive(false);
		}
	}
	#endregion
	
	#region UI Event
	public void ClickChange()
	{
		// Choosing the cell that is already equipped sends nothing.
		if (equipItem == selectedItem)
		{
			return;
		}

		// The default entry sends the URL stored from the linked Facebook profile. Other entries
		// send ImgUrl but pass Img to the refresh listener, and Img is what Set compares with the
		// thumbnail.
		if (selectedItem.tableData.isDefaultProfile)
		{
			ProfilePictureService.RequestUpdateProfile(ProfilePictureService.defaultProfileURL, () =>
			{
				if (ProfilePictureService.actRefreshProfile != null)
				{
					ProfilePictureService.actRefreshProfile(ProfilePictureService.defaultProfileURL);
				}

				selectedItem.Equip();
			});
		}
		else
		{
			ProfilePictureService.RequestUpdateProfile(selectedItem.tableData.ImgUrl, () =>
			{
				if (ProfilePictureService.actRefreshProfile != null)
				{
					ProfilePictureService.actRefreshProfile(selectedItem.tableData.Img);
				}

				selectedItem.Equip();
			});
		}

		// Disabled right away, before the request completes, so further taps do nothing.
		btnChange.isEnabled = false;
		btnChange.SetDisableStringID("Toast_ProfileChange_Equip");
	}

	public void ClickPurchase()
	{

		// Type "B" prices are checked against SCoin and cash types against money. Any other type
		// goes through the soft-currency check, whose two callbacks send the purchase with the
		// flag false or true.
		if (selectedItem.tableData.PurchaceType.Equals("B"))
		{
			if (UIPopupShortcut.CheckSCoin(selectedItem.tableData.PriceValue))
			{
				ProfilePictureService.RequestPurchaseProfile(selectedItem.tableData.itemID, false, OnRefresh);
			}
		}
		else if (RewardTypes.IsCash(selectedItem.tableData.PurchaceType))
		{
			if (UIPopupShortcut.CheckMoney(selectedItem.tableData.PriceValue, true, true, false))
			{
				ProfilePictureService.RequestPurchaseProfile(selectedItem.tableData.itemID, true, OnRefresh);
			}
		}
		else
		{
			ResourceShortage.CheckSoftCurrency(selectedItem.tableData.PriceValue,
			() =>
			{
				ProfilePictureService.RequestPurchaseProfile(selectedItem.tableData.itemID, false, OnRefresh);
			},
			() =>
			{
				ProfilePictureService.RequestPurchaseProfile(selectedItem.tableData.itemID, true, OnRefresh);
			});
		}
	}
	#endregion
	
	#region Private Methods
	public override void OnCreate(Intent it)
	{
		instnace = this;

		// The row count is the table size, and OnScrolling maps each row index to the entry at
		// that position in the table's enumeration order.
		scView.Initialization(ProfileItemTable.Items.Count, OnScrolling);
		btnChange.isEnabled = false;		
		btnChange.SetDisableStringID("Toast_ProfileChange_UnSelect");
    }

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIProfileSelectItem profileItem = item.GetComponent<UIProfileSelectItem>();
		if(profileItem)
		{
			profileItem.Set(ProfileItemTable.Items.ElementAt(index).Value);
			// A reused selected row now shows another entry, so the buttons follow that entry.
			if(profileItem == selectedItem)
				RefreshBtn();
		}
	}
	#endregion
}
