/*
 * Describes one gear option in a list entry: its name, a min–max value pair and detail text, each
 * formatted by GearOptionTable from the option's type and parameter. The overload without a range
 * takes it from level 1 and the max level. OnToggleClick flips the detail toggle, and
 * OnToggleDetail raises onDetailChange so the owner can re-layout.
 */
using UnityEngine;
using Evdebex.Xml;

namespace Champion.UI.Gear
{
    //기어 옵션 설명 창
	public class UIGearOptionDesc : MonoBehaviour
	{
        //Declarations
        [SerializeField]
        private UILabelHelper   labelName       = null;
        [SerializeField]
        private UILabelHelper   labelValue      = null;
        [SerializeField]
        private UILabelHelper   labelDetail     = null;
        [SerializeField]
        private UIToggle        toggleDetail    = null;

        //Definitions
        public System.Action onDetailChange;

        //Methods
        public void Set(Evdebex.GameItem.GearOption option)
        {
            int valueMin = option.GetOptionValue(1);                            // 레벨 1
            int valueMax = option.GetOptionValueMaxLevel();                     // 최대 레벨
            Set(option, valueMin, valueMax);
        }

        public void Set(Evdebex.GameItem.GearOption option, int valueMin, int valueMax)
        {
            // 이름
            if (this.labelName != null)
            {
                this.labelName.DoRefresh(GearOptionTable.GetOptionName(option.Type, option.Param));
            }

            // 수치
            if (this.labelValue != null)
            {
                // Both ends are formatted with the same type and parameter and passed to the label
                // as two arguments.
                string min = GearOptionTable.GetOptionValueString(option.Type, option.Param, valueMin);
                string max = GearOptionTable.GetOptionValueString(option.Type, option.Param, valueMax);
                this.labelValue.DoRefresh(min, max);
            }

            // 설명
            if (this.labelDetail != null)
            {
                this.labelDetail.DoRefresh(GearOptionTable.GetOptionDetailDesc(option.Type, option.Param));
            }
        }

        public void OnToggleDetail()
        {
            // Does nothing when no handler is assigned.
            if (onDetailChange != null)
            {
                onDetailChange();
            }
        }
      
        public void OnToggleClick()
        {
            if (this.toggleDetail == null)
            {
                return;
            }

            // Flips the toggle's current value, and does nothing when no toggle is assigned.
            this.toggleDetail.Set(!this.toggleDetail.value);
        }
	}
}
