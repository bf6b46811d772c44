/*
 * Shows a catalogue popup where the player picks one gear item from a gear select group and claims
 * it from a mail. OnCreate reads the select ID, the mail index and an optional callback from the
 * intent. It builds one level-1 GearItem per item ID in the group and hands the count to a
 * recycling scroll view, which draws rows through OnScrolling. Clicking a row stores its position
 * as the selection, enables delivery, fills the detail view and redraws every row's select mark.
 * OnDelivery sends the mail index and chosen item ID to MailService, and the reply path shows a
 * reward toast, refreshes assets, runs the callback and closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.GearSelect;
using GearSelectData = Evdebex.GearSelect.GearSelectData;
using Evdebex.Xml;
using UI.Popup.GearSelectCataloguePopup;
using UnityEngine;

public class UIGearSelectCataloguePopup : UIPopupActivity
{
	public const string NAME = "GearSelectCataloguePopup";

	/// <summary>
	/// The select ID must be boxed as int and the mail index as long, since OnCreate unboxes them
	/// with direct casts.
	/// </summary>
	public const string INTENT_GEAR_SELECT_ID = "GearSelectID";

	public const string INTENT_MAIL_INDEX = "MailIndex";

	public const string INTENT_RECV_ITEM = "RecvItemCallback";

	public const int GEAR_DEFAULT_LEVEL = 1;

	public const string REFRESH_NOTIFY_NAME = "RefreshAssets";

	[SerializeField]
	private UILabel _titleName;

	[SerializeField]
	private UILabel _titleDesc;

	[SerializeField]
	private UIToggle _leftInfoToggle;

	[SerializeField]
	private UIRecyclingScrollView _scrollview;

	[SerializeField]
	private UIGearSelectDetailView _detailView;

	[SerializeField]
	private UIGearSelectExplainView _explainView;

	[SerializeField]
	private Champion.UI.UICustomButton _deliveryButton;

	/// <summary>
	/// Position (sn) of the selected row, or null while nothing is picked; null keeps the delivery
	/// button disabled.
	/// </summary>
	private int? _selectItemIndex;

	/// <summary>
	/// Set only in OnClickListItem, and sent as the chosen item in OnDelivery.
	/// </summary>
	private int _selectItemID;

	private int _gearSelectID;

	private long _mailIndex;

	private UIPopupActivity.OnClickAction _onRecvItem;

	/// <summary>
	/// Reused across OnCreate calls and cleared before it is refilled, so entries from an earlier
	/// group do not remain.
	/// </summary>
	private List<GearItem> _gearItemList = new List<GearItem>();

	public override void OnCreate(Intent it)
	{
		// The direct casts fail on a null or differently typed value; the callback uses as, so an
		// unmatched value leaves it null.
		_gearSelectID = (int)it[INTENT_GEAR_SELECT_ID];
		_mailIndex = (long)it[INTENT_MAIL_INDEX];
		_onRecvItem = it[INTENT_RECV_ITEM] as UIPopupActivity.OnClickAction;
		_selectItemIndex = null;
		// The selection was just cleared, so this chained assignment turns off both the delivery
		// button and the left info toggle.
		_deliveryButton.isEnabled = _leftInfoToggle.value = _selectItemIndex.HasValue;
		GearSelectData gearSelectData = BaseTable<int, GearSelectData, GearSelectContainer, GearSelectTable>.Instance.GetGearSelectData(_gearSelectID);
		_titleName.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, global::Evdebex.StringTable.StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem(gearSelectData.Name);
		_titleDesc.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, global::Evdebex.StringTable.StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem(gearSelectData.Desc);
		List<int> itemsByGroupID = BaseTable<int, GearSelectData, GearSelectContainer, GearSelectTable>.Instance.GetItemsByGroupID(gearSelectData.GroupID);
		_gearItemList.Clear();
		// sn is the index in this list, so it matches the row index used by OnScrolling.
		for (int i = 0; i < itemsByGroupID.Count; i++)
		{
			GearItem item = new GearItem
			{
				id = itemsByGroupID[i],
				sn = i,
				level = GEAR_DEFAULT_LEVEL
			};
			_gearItemList.Add(item);
		}
		_scrollview.ResetPosition();
		_scrollview.Initialization(_gearItemList.Count, OnScrolling);
		_explainView.InitWithID(_gearSelectID);
	}

	/// <summary>
	/// Called by the recycling scroll view for each row it binds. The mark is set in both branches
	/// so that a reused row never keeps a mark from another index.
	/// </summary>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		if (item != null && item.target != null)
		{
			UIGearListItem listItem = item.GetComponent<UIGearListItem>();
			if (listItem != null)
			{
				GearItem gearItem = _gearItemList[index];
				listItem.init(gearItem, base.gameObject, OnClickListItem, 1m);
				// With _selectItemIndex 2, only the row whose sn is 2 is marked; with null, every
				// row is cleared.
				if (_selectItemIndex.HasValue && _selectItemIndex == gearItem.sn)
				{
					listItem.SetSelectMark(true);
				}
				else
				{
					listItem.SetSelectMark(false);
				}
				listItem.SetDragScrollView();
			}
		}
	}

	/// <summary>
	/// The selection is kept as a row position, but the delivery ID comes from the item data.
	/// RefreshAll then rebinds the visible rows, so the old mark clears and the new one shows.
	/// </summary>
	public void OnClickListItem(UIGearListItem clickObject)
	{
		if (clickObject != null)
		{
			_selectItemIndex = (int)clickObject.Item.sn;
			_deliveryButton.isEnabled = _leftInfoToggle.value = _selectItemIndex.HasValue;
			_detailView.Init(clickObject.currentGearItemData.itemID);
			_selectItemID = clickObject.currentGearItemData.itemID;
			_scrollview.RefreshAll();
		}
	}

	public override void OnClose()
	{
	}

	public override void OnCancel()
	{
		base.OnCancel();
	}

	public void OnDelivery()
	{
		MailService.DeliveryGearSelectItem(_mailIndex, _selectItemID, OnRecvRewardItem);
	}

	/// <summary>
	/// Order: reward toast, time-limited stack refresh, asset refresh broadcast, caller's callback,
	/// and only then the close through OnCancel.
	/// </summary>
	private void OnRecvRewardItem(Evdebex.Rewards.GameItemReward rewardItem)
	{
		Champion.UI.ToastCommonRewardIcon toastCommonRewardIcon = Champion.UI.ToastCommonRewardIcon.Create(new List<Evdebex.Rewards.GameItemReward> { rewardItem });
		toastCommonRewardIcon.ShowCommonRewardIcon();
		MonoSingleton<GameItemManager>.instance.RefreshTimeLimitedStack();
		if (Champion.UI.UIManager.instance != null)
		{
			// Same string as REFRESH_NOTIFY_NAME.
			Champion.UI.UIManager.instance.Notify("RefreshAssets");
		}
		if (_onRecvItem != null)
		{
			_onRecvItem();
		}
		OnCancel();
	}
}
namespace UI.Popup.GearSelectCataloguePopup
{
	/// <summary>
	/// Detail panel for the clicked item: shows its icon and options at level 1, turns on a guide
	/// per option slot that has an active option, and sizes the option background.
	/// </summary>
	public class UIGearSelectDetailView : MonoBehaviour
	{
		[Header("----- Title -----")]
		[SerializeField]
		private UILabel _gearName;

		[SerializeField]
		private UISprite _premiumIcon;

		[SerializeField]
		private Champion.UI.UIWidgetStyleController _styleController;

		[Header("----- Gear -----")]
		[SerializeField]
		private Transform _gearItemPos;

		[SerializeField]
		private GameObject _gearPrefab;

		[SerializeField]
		private Champion.UI.Gear.UIGearOptionGroupContainer _gearOption;

		[SerializeField]
		private UILabelHelper _gearLevelText;

		[SerializeField]
		private UITable _tableGuide;

		[Header("----- Option -----")]
		[SerializeField]
		private UIGrid _gridGuide;

		[SerializeField]
		private UIToggle[] _gearOptionGuides;

		[SerializeField]
		private UIWidget _optionBackground;

		[SerializeField]
		private UIWidget[] _optionContents;

		/// <summary>
		/// Created on the first Init under _gearItemPos and reused for later selections.
		/// </summary>
		private Champion.UI.Gear.UIGearItem _gearItemUI;

		private int _itemID;

		private const int ITEM_LEVEL = 1;

		public void Init(int id)
		{
			_itemID = id;
			// The as cast yields null for a non-gear ID, and the lines below dereference the
			// result, so callers must pass gear item IDs.
			GearItemData gearItemData = GameItemTable.Instance.GetItemData(_itemID) as GearItemData;
			if (_gearItemUI == null)
			{
				_gearItemUI = GameObjectUtils.AttatchObject<Champion.UI.Gear.UIGearItem>(_gearItemPos, _gearPrefab);
			}
			_gearItemUI.Set(gearItemData);
			if (_gearLevelText != null)
			{
				_gearLevelText.DoRefresh(ITEM_LEVEL, gearItemData.GetMaxLevel());
			}
			SetOption(gearItemData);
			SetTitle(gearItemData);
		}

		private void SetOption(GearItemData gearData)
		{
			int maxLevel = gearData.GetMaxLevel();
			if (_gearOption != null)
			{
				_gearOption.Set(gearData, ITEM_LEVEL);
			}
			// Checks five slots. A slot's guide is on only when its option group lookup returns a
			// list with at least one ACTIVE entry; a null lookup leaves it off.
			for (int i = 0; i < 5; i++)
			{
				int optionGroupId = gearData.GetOptionGroupId(i);
				List<GearOption> options = BaseTable<int, GearOption, GearOptionContainer, Evdebex.GameItem.GearOptionTable>.Instance.GetOptions(optionGroupId);
				bool show = options != null && options.Any((GearOption p) => p.GroupType == GearOptionGroupType.ACTIVE);
				ShowOptionGuide(i, show);
			}
			StartCoroutine(UpdateBackgroundDelay());
		}

		private void SetTitle(GearItemData gearData)
		{
			if (_gearName != null)
			{
				_gearName.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, global::Evdebex.StringTable.StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem(gearData.nameID);
			}
			if (_styleController != null)
			{
				// The premium type's enum string names the style to select, and the style's table
				// is then repositioned at once.
				string enumString = EnumUtil<PremiumGearType>.Instance.GetEnumString(gearData.premiumGear);
				_styleController.Select(enumString);
				UITable styleTable = _styleController.gameObject.GetComponent<UITable>();
				if (styleTable != null)
				{
					styleTable.repositionNow = true;
					styleTable.Reposition();
				}
			}
		}

		private void ShowOptionGuide(int index, bool show)
		{
			// A null array, an out-of-range index or an empty slot is ignored, so fewer than five
			// guides may be assigned.
			if (_gearOptionGuides != null && index >= 0 && index < _gearOptionGuides.Length)
			{
				UIToggle guide = _gearOptionGuides[index];
				if (guide != null)
				{
					guide.value = show;
				}
			}
		}

		/// <summary>
		/// Sizes the background first, then hides the option group and the guide grid and
		/// re-enables them one frame apart.
		/// </summary>
		private IEnumerator UpdateBackgroundDelay()
		{
			UpdateBackground();
			_gearOption.gameObject.SetActive(false);
			_gridGuide.gameObject.SetActive(false);
			yield return null;
			_gearOption.gameObject.SetActive(true);
			yield return null;
			_gridGuide.gameObject.SetActive(true);
		}

		public void UpdateBackground()
		{
			if (_optionBackground != null)
			{
				_optionBackground.height = CalcBackgroundHeight();
				if (_gridGuide != null)
				{
					_gridGuide.Reposition();
				}
				if (_tableGuide != null)
				{
					_tableGuide.Reposition();
				}
			}
		}

		/// <summary>
		/// Sums the heights of contents active in the hierarchy. Contents of 120, 80 and an
		/// inactive 50 give 200; a null array gives 0.
		/// </summary>
		private int CalcBackgroundHeight()
		{
			int height = 0;
			if (_optionContents != null)
			{
				foreach (UIWidget content in _optionContents)
				{
					if (content.gameObject.activeInHierarchy)
					{
						height += content.height;
					}
				}
			}
			return height;
		}
	}
	/// <summary>
	/// Fills the grade label and image by looking up the gear select data for the given ID.
	/// </summary>
	public class UIGearSelectExplainView : MonoBehaviour
	{
		[SerializeField]
		private UILabel _gradeName;

		[SerializeField]
		private UITexture _icon;

		private int _gearSelectID;

		public void InitWithID(int id)
		{
			_gearSelectID = id;
			GearSelectData gearSelectData = BaseTable<int, GearSelectData, GearSelectContainer, GearSelectTable>.Instance.GetGearSelectData(_gearSelectID);
			_gradeName.text = BaseTable<global::Evdebex.StringTable.LangId, Dictionary<string, string>, global::Evdebex.StringTable.StringContainer, global::Evdebex.StringTable.StringTable>.Instance.GetItem(gearSelectData.Grade);
			Champion.UI.UITextureExtension.SetTexture(_icon, gearSelectData.Image);
		}
	}
}
