/*
 * Maps one face item's XML row to its default hair, mustache and accessory IDs plus a shape
 * animation name, and exposes those defaults by CostumeType through the indexer.
 */
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    public class FaceDependencyData
    {
        [XmlAttribute("ItemID")]
        public int faceItemID { get; set; }

        [XmlAttribute("ShapeAnimName")]
        public string shapeAnimName { get; set; }

        [XmlAttribute("DefaultHair")]
        public int defaultHairID { get; set; }

        [XmlAttribute("DefaultMustache")]
        public int defaultMustacheID { get; set; }

        [XmlAttribute("DefaultAcc")]
        public int defaultAccID { get; set; }

        public int? this[CostumeType type]
        {
            get
            {
                switch (type)
                {
                    case CostumeType.ACC:
                        return defaultAccID;
                    case CostumeType.HAIR:
                        return defaultHairID;
                    case CostumeType.MUSTACHE:
                        return defaultMustacheID;
                }
                // Every other CostumeType falls through to null rather than 0, so a caller can
                // tell "this slot has no default column" from a default ID of 0.
                return null;
            }
        }

    }
}
