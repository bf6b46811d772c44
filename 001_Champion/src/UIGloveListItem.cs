/*
 * Glove slot in a list. Init resolves the item's table data, and when target, item and data are
 * all present it draws the equip marker, type icon, level text, icon texture, rarity sprites and
 * limit-break sprites. Reset clears the marker, background and icon and rewrites the level label
 * for level 1. The public toggles let callers flip the equip marker or swap the level label for a
 * default image.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.GameItem;
using Evdebex.Constants;
using Evdebex.Xml;
using System;
using Evdebex.Common;
using Evdebex.StringTable;

public class UIGloveListItem : MonoBehaviour
{
	public bool showIcon
	{
		get
		{
			return Icon != null ? Icon.gameObject.activeSelf : false;
		}
		set
		{
			if (Icon != null)
				Icon.gameObject.SetActive(value);
		}
	}

	[SerializeField] protected GameObject EquipObject;
	[SerializeField] protected UISprite tiledStar;
	[SerializeField] protected UISprite tiledGrade;
	[SerializeField] protected UISprite limitUpgrade;
	[SerializeField] protected UISprite limitUpgradeEffect;
	[SerializeField] protected UISprite typeIcon;
	[SerializeField] protected UILabel levelLabel;
	[SerializeField] protected UILabel levelLabelOutline;
	[SerializeField] protected UITexture Icon;
	[SerializeField] protected GameObject IconBgObject;
	[SerializeField] protected UISprite defaultImage;

	//private
	private GearItem item;
	private GearItemData itemData;
	private GameObject target = null;

	public void Init(GameObject _target, GearItem itemInfo)
	{
		target = _target;
		item = itemInfo;
		itemData = itemInfo != null ? GameItemTable.Instance.GetItemData(itemInfo.id) as GearItemData : null;

		// A null target, null item or unknown item id returns after the fields are stored, leaving
		// the previous visuals untouched.
		if (_target == null || item == null || itemData == null) return;

		if (IconBgObject != null) IconBgObject.SetActive(true);
		if (typeIcon != null) typeIcon.SetMainOptionTypeSprite(itemData.mainOptionType);

		if (EquipObject != null)
		{
			// Only the main glove is marked as equipped, matched by serial number. GetMainGlove
			// must return an object here, because its sn is read directly.
			if (item.sn == MonoSingleton<GameItemManager>.instance.GetMainGlove().sn)
				EquipObject.SetActive(true);
			else
				EquipObject.SetActive(false);
		}

		SetLevelLabel(itemInfo.level, itemInfo);
		SetIconTexture(itemInfo.id);
		SetRarityImage();
		SetLimitImage();
	}

	public void Reset()
	{
		if (EquipObject != null)
		{
			EquipObject.SetActive(false);
		}

		if (IconBgObject != null)
			IconBgObject.gameObject.SetActive(false);

		SetIconTexture(-1);
		SetLevelLabel(1, item);
	}

	public void IsEquipItem()
	{
		if (EquipObject == null)
			return;

		// Toggles rather than sets, so two calls return the marker to its original state.
		EquipObject.SetActive(!EquipObject.activeSelf);
	}

	public void SetLimitDefault(bool active)
	{
		if (defaultImage != null)
			defaultImage.cachedGameObject.SetActive(!active);

		if (levelLabel != null)
			levelLabel.cachedGameObject.SetActive(active);
	}

	void SetIconTexture(int itemId)
	{
		// An id of zero or below, such as the -1 from Reset, clears the texture instead of loading
		// an icon.
		if (itemId <= 0)
		{
			if (Icon != null)
				Icon.mainTexture = null;
			return;
		}

		if (Icon != null)
		{
			Icon.mainTexture = TextureExtensions.GetResourceIcon(itemId);
		}
	}

	void SetLevelLabel(int level, GearItem gearItem)
	{
		string levelText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetGloveLevelName(gearItem, level);

		if (levelLabel != null)
			levelLabel.text = levelText;

		if (levelLabelOutline != null)
			levelLabelOutline.text = levelText;
	}

	void SetRarityImage()
	{
		if (MonoSingleton<GameItemManager>.available)
		{
			MonoSingleton<GameItemManager>.instance.UpdateRarityImage(tiledStar, itemData, "TCH_CommonGUI_ico_GlovesStar_{0}");          //별
			MonoSingleton<GameItemManager>.instance.UpdateRarityImage(tiledGrade, itemData, "TCH_ShopGUI_frm_GloveRank_{0}");            //등급
		}
	}

	void SetLimitImage()
	{
		if (limitUpgrade == null)
			return;

		// The count is capped at CommonLogicFunc.LimitBreakCount, and a count of zero or less
		// hides both sprites. A count of 2 selects Ch_ef_fusionlv2_01 and Ch_ef_fusionlv2_02.
		int limitBreakCount = Math.Min(CommonLogicFunc.GetCurrentLimitBreakCount(item), CommonLogicFunc.LimitBreakCount);
		if (limitBreakCount <= 0)
		{
			limitUpgrade.cachedGameObject.SetActive(false);
			if (limitUpgradeEffect != null)
				limitUpgradeEffect.cachedGameObject.SetActive(false);
			return;
		}

		string limitImageName = string.Format("Ch_ef_fusionlv{0}_01", limitBreakCount);
		limitUpgrade.cachedGameObject.SetActive(true);
		limitUpgrade.spriteName = limitImageName;

		if (limitUpgradeEffect != null)
		{
			limitUpgradeEffect.cachedGameObject.SetActive(true);
			limitUpgradeEffect.spriteName = string.Format("Ch_ef_fusionlv{0}_02", limitBreakCount);
		}
	}
}
