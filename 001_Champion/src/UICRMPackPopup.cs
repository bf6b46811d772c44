/*
 * Popup for a CRM package: it reads a buy callback and a product id from the intent, shows the
 * product's texts, and fills the slots with the options of the product's CRM group.
 */
using Evdebex.StringTable;
using Evdebex.Shop;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UICRMPackPopup : UIPopupActivity
{
	[SerializeField]
	private List<UICRMSlot> listSlot;

	[SerializeField]
	private UILabelHelper titleName;

	[SerializeField]
	private UILabelHelper desc;

	[SerializeField]
	private UILabelHelper eventString;

	private UIShopProductCRM.OnClickAction OnClickBuy;
	
	public override void OnCreate (Intent it)
	{
		if(it.Contains("CLICK_BUY_BUTTON") == true)
		{
			OnClickBuy = (UIShopProductCRM.OnClickAction) it["CLICK_BUY_BUTTON"];
		}

		if (it.Contains("PRODUCT_ID") == true)
		{
			int productId = (int)it["PRODUCT_ID"];

			CRMProductData productData = ShopPurchaseTable.Instance.GetPurchaseData(productId) as CRMProductData;

			// Name and Notice are string-table keys, while CRMDesc is shown as stored.
			titleName.DoRefresh (StringTable.Instance.GetItem (productData.Name));
			desc.DoRefresh (productData.CRMDesc);
			eventString.DoRefresh (StringTable.Instance.GetItem (productData.Notice));

			// Group 0 fills no option slots, and options beyond the slot count are dropped.
			if(productData.CRMGroup != 0)
			{
				List<SelectCRMOptionData> selectedCRMData = CRMOptionTable.Instance.GetSelectCRMData(productData.CRMGroup);
				for(int zz = 0; zz < selectedCRMData.Count; zz++)
				{
					if(zz >= listSlot.Count)
						continue;

					listSlot[zz].SetSlot(productId, selectedCRMData[zz]);
				}
			}
		}
	}

	/// <summary>
	/// Passes the clicked slot's packageID to the buy callback, then closes through OnCancel
	/// whether or not a callback was set.
	/// </summary>
	public void OnClickBuyButton(UICRMSlot clickSlot)
	{
		if (OnClickBuy != null)
		{
			OnClickBuy(clickSlot.packageID);
		}
		base.OnCancel();
	}

	public override void OnClose()
	{

	}
}
