/*
 * Lets the player pick one glove from a gear group, either to claim it from a reward mail or to
 * buy it as a shop product. OnCreate reads optional mail and in-app item data from the intent and
 * shows the OK button only with mail and the purchase button only with in-app data. It then
 * resolves the gear group through GetGroupData, fills the recycling scroll view with one row per
 * gear ID, and spawns the ring-girl NPC. Clicking a row stores it as the current selection, moves
 * the shared outline onto it, opens its detail view and hides the left panel. OnOkClick and
 * OnPurchaseClick both require that selection and one free gear slot before calling the mail or
 * shop service.
 */
using System;
using System.Collections.Generic;
using Evdebex;
using TelteRex;

using Evdebex.Mail;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using UnityEngine;
using Evdebex.Bill;

public class UIGloveSelectPopup : UIPopupActivity
{
	[SerializeField] protected TCImageButton _cancelButton;

    [SerializeField] protected TCImageButton _okButton;
    [SerializeField] protected TCImageButton _purchaseButton;
    [SerializeField] protected UISprite _purchasePriceSprite;
    [SerializeField] protected UILabel _purchasePriceLabel;

    [SerializeField] protected UIRecyclingScrollView _scrollView;

    [SerializeField] protected UIGearDetailView _gloveManageView;

    [SerializeField] protected UILabel _purchaseTitleLabel;
    [SerializeField] protected Transform _ringGirlDummy;

    [SerializeField] protected GameObject _leftGO;

    /// <summary>
    /// A single outline instance, created on the first click and reparented to each later
    /// selection.
    /// </summary>
    private GameObject outLineObj;
    /// <summary>
    /// Set only by OnListItemClick; it stays null until the player clicks a row.
    /// </summary>
    private GameObject currentSelectedGloveObj;
    
    protected MailData _mailData;
    protected OnClickAction _mailOnRead;

    protected InAppItemData _inAppItemData;

    public override void OnCreate(Intent it)
    {
        if (it.Contains("MAIL_DATA"))
        {
            _mailData = (MailData)it["MAIL_DATA"];
            // The read callback is taken only together with mail data.
            _mailOnRead = (OnClickAction)it["MAIL_ON_READ"];
        }

        if (it.Contains("IN_APP_ITEM_DATA"))
        {
            _inAppItemData = (InAppItemData)it["IN_APP_ITEM_DATA"];
        }

        if (_mailData == null)
        {
            _okButton.gameObject.SetActive(false);
        }
        else
        {
            _okButton.gameObject.SetActive(true);
        }

        if (_inAppItemData == null)
        {
            _purchaseButton.gameObject.SetActive(false);
        }
        else
        {
            _purchaseButton.gameObject.SetActive(true);

            int productID;
            // The price is shown only when the product ID parses as an int and the shop has that
            // product; otherwise the sprite and label keep their prefab values.
            if (int.TryParse(_inAppItemData.productID, out productID))
            {
                GameShopProduct shopProductData = MaldivesGameShop.Instance.FindProduct(productID);

                if(shopProductData != null)
                {
                    _purchasePriceSprite.spriteName = shopProductData.PriceType.GetPriceIconName();
                    _purchasePriceLabel.text = StringTable.Instance.Format("Popup_GlovesSelect_Purchase_SelectCostColor", shopProductData.PriceAmount.ToString("n0"));
                }
            }
        }
        
        int consumeItemId = 0, gruopId = 0;
        GearSelectGroupData groupData;
        // The groupData it returns can be null when a lookup fails, and the scroll view setup
        // below then shows an empty list.
        if (!GetGroupData(out consumeItemId, out gruopId, out groupData))
            groupData = null;

        // The title key ends with the consume item ID, for example 3001 gives
        // "..._ConsumeItemID_3001". It ends with 0 when GetGroupData failed before finding an ID.
        _purchaseTitleLabel.text = StringTable.Instance.GetItem(string.Format("Scene_GlovesSelectProduct_GlovesSelectGuide_ConsumeItemID_{0}", consumeItemId));
        
        // The row count is 0 without group data. The callback fills each recycled row from the
        // gear ID at its index.
        _scrollView.Initialization(groupData != null ? groupData.GearsIDList.Count : 0, (item, index) => 
        {
            if (item == null || item.target == null || groupData == null)
                return;

            UIGloveShopListItem script = item.target.GetComponent<UIGloveShopListItem>();
            if (script == null)
                return;
            
            GearItemData gearData = GearItemTable.Instance.Get(groupData.GearsIDList[index]);
            if (gearData == null)
                return;

            script.init(gearData, gameObject, false);

            // The drag component is added only if missing, so reused rows don't collect
            // duplicates.
            if (script.gameObject.GetComponent<UIRecyclingDragScrollView>() == null)
                script.gameObject.AddComponent<UIRecyclingDragScrollView>();
        });

        // The NPC is created under the dummy transform with its mouth animation switched off.
        GameObject npcGO = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", _ringGirlDummy.gameObject);
        if (npcGO != null)
        {
            Mesh2DAnimation mesh2DAnim = npcGO.GetComponent<Mesh2DAnimation>();
            if (mesh2DAnim != null)
            {
                mesh2DAnim.SetActiveMouth(false);
            }
        }
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// In-app data takes precedence over mail. The chain goes from product (in-app only) to consume
    /// item, to its param parsed as a group ID, to the group row. The method returns false at the
    /// first failing step, but returns true even when the final group lookup yields null.
    /// consumeItemId is assigned as soon as it is known, so the caller can use it even when a later
    /// step fails.
    /// </summary>
    private bool GetGroupData(out int consumeItemId, out int gruopId, out GearSelectGroupData groupData)
    {
        consumeItemId = 0;
        gruopId = 0;
        groupData = null;

        if (_inAppItemData != null)
        {
            int productID;
            if (!int.TryParse(_inAppItemData.productID, out productID))
                return false;

            GameShopProduct shopProductData = MaldivesGameShop.Instance.FindProduct(productID);
            if (shopProductData == null)
                return false;

            consumeItemId = shopProductData.ItemID;

            ConsumeItemData consumeItemData = ConsumeItemTable.Instance.Get(shopProductData.ItemID);
            if (consumeItemData == null)
                return false;

            // The param must be an integer string, for example "12" gives group 12.
            if (!int.TryParse(consumeItemData.param, out gruopId))
                return false;

            groupData = GearSelectGroupTable.Instance.Get(gruopId);
            return true;
        }
        else if (_mailData != null)
        {
            consumeItemId = _mailData.RewardItemID;

            ConsumeItemData consumeItemData = ConsumeItemTable.Instance.Get(_mailData.RewardItemID);
            if (consumeItemData == null)
                return false;

            if (!int.TryParse(consumeItemData.param, out gruopId))
                return false;

            groupData = GearSelectGroupTable.Instance.Get(gruopId);
            return true;
        }

        return false;
    }

	//OK버튼을 눌렀을때에 수령처리
	public void OnOkClick()
	{
        // The Unity object bool test is false for both a null reference and a destroyed object.
        if (!currentSelectedGloveObj)
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_RewardConfrim_DoNotSelect_Title"), StringTable.Instance.GetItem("Popup_RewardConfrim_DoNotSelect_Desc"));
            return;
        }
        
        // Requires room for one more gear item before claiming.
        if(!UIPopupShortcut.CheckGearInventory(1))
        {
            return;
        }
        
        UIGloveShopListItem script = currentSelectedGloveObj.GetComponent<UIGloveShopListItem>();
        if (script == null)
            return;
        
		if (script.currentGearItemData == null)
			return;

        // Sends the mail index and the chosen gear's itemID. On success the popup closes before
        // the reward popup opens; on failure the server error is shown. The mail-read callback
        // runs in both cases.
        MailService.ReadGloveSelectMail(_mailData.MailIdx, script.currentGearItemData.itemID, (result, mailIdx, rewardInfo) =>
        {
            if(result.isSuccess)
            {
                OnCancel();
                UIPopupUtil.ShowRewardPopup(rewardInfo, false, StringTable.Instance.GetItem("Popup_RewardConfrim_Title"), null, true);
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
			
			if (_mailOnRead != null)
			    _mailOnRead();
        });
	}

    public void OnPurchaseClick()
    {
        if (!currentSelectedGloveObj)
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_RewardConfrim_DoNotSelect_Title"), StringTable.Instance.GetItem("Popup_RewardConfrim_DoNotSelect_Desc"));
            return;
        }

        if (!UIPopupShortcut.CheckGearInventory(1))
        {
            return;
        }
        
        UIGloveShopListItem script = currentSelectedGloveObj.GetComponent<UIGloveShopListItem>();
        if (script == null)
            return;

        if (script.currentGearItemData == null)
            return;

        int productID;
        // A product ID that does not parse ends the click silently.
        if (!int.TryParse(_inAppItemData.productID, out productID))
            return;

        ShopItemData shopItemData = GameItemTable.Instance.GetShopItemData(productID);
        if (shopItemData == null)
            return;

        //재화 체크
        if (!UIPopupShortcut.CheckMoney(shopItemData.priceAmount, shopItemData.priceType))
            return;
        
        // Buys the product with the chosen gear's itemID. Success closes this popup and shows the
        // reward; failure shows the server error.
        GameItemService.PurchaseGloveSelect(productID, script.currentGearItemData.itemID, (result, reward) =>
		{
			if (result.isSuccess)
			{
                if(shopItemData != null)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic["ProductGroup"] = shopItemData.productGroup;
                    dic["ProductID"] = shopItemData.productID;
                    dic["ProductType"] = shopItemData.productType;
                    dic["ItemID"] = shopItemData.itemID;
                    dic["ItemCount"] = shopItemData.itemCount;
                    dic["PriceAmount"] = shopItemData.priceAmount;
                    dic["PriceType"] = shopItemData.priceType;
                }

				OnCancel();
				UIPopupUtil.ShowRewardPopup(reward, false, StringTable.Instance.GetItem("Popup_RewardConfrim_Title"), null, true);
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
    }

    /// <summary>
    /// Restores the left panel that OnListItemClick hid.
    /// </summary>
    public void OnGloveViewCloseClick()
    {
        _leftGO.SetActive(true);
    }

    public void OnListItemClick(GameObject clickObject)
    {
        if (clickObject == null)
            return;

        currentSelectedGloveObj = clickObject;

        // The outline moves before the component check, so any clicked object is highlighted.
        RefreshOutLineObject(clickObject);

        UIGloveShopListItem script = clickObject.GetComponent<UIGloveShopListItem>();
        if (script == null)
            return;
        if (script.currentGearItemData != null)
        {
            _gloveManageView.OnShowGloveSelct(script.currentGearItemData.itemID);
        }
        _leftGO.SetActive(false);

    }

    private void RefreshOutLineObject(GameObject parent)
    {
        if (parent == null)
            return;

        if(outLineObj == null)
        {
            string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveOutline");
            // Created under the first clicked row; later clicks only reparent it.
            outLineObj = GameObjectUtils.AttatchObject(parent.transform, prefabPath);
        }

        outLineObj.SetActive(true);
        // Reparenting keeps the world transform, so scale and local position are reset to centre
        // the outline on the new row at unit scale.
        outLineObj.transform.parent = parent.transform;
		outLineObj.transform.localScale = Vector3.one;
		outLineObj.transform.localPosition = Vector3.zero;
	}
}
