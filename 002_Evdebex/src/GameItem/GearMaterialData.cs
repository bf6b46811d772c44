/*
 * Describes one material item read from XML attributes: rarity, gear type, brand, main option,
 * description, order and a show flag.
 */
using System.Xml;
using System.Xml.Serialization;
using Evdebex.Xml;
using Evdebex.GameItem;

namespace Evdebex.GameItem
{
    public class GearMaterialData : GameItemData
    {
        [XmlAttribute("Rarity")]
        public int RarityValue;

        /// <summary>
        /// Rarity is stored as the raw integer attribute and converted to the enum on each read.
        /// </summary>
        [XmlIgnore] public Rarity Rarity { get { return (Rarity)RarityValue; } }
        [XmlAttribute("GearType")]
        public GearItemType GearType;
        [XmlAttribute("GearBrand")]
        public int GearBrand;
        [XmlAttribute("MainOptionType")]
        public int MainOptionType;
        [XmlAttribute("MaterialTypeDesc")]
        public string MaterialTypeDesc;
        [XmlAttribute("Order")]
        public int Order;
        [XmlAttribute("Show")]
        public bool Show;

        public override GameItemCategory category => GameItemCategory.MATERIAL;
        /// <summary>
        /// category is fixed to MATERIAL, and initCategory ignores its argument, so the category
        /// cannot be changed.
        /// </summary>
        public override void initCategory(GameItemCategory type)
        {            
        }
    }
}
