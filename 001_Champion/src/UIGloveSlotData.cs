/*
 * Fills an NGUI glove slot from item data: the icon texture, rarity star and frame, level text
 * with an outline, a limit-break badge and a disabled overlay. Init first hides the slot parts
 * through InitObject. It then turns back on only the parts the data supports, so a slot reused in
 * a list does not keep a previous item's visuals. Each setter does nothing when its widget is not
 * assigned, so one class serves layouts that carry only some of these parts. SetOwn, SetPurchased
 * and SetForceLimit must run after Init, because InitObject hides the overlay and badge they
 * control.
 */
using Champion.UI;
using DG.Tweening;
using Evdebex;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UIGloveSlotData {
	// Appearance For UI
	[SerializeField] private UITexture _slot;
	[SerializeField] private UISprite _rarity;
	[SerializeField] private UISprite _rarityBg;
	[SerializeField] private UISprite _limit;
	[SerializeField] private UISprite _limitEffect;
	[SerializeField] private UISprite _disable;
	[SerializeField] private UILabel _level;
	[SerializeField] private UILabel _levelOutline;
	[SerializeField] private UISprite _typeSprite;
	[SerializeField] private UILabel _typeLabel;
	[SerializeField] private UILabel _gloveName;

	/// <summary>
	/// Keyed by limit-break level; each of the two entries lists sixteen frame sprite names in
	/// numbered order.
	/// </summary>
	private Dictionary<int, string[]> limitBreakFrames = new Dictionary<int, string[]> {
		{ 1, 
			new []{"CH_ef_fusionLv01_01","CH_ef_fusionLv01_02","CH_ef_fusionLv01_03","CH_ef_fusionLv01_04","CH_ef_fusionLv01_05","CH_ef_fusionLv01_06",
					"CH_ef_fusionLv01_07","CH_ef_fusionLv01_08","CH_ef_fusionLv01_09","CH_ef_fusionLv01_10","CH_ef_fusionLv01_11","CH_ef_fusionLv01_12",
					"CH_ef_fusionLv01_13","CH_ef_fusionLv01_14","CH_ef_fusionLv01_15","CH_ef_fusionLv01_16"} },
		{ 2, 
			new []{"CH_ef_fusionLv02_01","CH_ef_fusionLv02_02","CH_ef_fusionLv02_03","CH_ef_fusionLv02_04","CH_ef_fusionLv02_05","CH_ef_fusionLv02_06",
					"CH_ef_fusionLv02_07","CH_ef_fusionLv02_08","CH_ef_fusionLv02_09","CH_ef_fusionLv02_10","CH_ef_fusionLv02_11","CH_ef_fusionLv02_12",
					"CH_ef_fusionLv02_13","CH_ef_fusionLv02_14","CH_ef_fusionLv02_15","CH_ef_fusionLv02_16"} },
	};

	public void Init(GearItemData itemData, GearItem item, bool limit = true, bool level = true) {
		InitObject();
		if (itemData != null) {
			SetSlot(itemData);
			SetRarity(itemData.rarity);
			SetRarityBg(itemData.rarity);
			SetMainOptionType(itemData);
			SetGloveName(itemData);
		}
		
		// When no item is passed, it is looked up by itemData.itemID, so the level and limit parts
		// can be driven by the data alone.
		if (item == null) {
			item = GameItemManager.instance.GetGearItem(itemData.itemID);
		}

		// The level and limit flags let a caller leave those parts hidden, as InitObject left
		// them.
		if (level)
			SetLevel(item);
		
		if (limit)
			SetLimit(item);
	}

	/// <summary>
	/// For VIP data only the slot icon is filled; the rarity, level and limit parts stay hidden
	/// from InitObject whatever the flags say.
	/// </summary>
	public void Init(Evdebex.Vip.VipData itemData, Evdebex.Vip.VipInfo item, bool limit = true, bool level = true) {
		InitObject();
		if (itemData != null) {
			SetSlot(itemData);
		}
	}

	/// <summary>
	/// Resets visibility so a reused slot shows nothing stale. The type parts and the
	/// name are not hidden here.
	/// </summary>
	public void InitObject() {
		if (_slot != null) _slot.cachedGameObject.SetActive(false);
		if (_rarity != null) _rarity.cachedGameObject.SetActive(false);
		if (_rarityBg != null) _rarityBg.cachedGameObject.SetActive(false);
		if (_limit != null) _limit.cachedGameObject.SetActive(false);
		if (_limitEffect != null) _limitEffect.cachedGameObject.SetActive(false);
		if (_disable != null) _disable.cachedGameObject.SetActive(false);
		if (_level != null) _level.cachedGameObject.SetActive(false);
		if (_levelOutline != null) _levelOutline.cachedGameObject.SetActive(false);
	}

	/// <summary>
	/// 장갑 이름 적용
	/// </summary>
	/// <param name="itemData"></param>
	private void SetGloveName(GearItemData itemData) {
		if (_gloveName == null) return;

		_gloveName.text = BaseTable<LangId,
				Dictionary<string, string>, StringContainer,
				StringTable>.Instance.GetItem(itemData.nameID);
	}

	/// <summary>
	/// 장갑 주 옵션 타입 적용
	/// </summary>
	/// <param name="itemData"></param>
	private void SetMainOptionType(GearItemData itemData) {
		if (_typeSprite != null) {
			_typeSprite.SetMainOptionTypeSprite(itemData.mainOptionType);
		}
		if (_typeLabel != null) {
			_typeLabel.text = StringTable.Instance.GetItem(itemData.mainOptionTypeString);
		}
	}

	/// <summary>
	/// 장갑 외형을 세팅
	/// </summary>
	/// <param name="itemData"></param>
	private void SetSlot(GearItemData itemData) {
		if (_slot == null)
			return;

		// An empty icon name leaves the slot hidden, as InitObject left it, rather than showing an
		// empty texture.
		if (string.IsNullOrEmpty(itemData.iconName))
			return;

		_slot.cachedGameObject.SetActive(true);

		_slot.mainTexture = (itemData as GameItemData).GetResourceIcon();
	}
	private void SetSlot(Evdebex.Vip.VipData itemData) {
		if (_slot == null)
			return;

		string iconName = itemData.GetIconName();
		bool hasIcon = !string.IsNullOrEmpty(iconName);

		// Unlike the gear overload, visibility is set both ways here, so this gives the right
		// result even without a prior InitObject.
		_slot.cachedGameObject.SetActive(hasIcon);
		if (hasIcon)
			UITextureExtension.SetTexture(_slot, iconName);
	}

	/// <summary>
	/// 장갑 등급 별 세팅
	/// </summary>
	/// <param name="rarity"></param>
	private void SetRarity(int rarity) {
		if (_rarity == null) return;
		// A negative rarity leaves the star hidden; rarity 3 gives the sprite
		// TCH_CommonGUI_ico_GlovesStar_3.
		if (rarity < 0) return;

		_rarity.cachedGameObject.SetActive(true);
		_rarity.spriteName = string.Format("TCH_CommonGUI_ico_GlovesStar_{0}",
			rarity);

		// Resizes the widget to the new sprite's proportions after the sprite name changes.
		_rarity.ResetAspectRatio();
	}

	/// <summary>
	/// 장갑 등급 별 세팅
	/// </summary>
	/// <param name="rarity"></param>
	private void SetRarityBg(int rarity) {
		if (_rarityBg == null) return;
		// A negative rarity leaves the frame hidden; otherwise the rarity number is appended to
		// the frame sprite name, as for the star.
		if (rarity < 0) return;

		_rarityBg.cachedGameObject.SetActive(true);
		_rarityBg.spriteName = string.Format("TCH_ShopGUI_frm_GloveRank_{0}",
			rarity);

		_rarityBg.ResetAspectRatio();
	}

	/// <summary>
	/// 한계 돌파 세팅
	/// </summary>
	/// <param name="item"></param>
	private void SetLimit(GearItem item) {
		if (_limit != null && item != null) {
			var limitBreakCount = CommonLogicFunc.GetCurrentLimitBreakCount(item);
			// The count is capped at CommonLogicFunc.LimitBreakCount. With 5 breaks and a cap of
			// 3, limitIcon is 3 and the sprites become Ch_ef_fusionlv3_01 and Ch_ef_fusionlv3_02.
			// Zero breaks keeps the badge hidden.
			var limitIcon = Math.Min(limitBreakCount, CommonLogicFunc.LimitBreakCount);
			if (limitIcon <= 0)
				return;

			_limit.cachedGameObject.SetActive(true);
			_limit.spriteName = string.Format("Ch_ef_fusionlv{0}_01", limitIcon);

			if (_limitEffect != null) {
				_limitEffect.cachedGameObject.SetActive(true);
				_limitEffect.spriteName = string.Format("Ch_ef_fusionlv{0}_02", limitIcon);
			}
		}
	}

	/// <summary>
	/// Sets the badge straight from the given count, without the cap or zero check that SetLimit
	/// applies. The sprite names are updated even when isOn hides them.
	/// </summary>
	public void SetForceLimit(int limitCount, bool isOn) {
		if(_limit != null) {
			_limit.cachedGameObject.SetActive(isOn);
			_limit.spriteName = string.Format("Ch_ef_fusionlv{0}_01", limitCount);
			if(_limitEffect != null) {
				_limitEffect.cachedGameObject.SetActive(isOn);
				_limitEffect.spriteName = string.Format("Ch_ef_fusionlv{0}_02", limitCount);
			}
		}
	}

	/// <summary>
	/// 레벨 세팅
	/// </summary>
	/// <param name="item"></param>
	private void SetLevel(GearItem item) {
		if (item == null || _level == null)
			return;
		_level.cachedGameObject.SetActive(true);
		_level.text = StringTable.Instance.GetGloveLevelName(item, item.level);
		// The outline label copies the final level text, so both layered labels show the same
		// string.
		SetOutLine(_level.text);
	}

	private void SetOutLine(string level) {
		if (_levelOutline == null)
			return;

		_levelOutline.cachedGameObject.SetActive(true);
		_levelOutline.text = level;
	}

	/// <summary>
	/// 소유
	/// </summary>
	/// <param name="itemID"></param>
	public void SetOwn(int itemID) {
		if (_disable == null) return;
		bool isEquip = MaldivesInventory.IsOwnItem(itemID);

		// The disable overlay is shown only when the item is not owned, and is hidden for an owned
		// item.
		_disable.cachedGameObject.SetActive(isEquip != true);
	}

	/// <summary>
	/// 구입
	/// </summary>
	/// <param name="itemID"></param>
	public void SetPurchased(int itemID) {
		if (_disable == null) return;
		bool isEquip = MaldivesInventory.IsPurchasedItem(itemID);

		// Same as SetOwn, but keyed on purchase state instead of ownership.
		_disable.cachedGameObject.SetActive(isEquip != true);
	}
}
