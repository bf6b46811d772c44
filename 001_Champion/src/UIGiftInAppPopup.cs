/*
 * Popup for gifting an item to a friend. OnCreate reads item and shop data from the intent, builds
 * the friend list once, and clears any selection. It then fills the name, image, price and
 * description, either from the billing product when the item is billed or from the shop data
 * otherwise. A friend choice arrives through OnFriendSelected, which records the friend's member
 * index and name. OnOK refuses to send until a friend is chosen, then passes the item and that
 * index to GameItemManager.
 */
using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Bill;
using Evdebex.GameItem;
using Evdebex.Friend;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using UnityEngine;

public class UIGiftInAppPopup : UIPopupActivity
{
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private UIScrollView scrollview;
	[SerializeField]
	private GiftFriendListItem listItemPrefab;

	[SerializeField]
	private UILabelHelper friendName;
	[SerializeField]
	private UISprite itemImage;
	[SerializeField]
	private UILabelHelper itemName;
	[SerializeField]
	private UILabelHelper itemDesc;
	[SerializeField]
	private UILabelHelper itemPrice;
	[SerializeField]
	private UISprite iconPrice;
	
	protected InAppItemData itemData;
	protected ShopItemData shopData;
	/// <summary>
	/// Nullable so that null means no friend is chosen yet; OnOK relies on this.
	/// </summary>
	protected long? friendMemberIdx;
	/// <summary>
	/// Set once the list is built, so a later OnCreate does not add duplicate rows.
	/// </summary>
	protected bool created;
	
	protected List<GameObject> cachedList = new List<GameObject>();

	/// <summary>
	/// These setters silently skip labels that are not assigned in the inspector.
	/// </summary>
	protected string itemNameText
	{
		set
		{
			if (itemName != null)
			{
				itemName.Text = value;
			}
		}
	}
	protected string priceText
	{
		set
		{
			if (itemPrice != null)
			{
				itemPrice.Text = value;
			}
		}
	}
	protected string friendNameText
	{
		set
		{
			if (friendName != null)
			{
				friendName.Text = value;
			}
		}
	}

	public override void OnCreate(Intent it)
	{   
		itemData = it["ITEM_DATA"] as InAppItemData;		
        shopData = it["SHOP_DATA"] as ShopItemData;
        
        // The friend list is built before the item-data check, so it appears even when no item
        // data was passed.
        CreateFriendList();
        friendNameText = string.Empty;
        friendMemberIdx = null;

		if (itemData == null)
			return;

        itemNameText = itemData.GetDisplayName();
        
		if(itemImage != null)
			itemImage.spriteName = itemData.ImageName;
		
        if (itemData.isBill)
        {
            // If no billing product matches the ID, Init returns early and the name from
            // GetDisplayName stays.
            BillGoodsInfo productItem = MaldivesPurchase.Find(itemData.productID);
            
            Init(productItem);
        }
        else
        {
            Init(shopData);
        }
    }

	void Init(BillGoodsInfo productItem)
    {
        if(productItem == null)
            return;

        // Replaces the display name with the amount, using group separators: 12000 becomes
        // "12,000" under an English culture.
        itemNameText = productItem.GoodsAmount.ToString("n0");
        priceText = MaldivesPurchase.GetPrice(productItem);

		if(itemDesc != null)
		{
			itemDesc.DoRefresh(productItem.GoodsAmount.ToString("n0"));
        }
	}
	
	void Init(ShopItemData shopData)
	{
		if(shopData == null)
			return;

		if(itemDesc != null)
		{
			// The shop path updates only the description; the price label is not set here.
			itemDesc.DoRefresh(shopData.itemCount);
	}
	}

	public override void OnOK()
	{
		if (friendMemberIdx == null)
		{
			UIPopupUtil.ShowCommonPopup("선물 하기", "선물 받을 친구를 선택해주세요");
			return;
		}

		// Calling .Value is guarded by the null check above.
		GameItemManager.instance.GiftItem(itemData, friendMemberIdx.Value);
	}

	public override void OnClose()
	{

	}

	private void CreateFriendList()
	{
		if (created)
			return;

		if (grid == null || listItemPrefab == null)
			return;

		if (!MaldivesFriend.Available)
			return;

		int length = MaldivesFriend.Count;
		for (int i = 0; i < length; ++i)
		{
			var friendData = MaldivesFriend.IndexOf(i);
			// A row whose instantiation fails is skipped. A row without a GiftFriendListItem is
			// destroyed. Only working rows reach cachedList.
			GameObject obj = GameObjectUtils.AttatchObject(grid.transform, listItemPrefab.gameObject);
			if (obj == null) continue;

			GiftFriendListItem item = obj.GetComponentInChildren<GiftFriendListItem>();
			if (item == null)
			{
				GameObject.Destroy(obj);
				continue;
			}
			
            item.Init(gameObject, scrollview, friendData);

            cachedList.Add(obj);
		}

        created = true;
    }

    void OnFriendSelected(FriendProfileData selected)
    {
        if (selected == null)
            return;

        // Every row gets OnFriendSelected with no argument before the new choice is stored;
        // DontRequireReceiver keeps rows without that method from raising an error.
        foreach (GameObject go in cachedList)
        {
            go.SendMessage("OnFriendSelected", SendMessageOptions.DontRequireReceiver);
        }

        friendMemberIdx = selected.MemberIdx;
        friendNameText = selected.UserName;
    }
}
