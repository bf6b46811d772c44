/*
 * Describes in-app store products loaded from InAppItemTable XML. Properties marked DatabaseUsing
 * form the database-facing set. Enum properties are read from XML and reach that set through
 * XmlIgnore projections as a byte or an int.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Evdebex.Xml;
using Evdebex.Database;
using Evdebex.GameAuth;

namespace Evdebex.GameItem
{
    public class InAppItemData
    {
        [XmlAttribute("ProductID")]
        [DatabaseUsing]
        public string productID { get; set; }

        [XmlAttribute("ProductNo")]
        [DatabaseUsing]
        public int productNo { get; set; }


        [XmlAttribute("Market")]
        public MarketType MarketType { get; set; }
        [XmlAttribute("GoodsType")]
        public eIAPGoodsType GoodsType { get; set; }

        /// <summary>
        /// The enum properties carry no DatabaseUsing mark; these read-only projections convert
        /// MarketType and GoodsType on every access.
        /// </summary>
        [XmlIgnore]
        [DatabaseUsing]
        public byte _marketType { get { return (byte)MarketType; } }
        [XmlIgnore]
        [DatabaseUsing]
        public byte _goodsType { get { return (byte)GoodsType; } }

        [XmlAttribute("GoodsAmount")]
        [DatabaseUsing]
        public int GoodsAmount { get; set; }

        [XmlAttribute("Active")]
        [DatabaseUsing]
        public bool active { get; set; }

        /// <summary>
        /// activeInGame has no DatabaseUsing mark, unlike active, so only active is in the database
        /// set.
        /// </summary>
        [XmlAttribute("ActiveInGame")]
        public bool activeInGame { get; set; }


        [XmlAttribute("OrderNo")]
        [DatabaseUsing]
        public short order { get; set; }

        [XmlAttribute("LogPriceKRW")]
        [DatabaseUsing]
        public int LogPriceKRW { get; set; }

        [XmlAttribute("LogPriceKorKakao")]
        [DatabaseUsing]
        public string LogPriceUnitKakao { get; set; }

        [XmlAttribute("LogPriceUnityForKakao")]
        [DatabaseUsing]
        public string LogPriceKakao { get; set; }


        [XmlAttribute("SalesType")]
        public SalesType salesType { get; set; }
        /// <summary>
        /// The sales type follows the same projection pattern, as a byte.
        /// </summary>
        [XmlIgnore]
        [DatabaseUsing]
        public byte _salesType { get { return (byte)salesType; } }

        [XmlAttribute("FamousItem")]
        [DatabaseUsing]
        public bool isHot { get; set; }

        [XmlAttribute("Giftable")]
        [DatabaseUsing]
        public bool isGiftable { get; set; }

        [XmlAttribute("BonusAmount")]
        [DatabaseUsing]
        public int bonusValue { get; set; }

        [XmlAttribute("PackageId")]
        [DatabaseUsing]
        public int PackageId { get; set; }

        [XmlAttribute("SaleLimitCount")]
        [DatabaseUsing]
        public int SaleLimitCount { get; set; }

        [XmlAttribute("PeriodResetType")]
        public PeriodResetType PeriodType { get; set; }
        /// <summary>
        /// The period reset type is projected as an int rather than a byte.
        /// </summary>
        [XmlIgnore]
        [DatabaseUsing]
        public int _periodType { get { return (int)PeriodType; } }



        /// <summary>
        /// From TAB downward, the attributes are read from XML but carry no DatabaseUsing mark.
        /// </summary>
        [XmlAttribute("TAB")]
        public short tabIndex { get; set; }

        [XmlAttribute("PREFAB")]
        public string PrefabName { get; set; }

        [XmlAttribute("IMAGE")]
        public string ImageName { get; set; }

        [XmlAttribute("NAME_STRING")]
        public string NameString { get; set; }

        [XmlAttribute("DESC_STRING")]
        public string DescString { get; set; }

        [XmlAttribute("AMOUNT_STRING")]
        public string AmountString { get; set; }

        [XmlAttribute("BONUS_STRING")]
        public string BonusString { get; set; }




        [XmlIgnore]
        public bool isBill { get {
                // Bill, package item and subscription goods return true; every other goods type
                // returns false.
                return GoodsType == eIAPGoodsType.BILL || GoodsType == eIAPGoodsType.PACKAGE_ITEM || GoodsType == eIAPGoodsType.SUBSCRIPTION;
            } }


    }


    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    [XmlRoot("InAppItemTable")]
    public class InAppItemContainer
    {
        [XmlArray("InAppItems"), XmlArrayItem("Item", typeof(InAppItemData))]
        public List<InAppItemData> items { get; set; }
        /// <summary>
        /// procName returns a fixed string and is excluded from XML.
        /// </summary>
        [XmlIgnore]
        public string procName { get { return "GM_BILL_GOODS_INFO_UPDATE_LIST"; } }
    }
}
