/*
 * Labels an equipped-glove mark. It shows a clan defense stripe and frame when the serial number
 * is equipped for clan defense, and otherwise shows main equipment text for slot 0 or a numbered
 * equip text for any other slot.
 */
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;

public class UIGloveEquipMark : MonoBehaviour
{
	[SerializeField] private UILabel _label;
	[SerializeField] private UISprite _sprite;

	public void Init(int slotIdx, long sn = -1)
	{
		string stringKey = string.Empty;
		this.name = (slotIdx == 0) ? "MainEquipMark" : "SubEquipMark";

		// The default sn of -1 skips the clan lookup.
		if (sn != -1 && MonoSingleton<ClanManager>.instance.IsEquippedClanDefenseGlove(sn))
		{
			stringKey = GLOBAL.SCENE_CLAN_GLOVE_CLAN_DEFENCE_STRIPE;

			if (_sprite != null)
			{
				_sprite.spriteName = GLOBAL.TCH_SHOP_FRAME_CLAN_EQUIP;
			}
		}
		else
		{
			if (slotIdx == 0)
			{
				stringKey = StringContainer.MainEquipment;
			}
			else
			{
				stringKey = string.Format(GLOBAL.TEXFORMAT_EQUIP_NUM, slotIdx.ToString());
			}

			if (_sprite != null)
			{
				_sprite.spriteName = GLOBAL.TCH_SHOP_FRAME_EQUIP;
			}
		}

		_label.text = StringTable.Instance.GetItem(stringKey);
	}
}
