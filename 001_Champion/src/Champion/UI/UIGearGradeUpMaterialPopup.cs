/*
 * Lists every gear material that has Show set, with how many of each the player owns. OnCreate
 * filters the material table and sorts the result by Order. It then sizes the grid from that count
 * and gives the list helper the row count and InitMaterialItem as its per-row callback. That
 * callback finds each row's material by index and reads its owned count from the inventory.
 */
using Champion;
using Champion.UI.Gear;
using System.Collections.Generic;
using System.Linq;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Xml;
using UnityEngine;

namespace Champion.UI
{
	public class UIGearGradeUpMaterialPopup : UIPopupActivity
	{
		[SerializeField] private ListItemHelper listMaterialItem;
		[SerializeField] private UIGrid grid;
		[SerializeField] private int RowLimit = 2;
		
		private List<GearMaterialData> materials;

        private static int SortByOrder(GearMaterialData a, GearMaterialData b)
        {
            return a.Order.CompareTo(b.Order);
        }

		public override void OnCreate(Intent it)
		{
			materials = BaseTable<int, GearMaterialData, GearMaterialContainer, GearMaterialTable>.Items.Values
            .Where(p => p.Show)
            .ToList();
            // With no shown materials the method returns early, so the grid and list helper are
            // never touched.
            if (materials == null || materials.Count == 0)
                return;

                materials.Sort(SortByOrder);

			if (grid != null)
			{
				// Items per line is the material count divided by RowLimit, then rounded. With 6
				// materials and RowLimit 2 that is 3 per line, giving two rows. A RowLimit of 0 or
				// less sets 0.
				grid.maxPerLine = RowLimit > 0 ? Mathf.RoundToInt(1f / RowLimit * materials.Count) : 0;
			}

            if(listMaterialItem != null)
            {
                listMaterialItem.onInit = InitMaterialItem;
                listMaterialItem.SetCount(materials.Count);
            }
		}

		private GearMaterialData GetMaterialData(int index)
		{
			if (materials != null && index < materials.Count)
			{
				return materials[index];
			}

			return null;
		}

		private void InitMaterialItem(GameObject go, int index)
		{
			var item = go.GetComponent<UIGearMaterialInventory>();
			if (item == null)
				return;

			// An index past the end of the list gives a null material and a count of 0, and that
			// pair is still passed to Set.
			var material = GetMaterialData(index);
			int count = 0;
			if (material != null)
			{
				count = TelteRex.MaldivesInventory.GetItemCount(material.itemID);
			}

			item.Set(material, count);
		}

        public override void OnClose()
        {
            
        }
	}
}
