/*
 * Fills a shop slot from offer data: name and description are looked up as string ids, price type
 * and amount come from the shop table entry for the product id, and the image is set from the
 * data.
 */
using UnityEngine;

using Evdebex.Shop;
using Evdebex.Xml;

using Evdebex.StringTable;

using Champion.UI;
using TelteRex;

using DG.Tweening;

public class UICRMSlot : MonoBehaviour
{
	[SerializeField]
	private UILabelHelper itemName;

	[SerializeField]
	private UILabelHelper itemDesc;

	[SerializeField]
	private UITexture itemTexture;

	[SerializeField]
	private UILabelHelper itemPrice;

	[SerializeField]
	private UIPriceItem priceItem;

	public int packageID
	{
		get;
		private set;
	}

	public void SetSlot(int productID, SelectCRMOptionData data)	
	{
		ShopData table = ShopTable.Instance.Get(productID);

		itemName.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(data.Name));
		itemDesc.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(data.Desc));
		itemPrice.DoRefresh(table.priceAmount);

		itemTexture.SetTexture(data.Image);
		priceItem.SetPrice(table.priceType, table.priceAmount);

		this.packageID = data.PackageID;
	}

	/// <summary>
	/// Reads the product id from the data itself and, unlike the other overload, leaves itemPrice
	/// and packageID as an earlier call set them.
	/// </summary>
	public void SetSlot(CRMProductData data)			
	{
		ShopData table = ShopTable.Instance.Get(data.productID);

		itemName.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(data.Name));
		itemDesc.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(data.CRMDesc));

		priceItem.SetPrice(table.priceType, table.priceAmount);
		itemTexture.SetTexture(data.Image);
	}

}
