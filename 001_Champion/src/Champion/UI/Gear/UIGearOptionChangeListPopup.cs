/*
 * Popup listing the Custom-group options a gear can receive. It shows one entry for each distinct
 * option type and parameter, with the lowest and highest values across all matching table rows.
 * CreateContext packs the gear into an Intent. OnCreate reads it back, rebuilds the sorted option
 * map and gives the list helper a row count, and InitOptionDesc then fills each row by index. When
 * a row's detail toggles, Reposition refreshes the panel and the table layout.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Champion;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.StringTable;

namespace Champion.UI.Gear
{
    public class UIGearOptionChangeListPopup : UIPopupActivity
    {
        //Declarations
        [SerializeField]
        private UITable	table			= null;
		[SerializeField]
		private UIScrollView scrollView		= null;
		[SerializeField]
		private ListItemHelper listHelper	= null;

        //Definitions
        private class GearOptionComparer : IComparer<GearOption>
        {
            /// <summary>
            /// Orders options by Type, then by Param string. SortedList also uses this comparer for
            /// key equality, so options with the same Type and Param count as one key, which is
            /// what merges them in OnCreate.
            /// </summary>
            int IComparer<GearOption>.Compare(GearOption a, GearOption b)
            {
                if (a.Type == b.Type)
                {
                    return string.Compare(a.Param, b.Param);
                }
                return a.Type.CompareTo(b.Type);
            }
        }

        private class OptionDescData
        {
            public GearOption option;
            /// <summary>
            /// Together with valueMin, this is the widest range seen across every option merged
            /// into this entry.
            /// </summary>
            public int valueMax;                // 잠재 옵션 범위 비교를 위해 최대 범위 저장
            public int valueMin;                // 잠재 옵션 범위 비교를 위해 최소 범위 저장

            public void Set(GearOption option)
            {
                this.option = option;
                // The minimum is the value at level 1, and the maximum is the value at the
                // option's max level.
                this.valueMin = option.GetOptionValue(1);
                this.valueMax = option.GetOptionValueMaxLevel();
            }

            public void UpdateValueRange(GearOption newOption)
            {
                // This widens the range. For example, an entry at 2..10 merged with an option at
                // 1..8 becomes 1..10.
                this.valueMin = Mathf.Min(this.valueMin, newOption.GetOptionValue(1));
                this.valueMax = Mathf.Max(this.valueMax, newOption.GetOptionValueMaxLevel());
            }
        }

        /// <summary>
        /// Keys are kept in comparer order, which is also display order, because rows are filled
        /// from Values by index.
        /// </summary>
        private SortedList<GearOption, OptionDescData> options = new SortedList<GearOption, OptionDescData>(new GearOptionComparer());

        //Methods
        public static Intent CreateContext(GearItem gear)
        {
            // A null gear yields a null Intent instead of an Intent without the gear.
            if (gear == null)
                return null;

            Intent it = new Intent();
            it.AddIntentData("TARGET_GEAR", gear);
            return it;
        }

        public override void OnCreate(Intent it)
        {
            GearItem gear = it.GetValue<GearItem>("TARGET_GEAR");

            // Cleared so that reopening the popup does not keep entries from the previous gear.
            options.Clear();

            if (gear != null)
            {
                GearItemData data = gear.GetItemData<GearItemData>();
                GearOption[] gearOptions = GearOptionTable.FindOptions(data, GearOptionGroupType.Custom);
                if (gearOptions != null)
                {
                    foreach (GearOption option in gearOptions)
                    {
                        OptionDescData target = null;
                        // The first occurrence of a type and parameter becomes the displayed
                        // option, and later duplicates only widen its range.
                        if (options.TryGetValue(option, out target) == false)
                        {
                            target = new OptionDescData();
                            target.Set(option);
                            options.Add(option, target);
                        }
                        else
                        {
                            target.UpdateValueRange(option);
                        }
                    }
                }
            }

            if (listHelper != null)
            {
                listHelper.onInit = InitOptionDesc;
                // The row count is the number of distinct options after merging.
                listHelper.SetCount(options.Count);
            }

			if (scrollView != null)
			{
				scrollView.ResetPosition();
			}
        }

        private void InitOptionDesc(GameObject go, int index)
        {
            UIGearOptionDesc desc = go.GetComponent<UIGearOptionDesc>();
            if (desc == null)
                return;

            // The index maps straight into the sorted Values, so it must be below options.Count.
            var data = options.Values[index];
            if (data == null)
                return;

			desc.Set(data.option, data.valueMin, data.valueMax);
			// Toggling a row's detail text changes its height, so the row calls back to re-layout
			// the list.
			desc.onDetailChange = Reposition;
		}

        private void Reposition()
        {
            if (Panel != null)
            {
                Panel.Refresh();
            }

            if (table != null)
            {
                table.repositionNow = true;
            }
        }

        public override void OnClose()
        {

        }
    }
}
