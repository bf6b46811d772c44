/*
 * Draws a gear material cell from GearMaterialData: its icon, its material type description from
 * the string table, and its rarity label and style. Set stores the data and Invalidate refreshes
 * all three parts. Each part is skipped when its widget is not assigned.
 */
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;
namespace Champion.UI.Gear
{
    public class UIGearMaterial : MonoBehaviour
    {
        public Evdebex.GameItem.GearMaterialData ItemData { get; private set; }

        [Header("Common")]
        [SerializeField] private UITexture texItemIcon;
        [SerializeField] private UILabelHelper labelMainOptionType;

        [Header("Rarity")]
        [SerializeField] private UILabelHelper labelRarity;
        [SerializeField] private string formatRarityName;
        [SerializeField] private UIWidgetStyleController rarityStyle;

        #region Public Method
        public virtual void Set(Evdebex.GameItem.GearMaterialData itemData)
        {
            this.ItemData = itemData;

            this.Invalidate();
        }

        public virtual void Invalidate()
        {
            UpdateIcon();
            UpdateMainOptionType();
            UpdateRarity();
        }
        #endregion

        #region Item Method
        protected virtual void UpdateIcon()
        {
            if (texItemIcon == null)
            {
                return;
            }

            texItemIcon.SetTexture(ItemData.iconName);
        }

        protected virtual void UpdateMainOptionType()
        {
            if (labelMainOptionType == null)
            {
                return;
            }

            string mainOptionName = StringTable.Instance.GetItem(ItemData.MaterialTypeDesc);
            labelMainOptionType.DoRefresh(mainOptionName);
        }

        protected virtual void UpdateRarity()
        {
            if (labelRarity != null)
            {
                // The rarity enum is cast to its number to build the string table key from
                // formatRarityName, while the style is selected by the enum's name.
                string fstr = string.Format(formatRarityName, (int)ItemData.Rarity);
                string format = StringTable.Instance.GetItem(fstr);
                labelRarity.DoRefresh(format);
            }

            if (rarityStyle != null)
            {
                string rarityType = EnumUtil<Rarity>.Instance.GetEnumString(ItemData.Rarity);
                rarityStyle.Select(rarityType);
            }
        }
        #endregion
    }
}
