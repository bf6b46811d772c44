/*
 * Holds one gear item's XML attributes and derives a few values from them: the positive option
 * group IDs, an option group ID by slot, a lazily parsed list of upgrade materials, and a maximum
 * upgrade level from rarity. The category defaults to GEAR and can be reset through initCategory.
 * Setting MaterialList drops the cached material list, so the next UpgradeMaterials read parses
 * the new text.
 */
using System;
using System.Collections.Generic;
using Evdebex.Common;
using System.Xml.Serialization;

namespace Evdebex.GameItem
{
    public class GearItemData : GameItemData
    {
        private string materialList;
        protected GameItemCategory _category = GameItemCategory.GEAR;

        [XmlAttribute("Parts")]
        public string partsName { get; set; }

        [XmlAttribute("GearType")]
        public GearItemType gearItemType { get; set; }

        [XmlAttribute("Color")]
        public string color { get; set; }

        [XmlAttribute("Rarity")]
        public int rarity { get; set; }

        [XmlAttribute("Order")]
        public int order { get; set; }

        [XmlAttribute("DisableUpgrade")]
        public DisableUpgrade disableUpgrade { get; set; }

        [XmlAttribute("DisableMaterial")]
        public DisableMaterial disableMaterial { get; set; }

        [XmlAttribute("DisableEquip")]
        public bool disableEquip { get; set; }

        /// <summary>
        /// Five option group slots, read as a list by OptionGroupIDs and by position through
        /// GetOptionGroupId.
        /// </summary>
        [XmlAttribute("Option_01")]
        public int MainOption_GroupID { get; set;}

        [XmlAttribute("Option_02")]
        public int Option1_GroupID { get; set;}

        [XmlAttribute("Option_03")]
        public int Option2_GroupID { get; set;}

        [XmlAttribute("Option_04")]
        public int Option3_GroupID { get; set;}

        [XmlAttribute("Option_05")]
        public int Option4_GroupID { get; set;}

        [XmlAttribute("Achievement")]
        public int achievementID { get; set; }

        [XmlAttribute("GearBrand")]
        public GearBrandType brandtype { get; set; }

        [XmlAttribute("MainOptionType")]
        public MainOptionType mainOptionType { get; set; }

        [XmlAttribute("MainOptionTypeString")]
        public string mainOptionTypeString { get; set; }

        [XmlAttribute("Gear_AcquisitionPath_Desc")]
        public string acquisitionPath { get; set; }

        [XmlAttribute("PremiumGear")]
        public PremiumGearType premiumGear { get; set; }

        [XmlAttribute("VIPCollectID")]
        public int VIPCollectID { get; set; }

        [XmlAttribute("Hide")]
        public bool isHide { get; set; }

        [XmlAttribute("GradeUpID")]
        public int GradeUpID { get; set; }       

        [XmlAttribute("MaterialID")]
        public int MaterialID { get; set; }

        [XmlAttribute("MaterialValue")]
        public int MaterialValue { get; set; }

        [XmlAttribute("MaterialList")]
        public string MaterialList
        {
            get
            {
                return materialList;
            }
            set
            {
                materialList = value;
                // Clearing the cache here is what lets a new MaterialList take effect; without it,
                // UpgradeMaterials would keep returning the list parsed from the old text.
                upgradeMaterials = null;
            }
        }

        [XmlAttribute("UniqueUpgradeID")]
        public int UniqueUpgradeID { get; set; }

        [XmlAttribute("HappyPointValue")]
        public int HappyPointValue { get; set; }
        [XmlAttribute("SellPrice")]
        public int SellPrice { get; set; }

        [XmlIgnore]
        protected List<int> _optionGroupIDs;

        [XmlIgnore]
        public List<int> OptionGroupIDs
        {
            // Builds a new list on every read and leaves out slots at zero or below, so positions
            // shift. Example: main 12, first 0 and second 30 give [12, 30], where 30 sits at list
            // index 1 but in slot 2.
            get
            {
                List<int> id = new List<int>();
                if (MainOption_GroupID > 0) id.Add(MainOption_GroupID);
                if (Option1_GroupID > 0) id.Add(Option1_GroupID);
                if (Option2_GroupID > 0) id.Add(Option2_GroupID);
                if (Option3_GroupID > 0) id.Add(Option3_GroupID);
                if (Option4_GroupID > 0) id.Add(Option4_GroupID);

                return id;
            }
        }

        /// <summary>
        /// The positional counterpart of OptionGroupIDs: index 0 is the main option, 1 to 4 are the
        /// extra slots, and any other index gives 0.
        /// </summary>
        public int GetOptionGroupId(int index)
        {
            switch(index)
            {
                case 0:
                    return MainOption_GroupID;
                case 1:
                    return Option1_GroupID;
                case 2:
                    return Option2_GroupID;
                case 3:
                    return Option3_GroupID;
                case 4:
                    return Option4_GroupID;
            }
            return 0;
        }

        private List<UpgradeMaterialData> upgradeMaterials;
        [XmlIgnore]
        public List<UpgradeMaterialData> UpgradeMaterials
        {
            get
            {
                // Parses on first read and caches the result. If parsing gives nothing and
                // MaterialList is null or empty, a single entry is built from MaterialID and
                // MaterialValue. If the text is set but parses to nothing, that result is cached
                // as is, and a null result is parsed again on the next read.
                if (upgradeMaterials == null)
                {
                    upgradeMaterials = UpgradeMaterialData.Parse(MaterialList);
                    if (upgradeMaterials == null || upgradeMaterials.Count == 0)
                    {
                        if (String.IsNullOrEmpty(MaterialList))
                        {
                            upgradeMaterials = new List<UpgradeMaterialData>();
                            UpgradeMaterialData data = new UpgradeMaterialData();
                            data.MaterialId = MaterialID;
                            data.Count = MaterialValue;
                            upgradeMaterials.Add(data);
                        }


                    }
                }
                return upgradeMaterials;
            }

        }
        public override GameItemCategory category
        {
            get { return _category; }
        }

        public override void initCategory(GameItemCategory type)
        {
            _category = (GameItemCategory)type;
        }

        public override string GetPartsName()
        {
            return partsName;
        }

        /// <summary>
        /// Writes this gear's parts name into the GearPart slot of the shared array, and does
        /// nothing when the array is null or too short for that slot.
        /// </summary>
        public override void CompilePartsName(string[] partsNames)
        {
            int IdxPartsName = (int)GameItemPartsNameIdx.GearPart;
            if (partsNames == null || IdxPartsName >= partsNames.Length) return;

            partsNames[IdxPartsName] = this.partsName;
        }

        /// <summary>
        /// The cap depends only on rarity and is computed by CommonLogicFunc.
        /// </summary>
        public int GetMaxLevel()
        {
            return CommonLogicFunc.GetGearCurMaxUpgradeLevel(this.rarity);
        }
    }
}
