/*
 * Draws one gear icon cell: icon, main option name, rarity label and style, and level labels. It
 * is filled either from an owned GearItem, which sets Target and enables the level labels, or from
 * bare GearItemData, which clears Target and hides them. Both paths end in Invalidate, which
 * refreshes every part. Press and release are forwarded to the onPress and onRelease delegates,
 * and SetDisabled grays the child sprites collected in Awake.
 */
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

namespace Champion.UI.Gear
{
    public class UIGearItem : MonoBehaviour
    {
        public delegate void OnPressGearItem(UIGearItem clickedGearItem);
        public delegate void OnReleaseGearItem(UIGearItem clickedGearItem);

        /// <summary>
        /// Owned instance being shown; null when the cell was filled from catalog data only.
        /// </summary>
        public Evdebex.GameItem.GearItem Target { get; private set; }

        public Evdebex.GameItem.GearItemData ItemData { get; private set; }

        [Header("Common")]
        [SerializeField] private UITexture texGearIcon;
        [SerializeField] private UILabelHelper labelMainOptionType;

        [Header("Rarity")]
        [SerializeField] private UILabelHelper labelRarity;
        [SerializeField] private string formatRarityName;
        [SerializeField] private UIWidgetStyleController rarityStyle;

        [Header("Level")]
        [SerializeField] private UILabelHelper labelLevel;
        [SerializeField] private string stringIdLevel;
        [SerializeField] private string stringIdLevelMax;

        [Header("Newlevel")]
        [SerializeField] private UILabelHelper newlabelLevel;

        [SerializeField] private GameObject objMaxLevel;

        /// <summary>
        /// The setter toggles the main level label by value, but the second level label follows
        /// whether Target exists, not value.
        /// </summary>
        public bool showLevel {
            get { return labelLevel != null && labelLevel.gameObject.activeSelf; }
            set {
                if(labelLevel != null) {
                    labelLevel.gameObject.SetActive(value);
                }

				if(this.newlabelLevel != null) {
					this.newlabelLevel.gameObject.SetActive(Target != null);
				}
            }
        }

        /// <summary>
        /// Hiding the rarity also resets the rarity style to its default; showing it refreshes
        /// label and style from ItemData.
        /// </summary>
        public bool showRarity {
            get { return labelRarity != null && labelRarity.gameObject.activeSelf; }
            set {
                if(labelRarity != null) {
                    labelRarity.gameObject.SetActive(value);
                }

                if(value) {
                    this.UpdateRarity();
                } else if(rarityStyle != null) {
                    rarityStyle.Select(rarityStyle.DefaultStyleName);
                }
            }
        }

        public OnPressGearItem onPress;
        public OnReleaseGearItem onRelease;

        private UIWidget[] sprites;

        void Awake() {
            // Cached once here, so SetDisabled does nothing if it is called before Awake has run.
            this.sprites = GetComponentsInChildren<UIBasicSprite>();
        }

        #region Event
        public void OnPress() {
            if(this.onPress != null) {
                this.onPress(this);
            }
        }

        public void OnRelease() {
            if(this.onRelease != null) {
                this.onRelease(this);
            }
        }
        #endregion

        #region Public Method
        public virtual void Set(Evdebex.GameItem.GearItem target) {
            this.Target = target;
            this.ItemData = target.GetItemData<Evdebex.GameItem.GearItemData>();

            this.Invalidate();
        }

        public virtual void Set(Evdebex.GameItem.GearItemData itemData) {
            this.Target = null;
            this.ItemData = itemData;

            this.Invalidate();
        }

        public void SetDisabled(bool disabled) {
            if(this.sprites == null) {
                return;
            }

            // Gray effect when disabled and no effect otherwise, applied to every cached sprite.
            UIShaderEffectType effectType = disabled ? UIShaderEffectType.Gray : UIShaderEffectType.None;
            foreach(UIWidget widget in this.sprites) {
                widget.EffectType = effectType;
            }
        }

        public virtual void Invalidate() {
            UpdateGearIcon();
            UpdateMainOptionType();
            UpdateLevel();
            UpdateRarity();
        }
        #endregion

        #region Item Method
        protected virtual void UpdateGearIcon() {
            if(texGearIcon == null) {
                return;
            }

            texGearIcon.SetTexture(ItemData.iconName);
        }

        protected virtual void UpdateMainOptionType() {
            if(labelMainOptionType == null) {
                return;
            }

            string mainOptionName = StringTable.Instance.GetItem(ItemData.mainOptionTypeString);
            labelMainOptionType.DoRefresh(mainOptionName);
        }

        protected virtual void UpdateLevel() {
            // Level marks only apply to an owned item. Without Target, the max-level object and
            // both level labels are hidden.
            bool enableLevel = Target != null;

            if(this.objMaxLevel != null) {
                this.objMaxLevel.SetActive(enableLevel);
                if(enableLevel) {
                    this.objMaxLevel.SetActive(Target.IsMaxLevel);
                }
            }

            if(this.newlabelLevel != null) {
                this.newlabelLevel.gameObject.SetActive(enableLevel);
                if(enableLevel) {
                    this.newlabelLevel.DoRefresh(Target.realLevel);
                }
            }

            if(this.labelLevel == null) {
                return;
            }
            this.labelLevel.gameObject.SetActive(enableLevel);
            if(!enableLevel) {
                return;
            }

            // Chooses the max-level or normal level text id. When BrandLevel is above 0, the
            // finished text is then wrapped in the sponsor color guide string.
            string id = this.Target.IsMaxLevel ? stringIdLevelMax : stringIdLevel;
            this.labelLevel.gameObject.SetActive(true);
            this.labelLevel.SetTextWithId(id, Target.realLevel);
			if (this.Target.BrandLevel > 0)
				this.labelLevel.SetTextWithId("Icon_ColorGuide_Sponsor", this.labelLevel.Text);
        }

        /// <summary>
        /// Shows a level without an owned item. Because of the early return, the second label is
        /// updated only when the main label exists.
        /// </summary>
        public void SetLevel(int level)
        {
            if (this.labelLevel == null)
                return;
            
            this.labelLevel.gameObject.SetActive(true);
            this.labelLevel.SetTextWithId(stringIdLevel, level);

            if (this.newlabelLevel == null)
                return;

            this.newlabelLevel.gameObject.SetActive(true);
            this.newlabelLevel.DoRefresh(level);
        }

        public void ShowSetEffect(bool show)
        {
        }

        protected virtual void UpdateRarity() {
            if(labelRarity != null) {
                // formatRarityName gets the numeric rarity inserted to build a string table key.
                // The style name is the Rarity enum name for the same value.
                string fstr = string.Format(formatRarityName, ItemData.rarity);
                string format = StringTable.Instance.GetItem(fstr);
                labelRarity.DoRefresh(format);
            }

            if(rarityStyle != null) {
                string rarityType = EnumUtil<Rarity>.Instance.GetEnumString((Rarity)ItemData.rarity);
                rarityStyle.Select(rarityType);
            }
        }
        #endregion
    }
}
