/*
 * Fills a purchase popup for one of three kinds of purchase: a skill preset, a skill slot (normal
 * or clan) or a goods slot. OnCreate reads the purchase kind and its data from the Intent.
 * InitUIData then places an NPC animation and calls one Init method, which sets the price icon,
 * price, title, description and button text from the string table. Each label is written only if
 * it is assigned, and an Init method may return early and leave the labels unchanged.
 */
using System;
using Evdebex.Constants;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UISkillSlotPurchasePopup : UIPopupActivity
{
	[SerializeField]
	private UISprite _moneySprite;

	[SerializeField]
	private UILabel _moneyLabel;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _descLabel;

	[SerializeField]
	private UILabel _buttonLabel;

	[SerializeField]
	private GameObject parentObj;

	public SkillSlotItemData _slotData;

	public SkillPresetData _presetData;

	private int goodsSlotPrice;

	private PurchasePopupType _purchaseType;

	private bool isClanSkillSlot;

	public override void OnCreate(Intent it)
	{
		_keepWindowAfterOnOk = true;
		SetOnOK(it);
		// Each key is optional, and a missing key keeps the field's previous or default value. A
		// present value must be boxed as exactly the cast type, or the unboxing cast throws.
		if (it.Contains("PURCHASE_TYPE"))
		{
			_purchaseType = (PurchasePopupType)it["PURCHASE_TYPE"];
		}
		if (it.Contains("SLOT_DATA"))
		{
			_slotData = (SkillSlotItemData)it["SLOT_DATA"];
		}
		if (it.Contains("IS_CLAN_SKILL_SLOT"))
		{
			isClanSkillSlot = (bool)it["IS_CLAN_SKILL_SLOT"];
		}
		if (it.Contains("PRESET_DATA"))
		{
			_presetData = (SkillPresetData)it["PRESET_DATA"];
		}
		if (it.Contains("GOODS_SLOT_PRICE"))
		{
			goodsSlotPrice = (int)it["GOODS_SLOT_PRICE"];
		}
		// Runs only after all keys are read, because the Init methods depend on the purchase type,
		// the clan flag and the data together.
		InitUIData();
	}

	private void InitUIData()
	{
		if (parentObj != null)
		{
			GameObject npcObject = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", parentObj);
			if (npcObject != null)
			{
				// Enlarges the NPC eightfold in the plane and turns it 180 degrees about Y, which
				// mirrors a flat mesh left to right.
				npcObject.transform.localScale = new Vector3(8f, 8f, 1f);
				npcObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
				Mesh2DAnimation npcAnimation = npcObject.GetComponent<Mesh2DAnimation>();
				if (npcAnimation != null)
				{
					npcAnimation.SetActiveMouth(false);
				}
			}
		}
		if (_purchaseType != PurchasePopupType.Invalid)
		{
			// Purchase types other than these three leave the labels as they are.
			switch (_purchaseType)
			{
			case PurchasePopupType.SkillPreset:
				InitSkillPreset();
				break;
			case PurchasePopupType.SkillSlot:
				if (isClanSkillSlot)
				{
					InitClanSkillSlot();
				}
				else
				{
					InitNormalSkillSlot();
				}
				break;
			case PurchasePopupType.GoodsSlot:
				InitGoodsSlotSlot();
				break;
			}
		}
	}

	public override void OnClose()
	{
	}

	/// <summary>
	/// Leaves _moneySprite untouched. The price comes only from GOODS_SLOT_PRICE and is 0 if it was
	/// never supplied.
	/// </summary>
	private void InitGoodsSlotSlot()
	{
		if (_moneyLabel != null)
		{
			// The n0 format groups digits and drops decimals, so 12500 shows as 12,500 under an
			// English culture.
			_moneyLabel.text = goodsSlotPrice.ToString("n0");
		}
		if (_titleLabel != null)
		{
			_titleLabel.text = StringTable.Instance.GetItem("Popup_SportsGoodsTrainingSlotSale_Title");
		}
		if (_descLabel != null)
		{
			_descLabel.text = StringTable.Instance.GetItem("Popup_SportsGoodsTrainingSlotSale_Desc");
		}
		if (_buttonLabel != null)
		{
			_buttonLabel.text = StringTable.Instance.GetItem("Popup_SportsGoodsTrainingSlotSale_Button_BuySlot");
		}
	}

	private void InitNormalSkillSlot()
	{
		// Without slot data nothing is filled in.
		if (_slotData == null)
		{
			return;
		}
		if (_moneySprite != null)
		{
			_moneySprite.spriteName = _slotData.PriceType.GetPriceIconName();
		}
		if (_moneyLabel != null)
		{
			_moneyLabel.text = _slotData.Price.ToString("n0");
		}
		if (_titleLabel != null)
		{
			_titleLabel.text = StringTable.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Title");
		}
		if (_descLabel != null)
		{
			_descLabel.text = StringTable.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Desc");
		}
		if (_buttonLabel != null)
		{
			_buttonLabel.text = StringTable.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Button_SlotOpen");
		}
	}

	private void InitClanSkillSlot()
	{
		if (_moneySprite != null)
		{
			_moneySprite.spriteName = eMoneyType.Spirit.GetPriceIconName();
		}
		// If the clan slot info is missing, the price label is not written.
		if (_moneyLabel != null && MonoSingleton<ClanManager>.instance.clanSkillSlotInfo != null)
		{
			// When OpenSlotCount is exactly 1 the price is the DAY constant, and otherwise it is
			// the WEEK constant. The table's double is cast to int, which drops the fraction, so
			// 1500.7 shows as 1,500.
			int spiritCost = ((MonoSingleton<ClanManager>.instance.clanSkillSlotInfo.OpenSlotCount == 1) ? ((int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.SKILL_CLAN_OPEN_SPIRIT_DAY)) : ((int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.SKILL_CLAN_OPEN_SPIRIT_WEEK)));
			_moneyLabel.text = spiritCost.ToString("n0");
		}
		if (_titleLabel != null)
		{
			_titleLabel.text = StringTable.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Title");
		}
		if (_descLabel != null)
		{
			_descLabel.text = StringTable.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Desc");
		}
		if (_buttonLabel != null)
		{
			_buttonLabel.text = StringTable.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Button_SlotOpen");
		}
	}

	private void InitSkillPreset()
	{
		// A clan slot never shows a preset price, even when preset data was passed.
		if (_presetData == null || isClanSkillSlot)
		{
			return;
		}
		if (_moneySprite != null)
		{
			_moneySprite.spriteName = _presetData.PriceType.GetPriceIconName();
		}
		if (_moneyLabel != null)
		{
			_moneyLabel.text = _presetData.price.ToString("n0");
		}
		if (_titleLabel != null)
		{
			// Defence presets use their own keys for title, description and button, and every
			// other preset type uses the generic preset keys.
			_titleLabel.text = ((_presetData.PresetType == SkillPresetType.DefenceSkill) ? StringTable.Instance.GetItem("Popup_DefenceSkillPresetSlotOpenGuide_Title") : StringTable.Instance.GetItem("Popup_SkillPresetSlotOpenGuide_Title"));
		}
		if (_descLabel != null)
		{
			_descLabel.text = ((_presetData.PresetType == SkillPresetType.DefenceSkill) ? StringTable.Instance.GetItem("Popup_DefenceSkillPresetSlotOpenGuide_Desc") : StringTable.Instance.GetItem("Popup_SkillPresetSlotOpenGuide_Desc"));
		}
		if (_buttonLabel != null)
		{
			_buttonLabel.text = ((_presetData.PresetType == SkillPresetType.DefenceSkill) ? StringTable.Instance.GetItem("Popup_DefenceSkillPresetSlotOpenGuide_Button_SlotOpen") : StringTable.Instance.GetItem("Popup_SkillPresetSlotOpenGuide_Button_SlotOpen"));
		}
	}
}
