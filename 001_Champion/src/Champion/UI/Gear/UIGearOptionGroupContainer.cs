/*
 * Picks which of several UIGearOptionContainer children shows a gear's options. The FIXED
 * container is chosen when a gear has a fixed option, or when gear data has a FIXED-group table
 * option; otherwise the Custom container is used. The chosen group also sets toggleFixed, which
 * Fixed reads back. Containers are looked up by their Group through a table built on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.GameItem;

namespace Champion.UI.Gear
{
    //기어 옵션 리스트(스킬창)
	public class UIGearOptionGroupContainer : MonoBehaviour
	{
        //Declarations
        [SerializeField]
        private UIToggle toggleFixed		= null;
        [SerializeField]
        private UIGearOptionContainer[] containers = null;

        public bool Fixed	{ get { return (toggleFixed != null) && toggleFixed.value; } }

        //Definitions
        private Dictionary<GearOptionGroupType, UIGearOptionContainer>	groupTable;

		private GearOptionGroupType GetGroupType(GearItem gear)
		{
			// A null gear, or one without a fixed option, falls back to Custom.
			var type = GearOptionGroupType.Custom;
			if( null != gear)
			{
				if( null != gear.FixedOption)
				{
					type = GearOptionGroupType.FIXED;
				}
			}
			return type;
		}

		private GearOptionGroupType GetGroupType(GearItemData gearData)
		{
			var type = GearOptionGroupType.Custom;
			GearOption fixedOption = GearOptionTable.FindOption(gearData, GearOptionGroupType.FIXED);
			if( null != fixedOption)
			{
				type = GearOptionGroupType.FIXED;
			}
			return type;
		}

        private UIGearOptionContainer GetContainer(GearOptionGroupType type)
        {
            // The table is built only once, so later changes to the containers array are not seen.
            // If two containers share a group, the last one wins.
            if (groupTable == null)
            {
                groupTable = new Dictionary<GearOptionGroupType, UIGearOptionContainer>();
                foreach (UIGearOptionContainer container in containers)
                {
                    groupTable[container.Group] = container;
                }
            }

            UIGearOptionContainer temp = null;
            // Yields null when no container has the group, and the Set methods then do nothing.
            groupTable.TryGetValue(type, out temp);
            return temp;
        }

        private void SetGroupType(GearOptionGroupType type)
        {
            if (toggleFixed != null)
            {
                // Only the toggle is changed here; this code does not show or hide containers
                // directly.
                toggleFixed.value = (type == GearOptionGroupType.FIXED);
            }
        }

        public void Set(GearItemData gearData)
        {
            GearOptionGroupType type = GetGroupType(gearData);
            SetGroupType(type);

            UIGearOptionContainer container = GetContainer(type);
            if (container != null)
            {
                container.Set(gearData);
            }
        }

        public void Set(GearItem gear)
        {
            // A null gear uses level 1. Otherwise realLevel is used, while
            // UIGearOptionContainer.Set(GearItem) uses level.
            int level = (gear == null ? 1 : (int)gear.realLevel);
            Set(gear, level);
        }

        public void Set(GearItem gear, int level)
        {
            GearOptionGroupType type = GetGroupType(gear);
            SetGroupType(type);

            UIGearOptionContainer container = GetContainer(type);
            if (container != null)
            {
                container.Set(gear, level);
            }
        }

        public void Set(GearItemData gearData, int level)
        {
            GearOptionGroupType type = GetGroupType(gearData);
            SetGroupType(type);

            UIGearOptionContainer container = GetContainer(type);
            if (container != null)
            {
                container.Set(gearData, level);
            }
        }
	}
}
