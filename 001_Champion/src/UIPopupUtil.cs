/*
 * Builds an Intent for each kind of popup and hands it to UIPopupManager through ShowPopup, which
 * builds the popup at once or, when isAsync, after its prefab loads. InsertRewardPopup instead
 * queues a PopupTask on SerialTaskManager. The message helpers funnel into the Intent overload of
 * ShowCommonPopup, whose keys UICommonPopup reads back. Values go in as plain objects and the
 * popups cast them back, so each key must hold the type its reader expects: ON_OK and ON_CANCEL
 * are read with `as OnClickAction`, so a delegate of another type reads as null.
 */
using System.Collections.Generic;
using Evdebex.Rewards;
using UnityEngine;
using OnClickAction = UIPopupActivity.OnClickAction;

/// <summary>
/// Shortcuts that open popups by prefab name with an Intent, and the Intent keys the popups read
/// (each key is its own name). Messages go to the common popup ("CommonPopup", UICommonPopup).
/// </summary>
public static class UIPopupUtil
{
	/// <summary>
	/// Matches the prefab "prefabs/ui/popups/CommonPopup" that UIPopupManager loads.
	/// </summary>
	public const string CommonPopupName = "CommonPopup";

	public const string TITLE = "TITLE";
	public const string CONTENTS = "CONTENTS";
	/// <summary>
	/// UICommonPopup takes CONTENTS first and falls back to CONTENT only when CONTENTS is null.
	/// </summary>
	public const string CONTENT = "CONTENT";
	public const string POPUP_TYPE = "POPUP_TYPE";
	public const string ON_OK = "ON_OK";
	public const string ON_CANCEL = "ON_CANCEL";
	public const string ON_OK_NAME = "ON_OK_NAME";
	public const string ON_YES_NAME = "ON_YES_NAME";
	public const string ON_NO_NAME = "ON_NO_NAME";
	public const string YES_COLORID = "YES_COLORID";
	public const string NO_COLORID = "NO_COLORID";
	public const string HIDE_CLOSE_BUTTON = "HIDE_CLOSE_BUTTON";
	public const string SHOW_CLOSE_BUTTON = "SHOW_CLOSE_BUTTON";
	public const string CLOSE_ON_OK = "CLOSE_ON_OK";
	public const string COST_VALUE = "COST_VALUE";
	public const string COST_TYPE = "COST_TYPE";
	public const string COST_BTN_CLICK = "COST_BTN_CLICK";
	public const string COST_BTN_NAME = "COST_BTN_NAME";
	public const string BUY_BUTTON = "BUY_BUTTON";
	public const string BUNDLE_BUY_BUTTON = "BUNDLE_BUY_BUTTON";
	public const string TEXTURE_NAME = "TEXTURE_NAME";
	public const string ITEM_TYPE_NAME = "ITEM_TYPE_NAME";
	public const string ITEM_GRADE = "ITEM_GRADE";
	public const string ITEM_VALUE = "ITEM_VALUE";
	public const string PRODUCT_NAME = "PRODUCT_NAME";
	public const string OPTION_NAME = "OPTION_NAME";
	public const string OPTION_VALUE = "OPTION_VALUE";
	public const string OPTION_TYPE = "OPTION_TYPE";
	public const string PURCHASING_LIMIT = "PURCHASING_LIMIT";
	public const string ONE_PCS_PRICE = "ONE_PCS_PRICE";
	public const string PRICE_TYPE = "PRICE_TYPE";
	public const string REMAIN_VALUE = "REMAIN_VALUE";
	public const string TEN_PCS_PRICE = "TEN_PCS_PRICE";
	public const string TEN_PCS_STRING = "TEN_PCS_STRING";
	public const string TAB = "TAB";
	public const string COACH_MESH_ILLUST = "COACH_MESH_ILLUST";

	/// <summary>forceShow: the manager shows every popup asked for, so it needs no more.</summary>
	public static UIPopupActivity ShowPopup(string popupName, Intent it = null, bool isAsync = false, bool forceShow = false)
	{
		// The returned popup is null when isAsync, since it is built later, and null when the
		// prefab or the popup root cannot be found.
		return MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo(popupName, it, isAsync));
	}

	/// <summary>A message with OK (and cancel when onCancel is given).</summary>
	public static void ShowCommonPopup(string title, string contents, bool useDimOption = false, OnClickAction onConfirm = null,
		OnClickAction onCancel = null, string onConfirmText = null, string onCancelText = null)
	{
		// Passing onCancel turns the message into a two-button popup; without it only OK is shown.
		ShowCommonPopup(title, contents, onCancel != null ? CommonPopupType.OK_CANCEL : CommonPopupType.OK,
			onConfirm, onCancel, onConfirmText, onCancelText);
	}

	public static void ShowCommonPopup(string title, string contents, CommonPopupType type, OnClickAction onConfirm = null,
		OnClickAction onCancel = null, string onConfirmText = null, string onCancelText = null)
	{
		Intent it = new Intent();
		it[TITLE] = title;
		it[CONTENTS] = contents;
		// The type is always written here, so UICommonPopup never works it out from whether a
		// cancel action was given.
		it[POPUP_TYPE] = type;
		it[ON_OK] = onConfirm;
		it[ON_CANCEL] = onCancel;
		// The label key follows the type because UICommonPopup reads ON_YES_NAME for YES_NO and
		// ON_OK_NAME otherwise; a null text leaves the button's label as the prefab has it.
		it[type == CommonPopupType.YES_NO ? ON_YES_NAME : ON_OK_NAME] = onConfirmText;
		it[ON_NO_NAME] = onCancelText;
		ShowCommonPopup(it);
	}

	public static void ShowCommonPopup(Intent it, bool useDimOption = false, bool isAsync = false)
	{
		ShowPopup(CommonPopupName, it, isAsync);
	}

	/// <summary>A message shown while something runs; it has no buttons of its own to wait for.</summary>
	public static void ShowProgressPopup(string title, string contents)
	{
		Intent it = new Intent();
		it[TITLE] = title;
		it[CONTENTS] = contents;
		// Read as UICommonPopup reads it, true here removes the close button.
		it[HIDE_CLOSE_BUTTON] = true;
		ShowPopup("ProgressPopup", it);
	}

	public static void ShowWebviewPopup(string url)
	{
		Intent it = new Intent();
		it["URL"] = url;
		ShowPopup("WebviewPopup", it);
	}

	public static void ShowReviewPopup()
	{
		ShowPopup("ReviewPopup");
	}

	public static void ShowHelpPopup(HelpPopupType type, bool isAsync = false)
	{
		Intent it = new Intent();
		it["HELP_TYPE"] = type;
		ShowPopup("HelpPopup", it, isAsync);
	}

	public static void ShowImagePopup(string title, string contents, ImageType imageType, string imageName,
		OnClickAction onConfirm = null, OnClickAction onCancel = null, bool isAsync = false)
	{
		Intent it = new Intent();
		it[TITLE] = title;
		it[CONTENTS] = contents;
		it["IMAGE_TYPE"] = imageType;
		it[TEXTURE_NAME] = imageName;
		it[ON_OK] = onConfirm;
		it[ON_CANCEL] = onCancel;
		ShowPopup("ImagePopup", it, isAsync);
	}

	public static void ShowIllustOKPopup(string title, string contents, string buttonText, string illust, OnClickAction onConfirm)
	{
		Intent it = new Intent();
		it[TITLE] = title;
		it[CONTENTS] = contents;
		it[POPUP_TYPE] = CommonPopupType.OK;
		it[ON_OK_NAME] = buttonText;
		it[COACH_MESH_ILLUST] = illust;
		it[ON_OK] = onConfirm;
		// The popup opens asynchronously, so this returns before the prefab has loaded.
		ShowPopup("CommonlllustPopup", it, true);
	}

	public static void ShowPausedPopup(string contents, OnClickAction onConfirm, OnClickAction onCancel)
	{
		// With a null title the title label keeps its prefab text, since SetText skips null.
		ShowCommonPopup(null, contents, CommonPopupType.OK_CANCEL, onConfirm, onCancel);
	}

	public static void ShowCrackerReportPopup(string title, string contents, OnClickAction onConfirm, OnClickAction onCancel)
	{
		Intent it = new Intent();
		it[TITLE] = title;
		it[CONTENTS] = contents;
		it[ON_OK] = onConfirm;
		it[ON_CANCEL] = onCancel;
		ShowPopup("CrackUserReportPopup", it);
	}

	public static void ShowCommonCostPopup(string title, string contents, string costValue, string costType, string buttonText,
		OnClickAction onClick, bool closeOnOk, OnClickAction onCancel)
	{
		Intent it = new Intent();
		it[TITLE] = title;
		// The text goes under CONTENT rather than CONTENTS.
		it[CONTENT] = contents;
		it[COST_VALUE] = costValue;
		it[COST_TYPE] = costType;
		it[COST_BTN_NAME] = buttonText;
		it[COST_BTN_CLICK] = onClick;
		// SetOnOK reads this: false sets _keepWindowAfterOnOk, so the popup stays open after OK.
		it[CLOSE_ON_OK] = closeOnOk;
		// With no cancel action the ON_CANCEL key is left out altogether.
		if (onCancel != null)
			it[ON_CANCEL] = onCancel;
		ShowPopup("CommonCostPopup", it);
	}

	/// <summary>One reward: its popup shows the reward's icon with the title and text.</summary>
	public static void ShowRewardPopup(RewardItem reward, string title = null, string contents = null)
	{
		// Shown synchronously and, through the default showClose of false, without a close button.
		ShowRewardPopup(reward, false, title, contents);
	}

	public static void ShowRewardPopup(RewardItem reward, bool isAsync, string title = null, string contents = null, bool showClose = false)
	{
		Intent it = RewardIntent(reward, title, contents);
		// The key is written even when false; UICommonPopup shows the close button when
		// SHOW_CLOSE_BUTTON is missing, so writing false is what hides it.
		it[SHOW_CLOSE_BUTTON] = showClose;
		ShowPopup("CommonRewardPopup", it, isAsync);
	}

	/// <summary>A friend-invite goal's rewards, a reward popup each.</summary>
	public static void ShowRewardPopup(Evdebex.Friend.FriendInviteData invite, bool isAsync)
	{
		// Each reward is shown at once and the next stacks on top: with no popup open, three
		// rewards get depths 1000, 1010 and 1020, so the last reward is the one seen first.
		foreach (RewardItem reward in invite.Rewards)
			ShowRewardPopup(reward, isAsync);
	}

	/// <summary>Queues a reward popup per reward; onConfirm runs on the last one's OK.</summary>
	public static void InsertRewardPopup(List<RewardItem> rewards, OnClickAction onConfirm, bool isAsync = false)
	{
		// Only the last popup carries onConfirm: with three rewards, i = 2 gets it and i = 0 and 1
		// get null. An empty list queues nothing, so onConfirm never runs.
		for (int i = 0; i < rewards.Count; i++)
			InsertRewardPopup(rewards[i], null, null, i == rewards.Count - 1 ? onConfirm : null, isAsync);
	}

	/// <summary>Queues a reward popup behind the popups already waiting.</summary>
	public static void InsertRewardPopup(RewardItem reward, string title, string contents, OnClickAction onConfirm = null, bool isAsync = false)
	{
		Intent it = RewardIntent(reward, title, contents);
		it[ON_OK] = onConfirm;
		// The popup is wrapped in a task with an immediate trigger and default priority;
		// SerialTaskManager decides when it is shown, and no SHOW_CLOSE_BUTTON key is written on
		// this path.
		MonoSingleton<SerialTaskManager>.instance.AddSerialTask(new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default,
			new PopupInfo("CommonRewardPopup", it, isAsync)));
	}

	/// <summary>The reward popup's keys: TITLE, DESC, NAME (the reward's goods) and REWARD (a CommonReward).</summary>
	static Intent RewardIntent(RewardItem reward, string title, string contents)
	{
		CommonReward common = new CommonReward(reward);
		Intent it = new Intent();
		it[TITLE] = title;
		// The text is stored under "DESC", not CONTENTS, and the goods name is worked out now,
		// when the Intent is built.
		it["DESC"] = contents;
		it["NAME"] = common.GetRewardGoodsName();
		it["REWARD"] = common;
		return it;
	}

	public static void ShowBoxOpenPopup(int boxItemId, List<GameItemReward> rewards, int boxIndex = -1, OnClickAction onClose = null)
	{
		Intent it = new Intent();
		it["BOX_ID"] = boxItemId;
		it["REWARD_LIST"] = rewards;
		it["BOX_INDEX"] = boxIndex;
		// onClose is handed over as the OK action, so it runs where the popup runs ON_OK.
		it[ON_OK] = onClose;
		ShowPopup("RewardBoxOpenPopup", it);
	}

	public static void ShowGloveResultPopup(List<GameItemReward> items, string title, Evdebex.Gacha.GachaPriceItem priceItem)
	{
		Intent it = new Intent();
		it["ITEMS"] = items;
		it[TITLE] = title;
		ShowPopup("GloveResultPopup", it);
	}

	public static void ShowCRMSlotPopup(int productId, UIShopProductCRM.OnClickAction onBuy, bool isAsync = false)
	{
		Intent it = new Intent();
		it["PRODUCT_ID"] = productId;
		// This is UIShopProductCRM's delegate type, not UIPopupActivity's, so it goes under its
		// own key instead of ON_OK.
		it["CLICK_BUY_BUTTON"] = onBuy;
		ShowPopup("UICRMPackPopup", it, isAsync);
	}

	public static void ShowInAppPopup(int inAppId)
	{
		Intent it = new Intent();
		it["APP_ID"] = inAppId;
		ShowPopup("CommonInAppPopup", it);
	}

	public static void ShowInvitePopup(string userName, OnClickAction onConfirm, OnClickAction onCancel, bool isAsync)
	{
		Intent it = new Intent();
		it["USER_NAME"] = userName;
		it[ON_OK] = onConfirm;
		it[ON_CANCEL] = onCancel;
		ShowPopup("InvitePopup", it, isAsync);
	}

	public static void ShowSuperrichMissionPopup(int staffMissionId, OnClickAction onSelect)
	{
		Intent it = new Intent();
		it["STAFF_MISSION_ID"] = staffMissionId;
		it["ON_SELECT"] = onSelect;
		ShowPopup("SuperRichMissionPopup", it);
	}

	public static void ShowSendFriendPointPopup(Evdebex.Friend.FriendProfileData friend, OnClickAction onLeft, OnClickAction onRight, bool forceShow)
	{
		Intent it = new Intent();
		it["FriendData"] = friend;
		// The left button's action is passed as ON_OK and the right one's as ON_CANCEL.
		it[ON_OK] = onLeft;
		it[ON_CANCEL] = onRight;
		ShowPopup("UIRestFriendSendPopup", it);
	}

	public static void ShowSendSocialFriendPointPopup(Evdebex.Friend.FriendProfileData friend, string descId, OnClickAction onLeft, OnClickAction onRight, bool forceShow = false)
	{
		Intent it = new Intent();
		it["FriendData"] = friend;
		// Both friend-point popups share one prefab; this one also writes CONTENTS, holding
		// descId.
		it[CONTENTS] = descId;
		it[ON_OK] = onLeft;
		it[ON_CANCEL] = onRight;
		ShowPopup("UIRestFriendSendPopup", it);
	}

	public static void ShowSkillSlotPurchasePopup(Evdebex.Skill.SkillSlotItemData slotData, OnClickAction onPurchase)
	{
		Intent it = new Intent();
		// Skill slot and goods slot purchases share one prefab; PURCHASE_TYPE says which, with
		// SLOT_DATA or GOODS_SLOT_PRICE as its data.
		it["PURCHASE_TYPE"] = PurchasePopupType.SkillSlot;
		it["SLOT_DATA"] = slotData;
		it[ON_OK] = onPurchase;
		ShowPopup("SkillSlotPurchasePopup", it);
	}

	public static void ShowGoodsSlotPurchasePopup(int price, OnClickAction onPurchase)
	{
		Intent it = new Intent();
		it["PURCHASE_TYPE"] = PurchasePopupType.GoodsSlot;
		it["GOODS_SLOT_PRICE"] = price;
		it[ON_OK] = onPurchase;
		ShowPopup("SkillSlotPurchasePopup", it);
	}

	public static void ShowCostOverPopup(bool isHardCurrency, long totalCost)
	{
		// Two strings alone pick the overload with the bool option, because the CommonPopupType
		// overload has no default for its type; with no cancel the popup shows OK only.
		ShowCommonPopup(Text("Popup_CostOver_Title"), Text("Popup_CostOver_Desc"));
	}

	public static void ShowLinkGameCenterPopup(OnClickAction onConfirm)
	{
		// Passing false fills the dim option so that onConfirm lands on the OK action.
		ShowCommonPopup(Text("Popup_LinkGameCenter_Title"), Text("Popup_LinkGameCenter_Desc"), false, onConfirm);
	}

	public static void ShowLinkGooglePlayPopup(OnClickAction onConfirm)
	{
		ShowCommonPopup(Text("Popup_LinkGooglePlay_Title"), Text("Popup_LinkGooglePlay_Desc"), false, onConfirm);
	}

	public static void ShowSuccessLinkFacebookPopup()
	{
		ShowCommonPopup(Text("Popup_LinkFacebook_Title"), Text("Popup_LinkFacebook_Success_Desc"));
	}

	public static void ShowLinkErrorAlreadyExist(Evdebex.GameAuth.PlatformType platform, Evdebex.GameAuth.GetLinkResult linkInfo)
	{
		ShowCommonPopup(Text("Popup_LinkError_Title"), Text("Popup_LinkError_AlreadyExist_Desc"));
	}

	static string Text(string id)
	{
		// Every message helper in this class gets its title and text here, as string table entries
		// looked up by id.
		return Evdebex.StringTable.StringTable.Instance.GetItem(id);
	}
}
