/*
 * Builds and shows the game's recurring popups through one static helper: guest-account purchase
 * and login prompts, server and client error messages, currency and gear-inventory shortage
 * checks, shop item details and reward boxes. Each method reads display text from the string
 * table, puts it and any click callbacks into an Intent under UIPopupUtil or popup-specific keys,
 * and hands that Intent to UIPopupUtil or queues it as a PopupTask on SerialTaskManager. The
 * Check* methods return true when the action may go ahead and otherwise show a popup and return
 * false, so callers must stop on false. Server failures flow from CreateServerRequestFailed into
 * ShowErrorCode. The inventory path can pass from CheckGearInventory through CheckMoney to
 * OnPurchaseInventory.
 */
using System.Collections.Generic;

using Champion;
using Champion.Extension;

using UnityEngine;

using TelteRex.Util;

using StringTableBase = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

// 매번 똑같은 코드 입력하기 귀찮을 때 만들어놓는 편의성 구현.
public class UIPopupShortcut
{
  private static UIPopupActivity.OnClickAction onPopupChargeShort;
  private static UIPopupActivity.OnClickAction onPopupAdShort;
  private static UIPopupActivity.OnClickAction onPopupEquipPrestigeShort;

  /// <summary>
  /// Returns true when a popup was shown and the caller must not continue the purchase. A guest
  /// account gets the login guide unless a tutorial is running, in which case it returns false and
  /// the purchase proceeds. _onClose is passed on as the popup's cancel action.
  /// </summary>
  public static bool CheckBuyItemForGuestUser(UIPopupActivity.OnClickAction _onClose = null)
  {
    bool isGuestAccount = PCDataManager.instance.guestLogin;
    // Both conditions are needed: TutorialManager.Use alone does not mean a tutorial step is
    // active, so Current must also be non-null.
    bool isTutorialPlaying = TutorialManager.Use && TutorialManager.Current != null;

    if (isGuestAccount && !isTutorialPlaying)
    {
      var title = StringTableBase.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Title");
      var description = StringTableBase.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Desc");

      OnGuestConnectPopup(title, description, _onClose);

      return true;
    }

    return false;
  }

  /// <summary>
  /// Unlike CheckBuyItemForGuestUser, this reads the guest state from GameService.isGuest rather
  /// than PCDataManager. A guest gets the purchase guide popup with action handed to it. Anyone
  /// else has action invoked at once, and a null action does nothing.
  /// </summary>
  public static void CheckBuyInAppItemForGuest(UIPopupActivity.OnClickAction action)
  {
    bool isGuestAccount = GameService.isGuest;

    if (isGuestAccount)
    {
      var title = StringTableBase.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Title");
      var description = StringTableBase.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Desc");

      UIPopupUtil.ShowCommonPopup(title, description, false, action, null, null, null);
    }
    else if (action != null)
    {
      action.Invoke();
    }
  }

  // 첫 튜토 클리어 시 게스트 계정이면 카카오 연동 유도
  public static void CheckTutorialForGuestUser()
  {
    // Shows the login prompt only for guests; other accounts see nothing.
    bool isGuestAccount = PCDataManager.instance.guestLogin;

    if (isGuestAccount)
    {
      var title = StringTableBase.Instance.GetItem("Popup_TutorialComplete_KakaoLogIn_Title");
      var description = StringTableBase.Instance.GetItem("Popup_TutorialComplete_KakaoLogIn_Desc");

      OnGuestConnectPopup(title, description);
    }
  }

  /// <summary>
  /// Shared by both guest checks. It builds a YES_NO illustrated popup: the yes button runs
  /// OnRequestLogout and the no button runs _onClose, which may be null. Button labels come from
  /// the string table, while the colour ids are passed as raw keys for the popup to resolve.
  /// </summary>
  private static void OnGuestConnectPopup(string title, string contents, UIPopupActivity.OnClickAction _onClose = null)
  {
    Intent popupIntent = new Intent();

    popupIntent.AddIntentData<string>(UIPopupUtil.TITLE, title);
    popupIntent.AddIntentData<string>(UIPopupUtil.CONTENTS, contents);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_OK, OnRequestLogout);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_CANCEL, _onClose);

    // 어짜피 appleId 유저는 guest로 접속 불가능하니 Kakao로만 연동하면 된다.
    popupIntent.AddIntentData<CommonPopupType>(UIPopupUtil.POPUP_TYPE, CommonPopupType.YES_NO);
    popupIntent.AddIntentData<string>(UIPopupUtil.ON_YES_NAME, StringTableBase.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Button_LogIn"));
    popupIntent.AddIntentData<string>(UIPopupUtil.YES_COLORID, "Common_Popup_Button_Yes_Color");
    popupIntent.AddIntentData<string>(UIPopupUtil.ON_NO_NAME, StringTableBase.Instance.GetItem("Popup_GuestGoodsPurchaseGuide_Button_Close"));
    popupIntent.AddIntentData<string>(UIPopupUtil.NO_COLORID, "Common_Popup_Button_No_Color");

    popupIntent.AddIntentData<string>(UIPopupUtil.COACH_MESH_ILLUST, "Textures/Coach_illust/CoachMesh_illust_Coach099");

    // Shown asynchronously with the illustrated popup prefab rather than the common popup, so the
    // coach texture path set above is used.
    UIPopupUtil.ShowPopup(CommonlllustPopup.PREFAB_NAME, popupIntent, isAsync: true);
  }

  /// <summary>
  /// Confirming this popup runs OnRequestLogout, the same handler as the yes button of the guest
  /// popup.
  /// </summary>
  public static void ShowConvertChannellingPopup()
  {
    UIPopupUtil.ShowCommonPopup(
      title: StringTableBase.Instance.GetItem("Popup_KakaoLogIn_Title"),
      contents: StringTableBase.Instance.GetItem("Popup_KakaoLogIn_Desc"),
      onConfirm: OnRequestLogout);
  }

  private static void OnRequestLogout()
  {
  }

  /// <summary>
  /// Asks for confirmation before buying an inventory expansion for price in hard currency. The
  /// popup stays open when its cost button is pressed (CLOSE_ON_OK false). The click closes it only
  /// after the currency check passes, so it remains on screen if the player cannot pay.
  /// </summary>
  public static void ShowInventoryPurchasePopup(string title, string desc, long price, System.Action onPurchaseSuccess)
  {
    // The delegate captures price and onPurchaseSuccess, so the values given at call time are used
    // when the button is clicked later.
    UIPopupActivity.OnClickAction OnClickAction = delegate ()
    {
      // CheckHardCurrency gets the price and a continuation. The continuation closes the cost
      // popup first and then requests the purchase through OnPurchaseInventory.
      ResourceShortage.CheckHardCurrency(price, () => {
        UIPopupManager.instance.ClosePopup();
        OnPurchaseInventory(onPurchaseSuccess);
      });
    };

    Intent popupIntent = new Intent();
    popupIntent[UIPopupUtil.TITLE] = title;
    popupIntent[UIPopupUtil.CONTENT] = desc;
    popupIntent[UIPopupUtil.COST_BTN_NAME] = StringTableBase.Instance.GetItem("Popup_GlovesInvenExpend_PurchaseGuide_Button_SlotOpen");
    // The "n0" format groups thousands with no decimals in the current culture; for example, 12000
    // becomes "12,000" in an English culture.
    popupIntent[UIPopupUtil.COST_VALUE] = StringTableBase.Instance.Format("Common_CashCost_Color", price.ToString("n0"));
    popupIntent[UIPopupUtil.COST_TYPE] = "C";
    popupIntent[UIPopupUtil.COST_BTN_CLICK] = OnClickAction;
    popupIntent[UIPopupUtil.CLOSE_ON_OK] = false;

    // Queued on SerialTaskManager rather than shown directly, so it takes its turn with other
    // serial popup tasks. ImmediateTrigger and Default priority mean it has no extra wait
    // condition.
    PopupTask task = new PopupTask(
        new ImmediateTrigger(),
        priority: SerialTaskPriority.Default,
        popupInfo: new PopupInfo(name: "CommonCostPopup", intent: popupIntent, isAsync: true));

    SerialTaskManager.instance.AddSerialTask(task);
  }

  /// <summary>
  /// Sends the expansion request and reports the result. On failure the server error popup is shown
  /// through CreateServerRequestFailed.
  /// </summary>
  private static void OnPurchaseInventory(System.Action onPurchaseSuccess)
  {
    // The next cost tier is looked up from the current maximum before the request is sent. Its
    // DeltaCount is what the success message reports as the number of added slots.
    var invItem = Evdebex.Xml.BaseTable<byte, Evdebex.UserData.InventoryCostItem, Evdebex.UserData.InventoryCostContainer, Evdebex.UserData.InventoryCostTable>.Instance.GetNextItem(PCDataManager.instance.InventoryMaxCount);

    // The request flag is true only while the current game mode is ShowGloveShop.
    bool pofType = MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ShowGloveShop;
    GameItemService.RequestPurchaseInventory(pofType, (result) =>
    {
      if (result.isSuccess)
      {
        // The caller's callback runs before the completion popup is shown, and a null callback is
        // skipped.
        if (onPurchaseSuccess != null) { onPurchaseSuccess(); }
        UIPopupUtil.ShowCommonPopup(StringTableBase.Instance.GetItem("Popup_GlovesInvenExpend_Complete_Title"), StringTableBase.Instance.Format("Popup_GlovesInvenExpend_Complete_Desc", invItem.DeltaCount));
      }
      else
      {
        CreateServerRequestFailed(result);
      }
    });
  }

  /// <summary>
  /// Builds the message text from the error tag and code, then shows an OK popup. For example,
  /// CLIENT with code 5 looks up "Client_ErrorCode_5". If that key exists it is formatted with
  /// detailMessage; otherwise "Client_ErrorCode_Common" is formatted with the number 5. A tag not
  /// listed in the switch leaves the message empty.
  /// </summary>
  public static void ShowErrorCode(TelteRex.MaldivesResult.ErrorTag errorTag, int errorCode, string detailMessage = "", UIPopupActivity.OnClickAction onAction = null)
  {
    string popupTitle = StringTableBase.Instance.GetItem("Popup_Error_Title");

    string popupMessage = string.Empty;
    switch (errorTag)
    {
      case TelteRex.MaldivesResult.ErrorTag.KAKAO:
        var stringKeyKakao = string.Format("Kakao_StatusCode_{0}", errorCode);
        if (StringTableBase.Instance.IsExist(stringKeyKakao))
        {
          popupMessage = StringTableBase.Instance.Format(stringKeyKakao, detailMessage);
        }
        else
        {
          stringKeyKakao = "Kakao_StatusCode_Error";
          popupMessage = StringTableBase.Instance.Format(stringKeyKakao, errorCode);
        }
        break;

      case TelteRex.MaldivesResult.ErrorTag.CLIENT:
        var stringKeyClient = string.Format("Client_ErrorCode_{0}", errorCode);
        if (StringTableBase.Instance.IsExist(stringKeyClient))
        {
          popupMessage = StringTableBase.Instance.Format(stringKeyClient, detailMessage);
        }
        else
        {
          stringKeyClient = "Client_ErrorCode_Common";
          popupMessage = StringTableBase.Instance.Format(stringKeyClient, errorCode);
        }
        break;

      case TelteRex.MaldivesResult.ErrorTag.SERVER:
        // Server code 30001 does not produce an error popup at all. Control goes to
        // CheckGearInventory, which shows its own inventory popup, and this method returns.
        if (errorCode == 30001)
        {
          CheckGearInventory();
          return;
        }

        var stringKeyServer = string.Format("Server_ErrorCode_{0}", errorCode);
        if (StringTableBase.Instance.IsExist(stringKeyServer))
        {
          popupMessage = StringTableBase.Instance.Format(stringKeyServer, detailMessage);
        }
        else
        {
          stringKeyServer = "Server_ErrorCode_Common";
          popupMessage = StringTableBase.Instance.Format(stringKeyServer, errorCode);
        }
        break;
    }

    Intent popupIntent = new Intent();
    popupIntent.AddIntentData<string>(UIPopupUtil.TITLE, popupTitle);
    popupIntent.AddIntentData<string>(UIPopupUtil.CONTENTS, popupMessage);
    popupIntent.AddIntentData<CommonPopupType>(UIPopupUtil.POPUP_TYPE, CommonPopupType.OK);
    // The same onAction is registered for OK and cancel, so the follow-up runs however the player
    // dismisses the popup.
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_OK, onAction);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_CANCEL, onAction);
    UIPopupUtil.ShowCommonPopup(popupIntent, true, true);
  }

  /// <summary>
  /// Turns a failed request result into the right reaction. The checks run in order and can replace
  /// onAction before ShowErrorCode is called.
  /// </summary>
  public static void CreateServerRequestFailed(TelteRex.MaldivesResult result, UIPopupActivity.OnClickAction onAction = null, int overrideErrCode = 0)
  {
    // Code 10005 shows the division league week-change popup instead of any error text, and
    // nothing below runs.
    if (result.errorCode == 10005)
    {
      MonoSingleton<DivisionLeagueManager>.instance.ShowWeekChangePopup();
      return;
    }

    // This replaces even a caller-supplied onAction, so a non-guest with code 37 is always logged
    // out on dismissal. Guests keep the caller's action.
    if (result.errorCode == 37 && GameService.loginPlatform != Evdebex.GameAuth.PlatformType.GUEST)
    {
      // 로그인 필요
      onAction = () => GameService.Logout();
    }

    // The restart fallback applies only when no action is set by this point. A FATAL result with
    // code 37 for a non-guest therefore logs out rather than restarting.
    if (result.errorLevel == TelteRex.MaldivesResult.ErrorLevel.FATAL && onAction == null)
    {
      // FATAL만 무조건 앱 재시작
      onAction = TelteRexController.Instance.Restart;
    }

    // A non-zero overrideErrCode is reported under the CLIENT tag with that code in place of the
    // result's own tag and code. The result's detailMessage is still passed through.
    ShowErrorCode(overrideErrCode == 0 ? result.errorTag : TelteRex.MaldivesResult.ErrorTag.CLIENT,
                  overrideErrCode == 0 ? result.errorCode : overrideErrCode,
                  result.detailMessage,
                  onAction);
  }

  public static void ShowRankInfoPopup(int tab = 0)
  {
    var popupIntent = new Intent();
    // The tab index selects which tab the league popup opens on, with 0 by default.
    popupIntent[UIPopupUtil.TAB] = tab;

    UIPopupUtil.ShowPopup(ChampionLeaguePopup.PREFAB_NAME, popupIntent);
  }

  /// <summary>
  /// Only the OK action is supplied; the popup is OK_CANCEL and also shows a close button, and
  /// neither of those has a callback.
  /// </summary>
  public static void ShowRewardBoxSlotFull(UIPopupActivity.OnClickAction onOK)
  {
    Intent popupIntent = new Intent();
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_OK, onOK);
    popupIntent.AddIntentData<string>(UIPopupUtil.TITLE, StringTableBase.Instance.GetItem("Popup_BoxSlotFullGuide_Title"));
    popupIntent.AddIntentData<string>(UIPopupUtil.CONTENTS, StringTableBase.Instance.GetItem("Popup_BoxSlotFullGuide_Desc"));
    popupIntent.AddIntentData<string>(UIPopupUtil.ON_OK_NAME, StringTableBase.Instance.GetItem("Popup_BoxSlotFullGuide_Button"));
    popupIntent.AddIntentData<CommonPopupType>(UIPopupUtil.POPUP_TYPE, CommonPopupType.OK_CANCEL);
    popupIntent.AddIntentData(UIPopupUtil.SHOW_CLOSE_BUTTON, true);
    UIPopupUtil.ShowPopup(RewardMessegePopup.PREFAB_NAME, popupIntent);
  }

  /// <summary>
  /// The description depends on whether slotIdx is the stance slot. The close button is hidden, so
  /// the player has to pick equip (onOK) or exit (onDismissMode).
  /// </summary>
  public static void ShowRemindEquipSkill(int presetIdx, int slotIdx, UIPopupActivity.OnClickAction onOK, UIPopupActivity.OnClickAction onDismissMode)
  {
    var title = "Popup_SkillSlotEmptyGuide_Title";

    bool isStanceSlot = SkillManager.StanceSlotIdx == slotIdx;
    var description = isStanceSlot ? "Popup_SkillSlotEmptyGuide_Desc_StanceSkill" : "Popup_SkillSlotEmptyGuide_Desc";

    Intent popupIntent = new Intent();
    popupIntent.AddIntentData<string>(UIPopupUtil.TITLE, StringTableBase.Instance.GetItem(title));
    popupIntent.AddIntentData<string>(UIPopupUtil.CONTENTS, StringTableBase.Instance.GetItem(description));
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_OK, onOK);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_CANCEL, onDismissMode);
    popupIntent.AddIntentData<CommonPopupType>(UIPopupUtil.POPUP_TYPE, CommonPopupType.YES_NO);
    popupIntent.AddIntentData<string>(UIPopupUtil.ON_YES_NAME, StringTableBase.Instance.GetItem("Popup_SkillSlotEmptyGuide_Button_SkillEquip"));
    popupIntent.AddIntentData<string>(UIPopupUtil.ON_NO_NAME, StringTableBase.Instance.GetItem("Popup_SkillSlotEmptyGuide_Button_Exit"));
    popupIntent.AddIntentData<string>(UIPopupUtil.YES_COLORID, "Common_Popup_Button_Yes_Color");
    popupIntent.AddIntentData<string>(UIPopupUtil.NO_COLORID, "Common_Popup_Button_No_Color");
    popupIntent.AddIntentData<bool>(UIPopupUtil.HIDE_CLOSE_BUTTON, true);
    UIPopupUtil.ShowCommonPopup(popupIntent, true, false);
  }

  /// <summary>
  /// Same popup as ShowRemindEquipSkill, but it always uses the general description and never the
  /// stance-slot text.
  /// </summary>
  public static void ShowRemindEquipClanSkill(UIPopupActivity.OnClickAction onOK, UIPopupActivity.OnClickAction onDismissMode)
  {
    var title = "Popup_SkillSlotEmptyGuide_Title";
    var description = "Popup_SkillSlotEmptyGuide_Desc";

    Intent popupIntent = new Intent();
    popupIntent.AddIntentData<string>(UIPopupUtil.TITLE, StringTableBase.Instance.GetItem(title));
    popupIntent.AddIntentData<string>(UIPopupUtil.CONTENTS, StringTableBase.Instance.GetItem(description));
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_OK, onOK);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_CANCEL, onDismissMode);
    popupIntent.AddIntentData<CommonPopupType>(UIPopupUtil.POPUP_TYPE, CommonPopupType.YES_NO);
    popupIntent.AddIntentData<string>(UIPopupUtil.ON_YES_NAME, StringTableBase.Instance.GetItem("Popup_SkillSlotEmptyGuide_Button_SkillEquip"));
    popupIntent.AddIntentData<string>(UIPopupUtil.ON_NO_NAME, StringTableBase.Instance.GetItem("Popup_SkillSlotEmptyGuide_Button_Exit"));
    popupIntent.AddIntentData<string>(UIPopupUtil.YES_COLORID, "Common_Popup_Button_Yes_Color");
    popupIntent.AddIntentData<string>(UIPopupUtil.NO_COLORID, "Common_Popup_Button_No_Color");
    popupIntent.AddIntentData<bool>(UIPopupUtil.HIDE_CLOSE_BUTTON, true);
    UIPopupUtil.ShowCommonPopup(popupIntent, true, false);
  }

  /// <summary>
  /// Fills the rotation shop popup with product display data and two prices. For example, a limit
  /// of 10 with 3 already bought gives a single price of GetRotationPrice(price, 3, 1) and a bundle
  /// price of GetRotationPrice(price, 3, 7).
  /// </summary>
  public static void ShowRotationItem(UIShopProductBase.ProductInfo productInfo, UIShopProductRotation.RotationProductInfo rotationProductInfo, UIPopupActivity.OnClickAction OnPopupBuyButton, UIPopupActivity.OnClickAction OnPopupBundleBuyButton)
  {
    Intent popupIntent = new Intent();
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.BUY_BUTTON, OnPopupBuyButton);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.BUNDLE_BUY_BUTTON, OnPopupBundleBuyButton);
    popupIntent.AddIntentData<string>(UIPopupUtil.TEXTURE_NAME, rotationProductInfo.productImage);
    popupIntent.AddIntentData<string>(UIPopupUtil.ITEM_TYPE_NAME,rotationProductInfo.productTypeName);
    popupIntent.AddIntentData<Evdebex.GameItem.Rarity>(UIPopupUtil.ITEM_GRADE, rotationProductInfo.productGrade);
    popupIntent.AddIntentData<int>(UIPopupUtil.ITEM_VALUE, rotationProductInfo.productValue);
    popupIntent.AddIntentData<string>(UIPopupUtil.PRODUCT_NAME,rotationProductInfo.productItemName);
    popupIntent.AddIntentData<string>(UIPopupUtil.OPTION_NAME, rotationProductInfo.productOptionName);
    popupIntent.AddIntentData<string>(UIPopupUtil.OPTION_VALUE, rotationProductInfo.productOptionValue);
    popupIntent.AddIntentData<Evdebex.GameItem.MainOptionType>(UIPopupUtil.OPTION_TYPE, rotationProductInfo.gloveType);
    // PURCHASING_LIMIT is the raw difference between the limit and the count bought, without the
    // zero floor applied to remainCount below.
    popupIntent.AddIntentData<string>(UIPopupUtil.PURCHASING_LIMIT, string.Format("{0}", rotationProductInfo.productBuyCountMax - rotationProductInfo.productBuyCount));

    var onePieceprice = Evdebex.Common.CommonLogicFunc.GetRotationPrice(productInfo.price, rotationProductInfo.productBuyCount, 1);
    popupIntent.AddIntentData<string>(UIPopupUtil.ONE_PCS_PRICE, onePieceprice.ToString());
    popupIntent.AddIntentData<string>(UIPopupUtil.PRICE_TYPE, rotationProductInfo.productPriceTypeName);

    // Clamped at zero so a buy count above the limit cannot pass a negative quantity to the price
    // calculation.
    var remainCount = Mathf.Max(0, rotationProductInfo.productBuyCountMax - rotationProductInfo.productBuyCount);
    var tenpiecePrice = Evdebex.Common.CommonLogicFunc.GetRotationPrice(productInfo.price, rotationProductInfo.productBuyCount, remainCount);

    popupIntent.AddIntentData<int>(UIPopupUtil.REMAIN_VALUE, remainCount);
    // Despite the TEN_PCS key names, the bundle price and label both use the whole remaining
    // count, not a fixed ten.
    popupIntent.AddIntentData<string>(UIPopupUtil.TEN_PCS_PRICE, tenpiecePrice.ToString());
    popupIntent.AddIntentData<string>(UIPopupUtil.TEN_PCS_STRING, remainCount.ToString());
    UIPopupUtil.ShowPopup(RotationPopup.PREFAB_NAME, popupIntent);
  }

  /// <summary>
  /// Same layout as ShowRotationItem, but the display data and purchase limit come from the gym
  /// point product table, looked up by data.productId. The price type is always "C".
  /// </summary>
  public static void ShowGymPointPopup(Evdebex.Shop.ShopProductData data, UIPopupActivity.OnClickAction OnPopupBuyButton, UIPopupActivity.OnClickAction OnPopupBundleBuyButton)
  {                                  
    Intent popupIntent = new Intent();
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.BUY_BUTTON, OnPopupBuyButton);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.BUNDLE_BUY_BUTTON, OnPopupBundleBuyButton);

    Evdebex.GympointProduct.GympointProduct gymPointData = Evdebex.Xml.BaseTable<int, Evdebex.GympointProduct.GympointProduct, Evdebex.GympointProduct.GympointProductContainer, Evdebex.GympointProduct.GympointProductTable>.Instance.Get(data.productId);
    popupIntent.AddIntentData<string>(UIPopupUtil.TEXTURE_NAME, gymPointData.Icon);
    popupIntent.AddIntentData<int>(UIPopupUtil.ITEM_VALUE, gymPointData.ItemCount);
    popupIntent.AddIntentData<string>(UIPopupUtil.PRODUCT_NAME, gymPointData.Name);

    var productBuylimit = gymPointData.BuyCount;
    popupIntent.AddIntentData<string>(UIPopupUtil.PURCHASING_LIMIT, string.Format("{0}", productBuylimit - data.buyCount));
    // The table row is cast to ShopBaseData to read priceAmount. Pricing starts from
    // data.buyCount, so later purchases of the same product can be priced differently.
    var onePiecePrice = Evdebex.Common.CommonLogicFunc.GetGymPointPrice(((Evdebex.Shop.ShopBaseData)gymPointData).priceAmount, data.buyCount, 1);
    popupIntent.AddIntentData<string>(UIPopupUtil.ONE_PCS_PRICE, onePiecePrice.ToString());

    var remainCount = Mathf.Max(0, productBuylimit - data.buyCount);
    var tenPiecePrice = Evdebex.Common.CommonLogicFunc.GetGymPointPrice(((Evdebex.Shop.ShopBaseData)gymPointData).priceAmount, data.buyCount, remainCount);
    popupIntent.AddIntentData<int>(UIPopupUtil.REMAIN_VALUE, remainCount);
    popupIntent.AddIntentData<string>(UIPopupUtil.TEN_PCS_PRICE, tenPiecePrice.ToString());
    popupIntent.AddIntentData<string>(UIPopupUtil.TEN_PCS_STRING, remainCount.ToString());

    popupIntent.AddIntentData<string>(UIPopupUtil.PRICE_TYPE, "C");
    UIPopupUtil.ShowPopup(GympointPopup.PREFAB_NAME, popupIntent);
  }

  /// <summary>
  /// Convenience overload with no ad-open callback; it forwards null for OnOpenAd.
  /// </summary>
  public static void ShowRewardBoxPopup(string title, bool isOpenNow, int immediatlyPrice, Evdebex.Box.BoxData boxData, UIPopupActivity.OnClickAction OnOpenButton = null, UIPopupActivity.OnClickAction OnOpenNowButton = null, int slotid = -1)
  {
    ShowRewardBoxPopup(title, isOpenNow, immediatlyPrice, boxData, OnOpenButton, OnOpenNowButton, null, slotid);
  }

  public static void ShowRewardBoxPopup(string title, bool isOpenNow, int immediatlyPrice, Evdebex.Box.BoxData boxData, UIPopupActivity.OnClickAction OnOpenButton, UIPopupActivity.OnClickAction OnOpenNowButton, UIPopupActivity.OnClickAction OnOpenAd, int slotid = -1)
  {
    Intent popupIntent = new Intent();
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(RewardPopup.CLICK_OPEN_BUTTON, OnOpenButton);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(RewardPopup.CLICK_OPEN_NOW_BUTTON, OnOpenNowButton);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(RewardPopup.CLICK_OPEN_AD_BUTTON, OnOpenAd);
    popupIntent.AddIntentData<int>(RewardPopup.OPEN_NOW_VALUE, immediatlyPrice);
    popupIntent.AddIntentData<bool>(RewardPopup.OPEN_NOW, isOpenNow);
    popupIntent.AddIntentData<string>(RewardPopup.TITLE, title);


    // Without boxData the popup gets no box data, image or slot id. The slot id is added only when
    // it differs from the default -1.
    if (boxData != null)
    {
      popupIntent.AddIntentData<Evdebex.Box.BoxData>(RewardPopup.BOX_DATA, boxData);
      popupIntent.AddIntentData<string>(RewardPopup.BOX_IMG, boxData.BoxImage);
      if (slotid != -1)
        popupIntent.AddIntentData<int>(RewardPopup.SLOT_ID, slotid);
    }

    UIPopupUtil.ShowPopup(RewardPopup.PREFAB_NAME, popupIntent);
  }

  /// <summary>
  /// Shown when stamina is already full.
  /// </summary>
  public static void OnFullStamina()
  {
    var title = StringTableBase.Instance.GetItem("Popup_Unserviceabillity_Title");
    var description = StringTableBase.Instance.GetItem("Popup_Unserviceabillity_ConditionDes");
    UIPopupUtil.ShowCommonPopup(title, description);
  }

  /// <summary>
  /// Only shows the not-enough-resources toast; no purchase popup is opened.
  /// </summary>
  public static void OnOutOfStamina()
  {
    ToastNotEnoughResource();
  }

  /// <summary>
  /// The int code is cast to the exception enum. Codes not listed in the switch show no popup at
  /// all.
  /// </summary>
  public static void CanNotStartRankerMatchPopup(int exceptionCode)
  {
    var title = StringTableBase.Instance.GetItem("Popup_RankerMatchLocked_Title");
    var description = string.Empty;

    switch ((Evdebex.ExceptionCode.ExceptionCodes)exceptionCode)
    {
      case Evdebex.ExceptionCode.ExceptionCodes.NEED_LOGIN:
        {
          description = StringTableBase.Instance.GetItem("Popup_RankerMatchLocked_LoginMember_Desc");
          UIPopupUtil.ShowCommonPopup(title, description);
        }
        break;

      case Evdebex.ExceptionCode.ExceptionCodes.RANK_MATCH_START_COOL_DOWN:
        {
          description = StringTableBase.Instance.GetItem("Popup_RankerMatchLocked_NowProtected_Desc");
          UIPopupUtil.ShowCommonPopup(title, description);
        }
        break;

      case Evdebex.ExceptionCode.ExceptionCodes.NOT_ENOUGH_RANK_MATCH_START_COUNT:
        {
          description = StringTableBase.Instance.GetItem("Popup_RankerMatchLocked_NoChance_Desc");
          UIPopupUtil.ShowCommonPopup(title, description);
        }
        break;

      case Evdebex.ExceptionCode.ExceptionCodes.TARGET_NOT_ENOUGH_LEADER_SCORE:
        {
          description = StringTableBase.Instance.GetItem("Popup_RankerMatchLocked_TargetNotEnoughLeaderScore_Desc");
          UIPopupUtil.ShowCommonPopup(title, description);
        }
        break;
      case Evdebex.ExceptionCode.ExceptionCodes.ALREADY_FIGHT:
        {
          description = StringTableBase.Instance.GetItem("Popup_RankerMatch_AlreadyFight_Desc");
          UIPopupUtil.ShowCommonPopup(title, description);
        }
        break;
      // This case replaces the shared title and shows an image popup with a shield texture instead
      // of a plain common popup.
      case Evdebex.ExceptionCode.ExceptionCodes.HIGH_SHIELD_SCORE:
        {
          title = StringTableBase.Instance.GetItem("Popup_SuperShielderGuide_Title");
          description = StringTableBase.Instance.GetItem("Popup_SuperShielderGuide_Desc");
          UIPopupUtil.ShowImagePopup(title, description, ImageType.Texture, "Textures/Reward_Icon/TCH_InappGUI_itm_Battleshield");
        }
        break;
    }  
  }

  /// <summary>
  /// Preselects stamina as the in-app goods type before opening the in-app purchase panel for the
  /// same type.
  /// </summary>
  private static void OnClickWantStamina()
  {
    UIInAppPanel.selectIAPGoodsType = Evdebex.GameItem.eIAPGoodsType.Stamina;
    UIPanelManager.ShowInAppPurchase((int)Evdebex.GameItem.eIAPGoodsType.Stamina);
  }

  public static void TryAchievementToastPopup()
  {
  }

  /// <summary>
  /// Shows the resource-requirement popup. Its Callback closes that popup and opens
  /// GoldBarShopPopup with the same Intent object, so the shop also receives Title, Desc, OnCancel
  /// and Callback. OnCloseGoldBarShop is added to that shared Intent only when the callback
  /// actually runs.
  /// </summary>
  public static void ShowShortagePopup(System.Action onCancel = null, System.Action onCloseGoldBarShop = null)
  {
    var title = StringTableBase.Instance.GetItem("Popup_StarWant_Title");
    var description = StringTableBase.Instance.GetItem("Popup_StarWant_Des");

    var popupIntent = new Intent();
    popupIntent.AddIntentData<string>("Title", title);
    popupIntent.AddIntentData<string>("Desc", description);

    if (onCancel != null)
    {
      popupIntent.AddIntentData<System.Action>("OnCancel", onCancel);
    }

    // This Callback is triggered by the requirement popup. It closes that popup and reopens the
    // gold bar shop with the same Intent.
    popupIntent.AddIntentData<System.Action>("Callback", delegate () {
      UIPopupManager.instance.ClosePopup();

      if (onCloseGoldBarShop != null)
      {
        popupIntent.AddIntentData<System.Action>("OnCloseGoldBarShop", onCloseGoldBarShop);
      }

      UIPopupUtil.ShowPopup("GoldBarShopPopup", popupIntent);
    });

    UIPopupUtil.ShowPopup("CommonRequireResourcePopup", popupIntent);
  }

  /// <summary>
  /// OnCancel is not used; the method only shows the not-enough-resources toast.
  /// </summary>
  public static void ShowExchangePopup(UIPopupActivity.OnClickAction OnCancel = null)
  {
    ToastNotEnoughResource();
  }

  /// <summary>
  /// isCash selects the star texts and false selects the gold texts. The wrapper delegate lets a
  /// null callback pass safely as the popup's action.
  /// </summary>
  public static void ShowNotEnoughResource(bool isCash, System.Action callback = null)
  {
    string title, desc;

    if (isCash)
    {
      title = StringTableBase.Instance.GetItem("Popup_StarWant_Title");
      desc = StringTableBase.Instance.GetItem("Popup_StarWant_Des");
    }
    else
    {
      title = StringTableBase.Instance.GetItem("Popup_GoldWant_Title");
      desc = StringTableBase.Instance.GetItem("Popup_GoldWant_CashSpend_DesforShop");
    }

    UIPopupUtil.ShowCommonPopup(title, desc, true, delegate ()
    {
      if (callback != null)
      {
        callback();
      }
    });
  }

  public static void ShowNotEnoughSCoin()
  {
    var title = StringTableBase.Instance.GetItem("Popup_SuperRichLackSuperRichCoin_Title");
    var description = StringTableBase.Instance.GetItem("Popup_SuperRichLackSuperRichCoin_Desc");
    UIPopupUtil.ShowCommonPopup(title, description);
  }

  /// <summary>
  /// A null costumeData returns without showing anything. The upgrade price comes from the set's
  /// rarity and the given level, and the description is formatted with the level first and the set
  /// name second.
  /// </summary>
  public static void ShowBuyCostumeSet(Evdebex.CostumeSet.CostumeSetData costumeData, byte costumeLevel, UIPopupActivity.OnClickAction onCallBack)
  {
    if (costumeData == null) { return; }

    var costumeName = StringTableBase.Instance.GetItem(costumeData.CostumeSetNameStringID);
    var contents = StringTableBase.Instance.Format("Popup_Costume_Upgrade_Desc_UpgradeNowGuide", costumeLevel, costumeName);
    var priceValue = Evdebex.Common.CommonLogicFunc.GetCostumeSetUpgradePrice(costumeData.CostumeSetRairity, costumeLevel);

    Intent popupIntent = new Intent();
    popupIntent[UIPopupUtil.TITLE] = StringTableBase.Instance.GetItem("Popup_Costume_UnUpgrade_Title");

    popupIntent[UIPopupUtil.COST_VALUE] = StringTableBase.Instance.Format("Popup_SubGlovesEquip_GoldCost_Color", priceValue.ToString("n0"));
    popupIntent[UIPopupUtil.CONTENT] = contents;
    popupIntent[UIPopupUtil.COST_TYPE] = "C";
    popupIntent[UIPopupUtil.POPUP_TYPE] = CommonPopupType.YES_NO;
    popupIntent[UIPopupUtil.COST_BTN_CLICK] = onCallBack;

    UIPopupUtil.ShowPopup(CommonCostPopup.PREFAB_NAME, popupIntent);
  }

  /// <summary>
  /// Returns true as soon as the balance covers price. Otherwise it sets the preselected in-app
  /// goods type (Item for cash, Staminer otherwise) before the skipPopup check, so the type is set
  /// even when no popup appears.
  /// </summary>
  public static bool CheckMoney(long price, bool isCash = false, bool exchangePopup = true, bool skipPopup = false)
  {
    if (MarlboroExtension.GetMoney(isCash) >= price)
      return true;

    UIInAppPanel.selectIAPGoodsType = isCash ? Evdebex.GameItem.eIAPGoodsType.Item : Evdebex.GameItem.eIAPGoodsType.Staminer;

    if (skipPopup)
    {
      return false;
    }

    // Cash shortages open the shortage popup. Non-cash shortages only show the toast through
    // ShowExchangePopup, and only when exchangePopup is true.
    if (isCash)
      ShowShortagePopup();
    else if (exchangePopup)
      ShowExchangePopup();
    return false;
  }

  /// <summary>
  /// Checks by price type string through PCDataManager.CanPurchase. Type "B" opens the in-app panel
  /// for that coin only when InAppMode is unlocked. GOLD and CASH open the shortage popup, and any
  /// other type just returns false.
  /// </summary>
  public static bool CheckMoney(long price, string priceType)
  {
    if (PCDataManager.instance.CanPurchase(priceType, price))
      return true;

    switch (priceType)
    {
      case "B":
        if (Champion.Game.ContentsUnlock.IsUnlock("InAppMode"))
        {
          UIPanelManager.ShowInAppPurchase((int)Evdebex.GameItem.eIAPGoodsType.SCoin);
        }
        break;
      case Common.ConstValue.PriceType.GOLD:
      case Common.ConstValue.PriceType.CASH:
        // The same Item or Staminer mapping as the first overload, chosen here by comparing
        // priceType with the CASH constant.
        UIInAppPanel.selectIAPGoodsType = priceType.Equals(Common.ConstValue.PriceType.CASH) ? Evdebex.GameItem.eIAPGoodsType.Item : Evdebex.GameItem.eIAPGoodsType.Staminer;
        ShowShortagePopup();
        break;
    }
    return false;
  }

  /// <summary>
  /// Compares the "B" currency balance with price and shows the not-enough-coin popup when it falls
  /// short.
  /// </summary>
  public static bool CheckSCoin(long price)
  {
    if (MarlboroExtension.GetMoney("B") >= price)
      return true;

    ShowNotEnoughSCoin();
    return false;
  }

  /// <summary>
  /// Returns true when the gear count leaves room for added more items; otherwise it queues a popup
  /// and returns false. For example, with max 100, 98 held and 3 added, 98 &lt;= 97 fails and
  /// haveCount is 101 - 100 = 1. With added 0 and 100 held, haveCount is 0.
  /// </summary>
  public static bool CheckGearInventory(int added = 0, bool skipPopup = false, System.Action onHCShort = null)
  {
    int maxValue = PCDataManager.instance.InventoryMaxCount;
    int value = TelteRex.MaldivesInventory.GetItemCount(Evdebex.GameItem.GameItemCategory.GEAR);

    if (value < maxValue && value <= maxValue - added)
      return true;

    // A null next tier means the inventory cannot be expanded further, so only an informational OK
    // popup is queued. Otherwise the player is offered the expansion at that tier's price.
    var invItem = Evdebex.Xml.BaseTable<byte, Evdebex.UserData.InventoryCostItem, Evdebex.UserData.InventoryCostContainer, Evdebex.UserData.InventoryCostTable>.Instance.GetNextItem(PCDataManager.instance.InventoryMaxCount);

    var haveCount = (value + added) - maxValue;

    if (invItem == null)
    {
      Intent popupIntent = new Intent();
      popupIntent.AddIntentData<string>(UIPopupUtil.TITLE, StringTableBase.Instance.GetItem("Popup_GlovesInvenFull_Title"));
      popupIntent.AddIntentData<string>(UIPopupUtil.CONTENTS, StringTableBase.Instance.Format("Popup_GlovesInvenFull_Desc", haveCount));
      popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_OK, null);
      popupIntent.AddIntentData<UIPopupActivity.OnClickAction>(UIPopupUtil.ON_CANCEL, null);
      popupIntent.AddIntentData<CommonPopupType>(UIPopupUtil.POPUP_TYPE, CommonPopupType.OK);
      popupIntent.AddIntentData<string>(UIPopupUtil.YES_COLORID, "Common_Popup_Button_Yes_Color");
      popupIntent.AddIntentData<string>(UIPopupUtil.NO_COLORID, "Common_Popup_Button_No_Color");
      popupIntent.AddIntentData<string>(UIPopupUtil.ON_YES_NAME, StringTableBase.Instance.GetItem("Common_Confirmation"));
      PopupTask task = new PopupTask(
        new ImmediateTrigger(),
        priority: SerialTaskPriority.Default,
        popupInfo: new PopupInfo("CommonPopup", intent: popupIntent, isAsync: true));

      SerialTaskManager.instance.AddSerialTask(task);
    }
    else
    {
      var title = StringTableBase.Instance.GetItem("Popup_GlovesInvenFull_Title");
      var desc = StringTableBase.Instance.Format("Popup_GlovesInvenFull_ExpandNowDesc", haveCount);

      var popupIntent = new Intent();
      popupIntent.AddIntentData<string>("Title", title);
      popupIntent.AddIntentData<string>("Desc", desc);
      popupIntent.AddIntentData<string>("BtnLabel", StringTableBase.Instance.GetItem("Popup_GlovesInvenExpend_Button_ExpandInventory"));
      popupIntent.AddIntentData<string>("PriceType", Common.ConstValue.PriceType.CASH);
      popupIntent.AddIntentData<string>("Price", invItem.Price.ToString());
      popupIntent.AddIntentData<System.Action>("Callback", () => {
        // Rechecks cash for the tier price with the toast path off; skipPopup also suppresses the
        // shortage popup. On success the popup closes and the purchase is sent with no extra
        // callback. On failure onHCShort runs if given.
        bool res = CheckMoney(invItem.Price, true, false, skipPopup);
        if (res)
        {
          UIPopupManager.instance.ClosePopup();
          OnPurchaseInventory(null);
        }
        else
        {
          if (onHCShort != null)
          {
            onHCShort();
          }
        }
      });
      var task = new PopupTask(
        new ImmediateTrigger(),
        SerialTaskPriority.Default,
        new PopupInfo("CommonRequireResourcePopup", popupIntent, isAsync: true));

      SerialTaskManager.instance.AddSerialTask(task);
    }

    return false;
  }

  /// <summary>
  /// Both in-app helpers do nothing while UIPopupManager reports it is not available.
  /// </summary>
  private static void OnShowInAppPopup(int inappID)
  {
    if (UIPopupManager.available)
    {
      UIPopupUtil.ShowInAppPopup(inappID);
    }
  }
  private static void OnShowInAppPurchase(int inappID)
  {
    if (UIPopupManager.available)
    {
      UIPanelManager.ShowInAppPurchase(inappID);
    }
  }

  public static void ShowGameCenterProgress()
  {
    string title = StringTableBase.Instance.GetItem("Popup_GameCenter_Progress_Title");
    string contents = StringTableBase.Instance.GetItem("Popup_GameCenter_Progress_Desc");

    UIPopupUtil.ShowProgressPopup(title, contents);
  }

  public static void ShowGooglePlusProgress()
  {
    string title = StringTableBase.Instance.GetItem("Popup_GooglePlus_Progress_Title");
    string contents = StringTableBase.Instance.GetItem("Popup_GooglePlus_Progress_Desc");

    UIPopupUtil.ShowProgressPopup(title, contents);
  }

  public static void ShowFacebookProgress()
  {
    string title = StringTableBase.Instance.GetItem("Popup_Facebook_Progress_Title");
    string contents = StringTableBase.Instance.GetItem("Popup_Facebook_Progress_Desc");

    UIPopupUtil.ShowProgressPopup(title, contents);
  }

  /// <summary>
  /// Creates a toast with the localised not-enough-resources message and shows it.
  /// </summary>
  private static void ToastNotEnoughResource()
  {
    string message = StringTableBase.Instance.GetItem("FeedbackToast_NotEnoughResources");
    Champion.UI.Toast toast = Champion.UI.Toast.Create(message);
    toast.Show();
  }

  /// <summary>
  /// Opens the gear detail popup from an existing item object under the "ITEM" key. The overload
  /// below passes only an id under "ITEM_ID", and both pass the flow type, which defaults to
  /// Invalid.
  /// </summary>
  public static void ShowGearDetailPopup(Evdebex.GameItem.GearItem gearItem, Champion.UI.Gear.UIGearDetailPopup.FlowType flowType = Champion.UI.Gear.UIGearDetailPopup.FlowType.Invalid)
  {
    var popupIntent = new Intent();
    popupIntent.AddIntentData<Evdebex.GameItem.GearItem>("ITEM", gearItem);
    popupIntent.AddIntentData<Champion.UI.Gear.UIGearDetailPopup.FlowType>("FLOW_TYPE", flowType);
    UIPopupUtil.ShowPopup("GearDetailPopup", popupIntent);
  }

  public static void ShowGearDetailPopup(int gearId, Champion.UI.Gear.UIGearDetailPopup.FlowType flowType = Champion.UI.Gear.UIGearDetailPopup.FlowType.Invalid)
  {
    var popupIntent = new Intent();
    popupIntent.AddIntentData<int>("ITEM_ID", gearId);
    popupIntent.AddIntentData<Champion.UI.Gear.UIGearDetailPopup.FlowType>("FLOW_TYPE", flowType);
    UIPopupUtil.ShowPopup("GearDetailPopup", popupIntent);
  }

  /// <summary>
  /// stringId is resolved through the string table for the body. ON_CANCEL is false here, while
  /// ShowInfoCRM sets it to true.
  /// </summary>
  public static void ShowOddsPopup(string stringId)
  {
    var popupIntent = new Intent();
    popupIntent.AddIntentData<string>(OddsPopup.TITLE_STRING, Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_RewardBoxOdds_Title"));
    popupIntent.AddIntentData<string>(OddsPopup.BTN_STRING, Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_Confirmation"));
    popupIntent.AddIntentData<string>(OddsPopup.CONTENT_STRING, Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(stringId));

    popupIntent.AddIntentData<bool>(OddsPopup.ON_CANCEL, false);
    UIPopupUtil.ShowPopup(OddsPopup.PREFAB_NAME, popupIntent);
  }

  /// <summary>
  /// The title and content are string ids resolved through the string table, but btnString is used
  /// as given without a lookup.
  /// </summary>
  public static void ShowInfoCRM(string titleStringID, string contentStringID, string btnString, System.Action onOK)
  {
    var popupIntent = new Intent();
    popupIntent.AddIntentData<string>(OddsPopup.TITLE_STRING, Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(titleStringID));
    popupIntent.AddIntentData<string>(OddsPopup.BTN_STRING, btnString);
    popupIntent.AddIntentData<string>(OddsPopup.CONTENT_STRING, Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(contentStringID));
    popupIntent.AddIntentData<System.Action>(OddsPopup.ON_OK, onOK);
    popupIntent.AddIntentData<bool>(OddsPopup.ON_CANCEL, true);
    UIPopupUtil.ShowPopup(OddsPopup.PREFAB_NAME, popupIntent);
  }

  public static void ShowPremiumGearCheckPopup(UIPremiumGearCheckPopup.GearCheckType type, int exclusiveCount, int omegaCount, UIPopupActivity.OnClickAction onOk)
  {
    // A stored preference lets the player skip this check. When it is set, onOk runs directly and
    // no popup opens.
    var ignorePopup = CommonUtil.GetBool("IgnorePremiumGearCheckPopup", false);
    if (ignorePopup)
    {
      if (onOk != null)
      {
        onOk();
      }
      return;
    }

    var popupIntent = new Intent();
    popupIntent["GEAR_CHECK_TYPE"] = type;
    popupIntent["EXCLUSIVE_COUNT"] = exclusiveCount;
    popupIntent["OMEGA_COUNT"] = omegaCount;
    popupIntent["ON_OK"] = onOk;
    UIPopupUtil.ShowPopup("PremiumGearCheckPopup", popupIntent);
  }

  /// <summary>
  /// Passes the player type, match and betting data to the betting popup without changing them.
  /// </summary>
  public static void ShowTournamentBettingPopup(Evdebex.Tournament.PlayerType playerType, Evdebex.Tournament.TournamentMatchInfo matchInfo, Evdebex.Tournament.PlayerBettingData bettingInfo)
  {
    var popupIntent = new Intent();
    popupIntent.AddIntentData("PlayerType", playerType);
    popupIntent.AddIntentData("MatchInfo", matchInfo);
    popupIntent.AddIntentData("BettingInfo", bettingInfo);
    UIPopupUtil.ShowPopup(TournamentBettingPopup.PREFAB_NAME, popupIntent);
  }
  
  /// <summary>
  /// The mail index and selection id tell the catalogue popup what to offer, and callback is passed
  /// under RecvItemCallback.
  /// </summary>
  public static void ShowGearSelectCataloguePopup(long mailIndex, int gearSelectID, UIPopupActivity.OnClickAction callback)
  {
    var popupIntent = new Intent();
    popupIntent.AddIntentData<long>("MailIndex", mailIndex);
    popupIntent.AddIntentData<int>("GearSelectID", gearSelectID);
    popupIntent.AddIntentData<UIPopupActivity.OnClickAction>("RecvItemCallback", callback);
    UIPopupUtil.ShowPopup(GearSelectCataloguePopup.PREFAB_NAME, popupIntent);
  }
  /// <summary>
  /// Draws the friend-point gacha: the rewards are applied and shown as a toast, a failure shows the
  /// server error, and onRefresh runs after either so the points and draw count on screen update.
  /// </summary>
  public static void OnBuyFriendGacha(System.Action onRefresh)
  {
    // onRefresh runs after a failure, after a success with rewards, and also after a success with
    // a null or empty reward list, where nothing is applied or shown.
    TelteRex.MaldivesFriend.OnRequestFriendGacha((result, rewards) =>
    {
      if (!result.isSuccess)
        CreateServerRequestFailed(result);
      else if (rewards != null && rewards.Count > 0)
      {
        RewardService.ApplyReward(rewards);
        Champion.UI.ToastCommonRewardIcon.Create(rewards).ShowCommonRewardIcon();
      }
      if (onRefresh != null)
        onRefresh();
    });
  }
}
