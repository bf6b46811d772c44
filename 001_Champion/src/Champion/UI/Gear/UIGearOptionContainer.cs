/*
 * Fills a fixed array of UIGearOption rows for one option group. Options come from a GearItem,
 * which gathers every group in enum order, or from GearItemData, which gives the normal option
 * plus possibly a fixed one. Row i gets option i, and rows past the end of the list get null,
 * which UIGearOption treats as empty. After filling, the assigned UIGrid or UITable is flagged to
 * reposition. The container can also report row visibility and row counts.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.GameItem;

namespace Champion.UI.Gear
{

    //기어 옵션 리스트
	public class UIGearOptionContainer : MonoBehaviour
	{
		/// <summary>
		/// UIGearOptionGroupContainer uses this value as the key when choosing a container.
		/// </summary>
		public GearOptionGroupType Group				{ get { return group; } }

		[SerializeField]
		private GearOptionGroupType group;
		[SerializeField]
		private UIGearOption[] items		= null;
		[SerializeField]
		private UIWidgetContainer container = null;

		/// <summary>
		/// Returns null for an index outside the array or when no array is assigned.
		/// </summary>
		private UIGearOption GetOptionItem(int index)
		{
            if (items != null && index >= 0 && index < items.Length)
            {
                return items[index];
            }

            return null;
		}

        public void Set(GearItem gearItem)
        {
            // Uses the item's level as the level for normal options.
            Set(gearItem, (int)gearItem.level);
        }

        public bool IsShow(int index)
        {
            // A row counts as shown when its own GameObject is active, whatever its parents'
            // state.
            if (items != null && index < items.Length)
            {
                UIGearOption item = items[index];
                return (item != null && item.gameObject.activeSelf);
            }

            return false;
        }

        public int GetCount(bool includeInactive)
        {
            int count = 0;
            if (items != null)
            {
                foreach (UIGearOption item in items)
                {
                    if (item == null)
                        continue;

                    // With includeInactive set, every non-null row is counted. Otherwise only rows
                    // whose GameObject is itself active are counted.
                    if (includeInactive || item.gameObject.activeSelf)
                    {
                        ++count;
                    }
                }
            }

            return count;
        }

		private List<GearOption> GetGearOptions(GearItem gearItem)
		{
			if (gearItem == null)
				return null;

			var list = new List<GearOption>();
			// Concatenates options from every group value in EnumValues order and skips null or
			// empty groups. The result is an empty list when nothing is found.
			GearOptionGroupType[] types = EnumUtil<GearOptionGroupType>.Instance.EnumValues;
			foreach (GearOptionGroupType type in types)
			{
				GearOption[] options = GearOptionTable.FindOptions(gearItem, type);
				if (options == null || options.Length == 0)
					continue;

				list.AddRange(options);
			}

			return list;
		}

		private List<GearOption> GetGearOptions(GearItemData gearData)
		{
			if (gearData == null)
				return null;

			List<GearOption> list = null;
			// Without a normal option, null is returned and every row is set empty.
			GearOption normalOption = GearOptionTable.FindOption(gearData, GearOptionGroupType.Normal);
			if (normalOption != null)
			{
				list = new List<GearOption>();
				list.Add(normalOption);

				// 강화 옵션이 없는 잠재 옵션의 경우
				if (normalOption.Type != GearOptionType.Potential)
				{
					GearOption fixedOption = GearOptionTable.FindOption(gearData, GearOptionGroupType.FIXED);
					if (fixedOption != null)
					{
						list.Add(fixedOption);
					}
				}
			}
			return list;
		}

        public void Set(GearItem gearItem, int gearLevel)
        {
			var list = GetGearOptions(gearItem);

			if (items != null)
			{
				for (int i = 0; i < items.Length; i++)
				{
					UIGearOption option = items[i];
					if (option == null)
						continue;

					GearOption gearOption = null;
					// Normal options use the passed gear level, and every other group uses the
					// level index the gear reports for that option.
					int level = gearLevel;
					if (list != null && i < list.Count)
					{
						gearOption = list[i];

						if( null != gearOption)
						{
							if (GearOptionGroupType.Normal != gearOption.GroupType)
							{
								level = gearItem.GetOptionLevelIndex(gearOption);		
							}
						}
					}

					// Rows with no matching option receive null and show as empty.
					option.Set(gearOption, level);
				}
				Reposition();
			}
        }

		public void Set(GearItemData gearData)
		{
			// Level 0 is used only when gearData is null; otherwise every option is shown at the
			// data's max level.
			var level = 0;
			var list = GetGearOptions(gearData);
			if (gearData != null)
			{
				level = gearData.GetMaxLevel();
			}

			if (items != null)
			{
                for (int i = 0; i < items.Length; i++)
                {
                    UIGearOption option = items[i];
                    if (option == null)
                        continue;

                    GearOption gearOption = null;
                    if (list != null && i < list.Count)
					{
						gearOption = list[i];
					}

					option.Set(gearOption, level);
                }
     			Reposition();
			}
		}

        public void Set(GearItemData gearData, int level)
        {
			// Same as the overload above, but the caller supplies the level.
			var list = GetGearOptions(gearData);

			if (items != null)
			{
                for (int i = 0; i < items.Length; i++)
                {
                    UIGearOption option = items[i];
                    if (option == null)
                        continue;

                    GearOption gearOption = null;
                    if (list != null && i < list.Count)
					{
						gearOption = list[i];
					}

					option.Set(gearOption, level);
                }
     			Reposition();
			}
        }

        /// <summary>
        /// UIGrid is checked first, then UITable. Any other container type gets no reposition.
        /// </summary>
        private void Reposition()
        {
            if (container == null)
                return;

			UIGrid grid = container as UIGrid;
			if (grid != null)
			{
				grid.repositionNow = true;
				return;
			}

			UITable table = container as UITable;
			if (table != null)
			{
				table.repositionNow = true;
				return;
			}
        }
	}
}
