/*
 * Lets the player buy a nickname change. Typing resets the submit button, and OnCheckName enables
 * it for a non-empty name. OnSubmitName checks hard currency before asking the server to change
 * the profile. A failed request shows a message chosen by error code. Success closes the popup,
 * broadcasts OnPurchaseSuccess, invalidates the stored last-login name and runs the callback
 * passed in the intent. Price, icon and item description come from the shop entry for
 * _nameChangeProductID.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.StringTable;
using Champion.UI;
using UnityEngine.SceneManagement;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.Shop;
using TelteRex;
using Facebook.Unity;
using System;
using DG.Tweening;

public class UINameChangePopup : UIPopupActivity
{
    [SerializeField]
    private UILabel _desc;
    [SerializeField]
    private UILabel _desc_size;
    [SerializeField]
    private UILabel _price;
    [SerializeField]
    private UISprite _priceIcon;
    [SerializeField]
    private UICustomButton _submitBtn;
    [SerializeField]
    private UIInput _input;
    [SerializeField]
    private int _nameChangeProductID;

    private ShopBaseData _inappData;
    private string _changeName;
    private string _itemDesc;
    private Action _callBack;

    /// <summary>
    /// Submit availability lives in the button's enabled flag. With no button it reads as false and
    /// writes are ignored.
    /// </summary>
    private bool canSubmit
    {
        get
        {
            return _submitBtn != null ? _submitBtn.isEnabled : false;
        }

        set
        {
            if (_submitBtn != null)
            {
                _submitBtn.isEnabled = value;
            }
        }
    }

    private string descText
    {
        set
        {
            if (_desc != null)
            {
                _desc.text = value;
            }
        }
    }

    public override void OnCreate(Intent it)
    {
        // A CALLBACK value that is not an Action leaves _callBack null, and success then skips the
        // invoke.
        _callBack = it["CALLBACK"] as Action;
        ShopBaseData data = ShopPurchaseTable.Instance.GetPurchaseData(_nameChangeProductID);
        if (data != null)
        {
            _price.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_NameChange_Price_Color", data.priceAmount);
            _priceIcon.spriteName = data.priceType.GetPriceIconName();
            _itemDesc = data.itemDesc;
        }
        descText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NameChange_Des_Defulat");
        _desc_size.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NameChange_Des_NickNameSize");
        // The input's child label shows the current user name as the starting text.
        UILabel label = _input.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = MonoSingleton<PCDataManager>.instance.userName;
        }
        canSubmit = false;
    }

    public override void OnClose()
    {
    }

    public void OnSubmitName()
    {
        // The shop entry is looked up again here, and if it is missing the tap does nothing.
        ShopBaseData data = ShopPurchaseTable.Instance.GetPurchaseData(_nameChangeProductID);
        if (data != null)
        {
            ResourceShortage.CheckHardCurrency(data.priceAmount, delegate ()
            {
                RequestChangeName();
            });
        }
    }

    private void RequestChangeName()
    {
        // Sends _changeName as captured by the last OnCheckName, not the live input text. This is
        // why OnInputChange clears canSubmit until the name is checked again.
        CharacterService.RequestChangeUserProfile(_nameChangeProductID, "CHANGE_NAME", _changeName, delegate (TelteRex.MaldivesResult result)
        {
            if (!result.isSuccess)
            {
                OnCheckNameResult(result);
            }
            else
            {
                OnChangeNameSuccess();
            }
        });
    }

    public void OnCheckName()
    {
        _changeName = _input.value;
        if (string.IsNullOrEmpty(_changeName))
        {
            // An empty name shows the missing-name text and keeps submit disabled.
            _desc.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NameChange_Des_NameLess");
            canSubmit = false;
            return;
        }
        canSubmit = true;
    }

    public void OnInputChange()
    {
        canSubmit = false;
    }

    private void OnCheckNameResult(MaldivesResult result)
    {
        if (result.isSuccess == true)
        {
            descText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_NameChange_Des_Success");
            canSubmit = true;
            return;
        }

        canSubmit = false;

        // Codes 15002, 15003 and 15005 have their own messages, and any other failure code shows
        // the generic invalid-name text. Submit stays disabled until the name is checked again.
        switch (result.errorCode)
        {
            case 15002:
                descText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Register_BadName_Spam");
                break;
            case 15003:
                descText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Server_ErrorCode_15003");
                break;
            case 15005:
                descText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Server_ErrorCode_15005");
                break;
            default:
                descText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Register_BadName_Invalid");
                break;
        }
    }

    private void OnChangeNameSuccess()
    {
        // Closes the popup first, then broadcasts the purchase to all panels and invalidates the
        // cached last-login name before running the callback.
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        MonoSingleton<UIPanelManager>.instance.BroadcastToAll("OnPurchaseSuccess");
        GameService.InvalidateLastLoginUserName();
        if (_callBack != null)
        {
            _callBack.Invoke();
        }
    }
}
