/*
 * Shows one gear material in an inventory slot. Set spawns a UIGearMaterial child from the prefab
 * once, reuses it on later calls, and writes the count into the label. Pressing the spawned child
 * shows a tooltip built from the stored material's name and description strings, and releasing it
 * hides the tooltip. Presses do nothing until Set has stored some data.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.GameItem;

using LanguageTable = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string,string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

namespace Champion.UI.Gear
{
    //Inventory item 기어 재료 아이템
	public class UIGearMaterialInventory : MonoBehaviour
	{
		//Declarations
		[SerializeField]
		private Transform spawnTarget = null;
		[SerializeField]
		private GameObject spawnPrefab = null;
		[SerializeField]
		private UILabelHelper labelCount = null;

		//Definitions
		private UIGearMaterial materialItem = null;
		private GearMaterialData materialData = null;

		//Methods
		public void Set(GearMaterialData data)
		{
			// The one-argument overload shows a count of 0.
			Set(data, 0);
		}

		public void Set(GearMaterialData data, int count)
		{
			// The data is stored before spawning, so the press handler reads the latest material
			// even when the spawn below fails.
			materialData = data;

			// The child is spawned and the press handler subscribed only on the first call, so
			// repeated Set calls neither duplicate the child nor add the handler twice.
			if (materialItem == null)
			{
				materialItem = spawnTarget.AttatchObject<UIGearMaterial>(spawnPrefab);
				// On a failed spawn the method returns before the item and label are updated, and
				// the next Set call tries to spawn again.
				if (materialItem == null)
					return;

				UIEventListener.Get(materialItem.gameObject).onPress += OnPressItem;
			}

			materialItem.Set(data);

			if (labelCount != null)
			{
				labelCount.DoRefresh(count);
			}
		}

		private void OnPressItem(GameObject go, bool state)
		{
			if (materialData == null)
				return;

			// A true state is the press going down, which shows the tooltip; false is the release,
			// which hides it.
			if (state)
			{
				// 툴팁으로 표시
				string itemName = LanguageTable.Instance.GetItem(materialData.nameID);		// 재료 이름
				string desc = LanguageTable.Instance.GetItem(materialData.descID);			// 재료 설명
				// The name and the description are each inserted into their own format string from
				// the language table.
				string itemDescription = LanguageTable.Instance.Format("Tooltip_StockParts_StockPartsName", itemName);
				string itemDetailDescription = LanguageTable.Instance.Format("Tooltip_StockParts_StockPartsDesc", desc);

				UITooltipCommon.Show(go, itemDescription, itemDetailDescription);
			}
			else
			{
				UITooltipCommon.Hide();
			}
		}
	}
}
