/*
 * Displays one gear option row: its name, description, icon, rarity sprite and the value at a
 * given option level. A null option marks the row empty, either through the toggle or by
 * deactivating the GameObject. The Update helpers dereference option without checks, so Set calls
 * them only after that empty check. Subclasses can override Set and SetOptionValue. The row also
 * carries a lock mark and can report the name it shows.
 */
using Evdebex.GameItem;
using Evdebex.StringTable;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;

using LanguageTable = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string,string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

namespace Champion.UI.Gear
{
    //기어 옵션 아이템
	public class UIGearOption : MonoBehaviour
	{
        //Declarations
        [SerializeField]
        private UILabelHelper labelName = null;
        [SerializeField]
        private UILabelHelper labelDesc = null;
        [SerializeField]
        private UILabelHelper labelValue = null;
        [SerializeField]
        private UITexture iconOption = null;
        [SerializeField]
        protected UISprite spriteRarity;
        [SerializeField]
        private UIToggle toggleExist = null;

        //Definitions
		private GearOption option;
        /// <summary>
        /// The value last passed to SetOptionValue.
        /// </summary>
        private int			 optionValue;

        /// <summary>
        /// Holds a GetGearOptionID component that receives the ID of the option being shown.
        /// </summary>
        [SerializeField] private GameObject gearOptionChangeCheckBack = null;
        
        [SerializeField] private GameObject lockMark = null; // 잠금 표시

        public virtual void Set(GearOption option, int optionLevel)
        {
            this.option = option;

            bool exist = (option != null);
            // With a toggle, emptiness is shown through the toggle's value and the active state is
            // left alone here. Without one, the whole row is hidden for a null option.
            if (toggleExist != null)
            {
                toggleExist.value = exist;
            }
            else
            {
                this.gameObject.SetActive(exist);
            }

            // Runs only when a check-back object is assigned. It activates that object, passes it
            // the option ID, and activates this row even when a toggle exists.
            if (exist && gearOptionChangeCheckBack) // 옵션 ID 체크를 위해 세팅
            {
                gearOptionChangeCheckBack.SetActive(exist);

                GetGearOptionID getGearOptionID = gearOptionChangeCheckBack.GetComponent<GetGearOptionID>();
                if (getGearOptionID != null)
                {
                    getGearOptionID.OptionID = option.ID; // 기어 옵션 ID 알아오기
                }

                // 옵션의 활성화 여부와는 별개로 GameObject 는 항상 활성화 시켜야한다.
                this.gameObject.SetActive(exist);
            }

            // Nothing below runs for a null option, so the helpers can safely dereference option.
            if (! exist) return;
            
            UpdateOptionName();
            UpdateOptionDesc();
            UpdateOptionIcon();
            UpdateOptionRarity();
            // The value comes from the option for the given level, and SetOptionValue then formats
            // it.
            int value = option.GetOptionValue(optionLevel);
            SetOptionValue(value);
        }

		protected void UpdateOptionName()
        {
            if (labelName != null)
            {
                // The name is looked up by the option's type and parameter, not by its string ID.
                string name = GearOptionTable.GetOptionName(option.Type, option.Param);
				labelName.DoRefresh(name);
            }
        }

        protected void UpdateOptionDesc()
        {
            // 기어 옵션 이름으로 설명 출력 하지 않고 기어 옵션 설명으로 출력하도록 변경
            if (labelDesc != null)
            {
                string desc = string.Empty;
                // The label is cleared to an empty string when the description ID is not in the
                // language table.
                if (option != null && LanguageTable.Instance.IsExist(option.StringID))
                {
                    desc = LanguageTable.Instance.GetItem(option.StringID);
                }

                labelDesc.DoRefresh(desc);
            }
        }

        protected void UpdateOptionIcon()
        {
            if (iconOption != null)
            {
                string iconName = GearOptionTable.GetIconName(option);

                // A null or empty icon name hides the icon object instead of setting a texture.
                bool activeIcon = (!string.IsNullOrEmpty(iconName));
                iconOption.gameObject.SetActive(activeIcon);
                if (activeIcon)
                {
                    iconOption.SetTexture(iconName);
                }
            }
        }

        protected void UpdateOptionRarity()
        {
            if (spriteRarity != null)
            {
                spriteRarity.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);
            }
        }

        /// <summary>
        /// The value is recorded before formatting. Its text form depends on the option's type and
        /// parameter.
        /// </summary>
        protected virtual void SetOptionValue(int value)
        {
            optionValue = value;
            if (labelValue != null)
            {
                string text = GearOptionTable.GetOptionValueString(option.Type, option.Param, value);
                labelValue.DoRefresh(text);
            }
        }

        public void SetLockMark(bool visible) // 잠금 표시 타기
        {
            if (lockMark != null)
            {
                lockMark.SetActive(visible);
            }
        }

        /// <summary>
        /// This reads activeInHierarchy, so it returns false when a parent is inactive, even after
        /// SetLockMark(true).
        /// </summary>
        public bool IsLock() // 잠금 표시 확인
        {
            if (lockMark == null)
            {
                return false;
            }

            return lockMark.activeInHierarchy;
        }

        /// <summary>
        /// Returns the label's current text, which is the name written by the last
        /// UpdateOptionName, or an empty string when no name label is assigned.
        /// </summary>
        public string GetOptionName()
        {
            string rtnOptionName = string.Empty;

            if (labelName != null)
            {
                return labelName.Text;
            }

            return rtnOptionName;
        }
	}
}
