/*
 * Loads the VIP XML table into two lookups: VipData entries keyed by VIPID, and sponsor set
 * entries grouped by sponsor id and then grade, with each group sorted by Order. VipData keeps its
 * per-grade achievement ids and chances in a lazily created array of five VipOptionData. Its
 * XML-bound properties read and write that array, so deserialising the attributes fills the
 * options. The table's query methods scan or look up these structures to go from an achievement id
 * to a sponsor or grade, or from a sponsor and grade to its set entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evdebex.Xml;


namespace Evdebex.Vip
{
    [XmlRoot("VIPTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class VipContainer
    {
        [XmlArray("VIP")]
        [XmlArrayItem("Data", typeof(VipData))]
        public List<VipData> items { get; set; }

        [XmlArray("Set")]
        [XmlArrayItem("Data", typeof(SponsorSetData))]
        public List<SponsorSetData> setList { get; set; }
    }

    public class VipData
    {
        [XmlAttribute("VIPID")]
        public int Id { get; set; }
        /// <summary>
        /// These four properties and the four Chance properties below store nothing themselves.
        /// Each forwards to the option slot of its grade, and the first access through any of them
        /// creates the options array.
        /// </summary>
        [XmlAttribute("Grade1AchID")]
        public int UpgradeAchID_01
        {
            get { return GetOptionData(VipGradeType.GRADE1).unlockId; }
            set { GetOptionData(VipGradeType.GRADE1).unlockId = value; }
        }
        [XmlAttribute("Grade2AchID")]
        public int UpgradeAchID_02
        {
            get { return GetOptionData(VipGradeType.GRADE2).unlockId; }
            set { GetOptionData(VipGradeType.GRADE2).unlockId = value; }
        }
        [XmlAttribute("Grade3AchID")]
        public int UpgradeAchID_03
        {
            get { return GetOptionData(VipGradeType.GRADE3).unlockId; }
            set { GetOptionData(VipGradeType.GRADE3).unlockId = value; }
        }
        [XmlAttribute("PremiumAchID")]
        public int UpgradePremiumAchID
        {
            get { return GetOptionData(VipGradeType.PREMIUM).unlockId; }
            set { GetOptionData(VipGradeType.PREMIUM).unlockId = value; }
        }



        
        [XmlAttribute("Grade1Chance")]
        public int Grade1Chance
		{
			get { return GetOptionData(VipGradeType.GRADE1).executionChance; }
			set { GetOptionData(VipGradeType.GRADE1).executionChance = value; }
		}

        [XmlAttribute("Grade2Chance")]
        public int Grade2Chance
		{
			get { return GetOptionData(VipGradeType.GRADE2).executionChance; }
			set { GetOptionData(VipGradeType.GRADE2).executionChance = value; }
		}

        
        [XmlAttribute("Grade3Chance")]
        public int Grade3Chance
		{
			get { return GetOptionData(VipGradeType.GRADE3).executionChance; }
			set { GetOptionData(VipGradeType.GRADE3).executionChance = value; }
		}

        [XmlAttribute("PremiumChance")]
        public int PremiumChance
		{
			get { return GetOptionData(VipGradeType.PREMIUM).executionChance; }
			set { GetOptionData(VipGradeType.PREMIUM).executionChance = value; }
		}

        /// <summary>
        /// GetOptionData creates this on demand with five entries, one per grade value 0 to 4.
        /// </summary>
        private VipOptionData[] options = null;

        [XmlAttribute("Icon")]
        public string Icon
        {
            get;
            set;
        }

        [XmlAttribute("Image")]
        public string Image
        {
            get;
            set;
        }

        [XmlAttribute("Buff_Icon")]
        public string buffIcon
        {
            get;
            set;
        }

        [XmlAttribute("BuffEffect")]
        public string buffEffect
        {
            get;
            set;
        }

        [XmlAttribute("EnterAnim")]
        public string enterAnim
        {
            get;
            set;
        }

        [XmlAttribute("EnterEffect")]
        public string enterEffect
        {
            get;
            set;
        }

        [XmlAttribute("VipTime")]
        public int VipTime
        {
            get;
            set;
        }

        // 델타값 수치
        [XmlAttribute("VipValue")]
        public int VipValue
        {
            get;
            set;
        }

        [XmlAttribute("VipOption")]
        public eVipOptionType VipOption
        {
            get;
            set;
        }

        // Vip 이름 제공.....
        [XmlAttribute("Name")]
        public string Name
        {
            get;
            set;
        }

        [XmlAttribute("ItemDesc")]
        public string ItemDesc
        {
            get;
            set;
        }

        [XmlAttribute("GradeOptionDesc")]
        public string GradeOptionDesc
        {
            get;
            set;
        }

        [XmlAttribute("BuffTarget")]
        public Evdebex.Skill.BuffTarget buffTarget;

        [XmlAttribute("GearBrand")]
        public GameItem.GearBrandType brandtype
        {
            get;
            set;
        }

        /// <summary>
        /// Allocates all five options on first call, so a fresh VipData reports unlockId and
        /// executionChance 0 for every grade. Returns null for a grade whose value is outside 0 to
        /// 4, which VipInfo reads as mastered.
        /// </summary>
        public VipOptionData GetOptionData(VipGradeType grade)
        {
            if (options == null)
            {
                int count = 5;
                options = new VipOptionData[count];

                for (int i = 0; i < count; i++)
                {
                    options[i] = new VipOptionData();
                }
            }

            int index = (int)grade;
            if (index >= 0 && index < options.Length)
            {
                return options[index];
            }

            return null;
        }

        public string GetIconName()
        {
            return Icon;
        }

        /// <summary>
        /// Uses Image as a format string with the grade as argument {0}, so an Image of "vip_{0}"
        /// with GRADE2 gives "vip_GRADE2". An Image without a placeholder comes back unchanged.
        /// </summary>
        public string GetImageName(VipGradeType grade)
        {
            return string.Format(Image, grade);
        }
    }


    public class VipTable : BaseTable<int, VipData, VipContainer, VipTable>
    {
        /// <summary>
        /// Maps sponsor id to grade to the set entries for that pair; Build fills it and Release
        /// empties it.
        /// </summary>
        Dictionary<int, Dictionary<VipGradeType, List<SponsorSetData>>> setTable = new Dictionary<int, Dictionary<VipGradeType, List<SponsorSetData>>>();

        /// <summary>
        /// Orders by ascending Order, and a null on either side compares as equal. List.Sort is not
        /// stable, so entries with the same Order may end in any relative order.
        /// </summary>
        static int SortByOrder(SponsorSetData a, SponsorSetData b)
        {
            if (a == null || b == null)
            {
                return 0;
            }

            return a.Order.CompareTo(b.Order);
        }

        /// <summary>
        /// Expects container.items and container.setList to be non-null, since both are enumerated
        /// without checks.
        /// </summary>
        protected override bool Build(ref string message, VipContainer container, bool checkValidity)
        {
            foreach (VipData data in container.items)
            {
                // A repeated VIPID stops the build at once with false and a message; entries added
                // before it stay in items, and the set list is not processed.
                if (items.ContainsKey(data.Id))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: Vipiv:{0} is Duplicate!]\n", data.Id);
                    return false;
                }

                try
                {
                    items.Add(data.Id, data);
                }
                catch (Exception e)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", e);
                    return false;
                }
            }

            foreach (var data in container.setList)
            {
                Dictionary<VipGradeType, List<SponsorSetData>> gradeList = null;

                // Creates the inner dictionary and list on first use of a sponsor id or grade, so
                // entries are appended in file order before sorting.
                if (setTable.TryGetValue(data.SponsorId, out gradeList) == false)
                {
                    gradeList = new Dictionary<VipGradeType, List<SponsorSetData>>();
                    setTable[data.SponsorId] = gradeList;
                }

                List<SponsorSetData> list = null;

                if (gradeList.TryGetValue(data.Grade, out list) == false)
                {
                    list = new List<SponsorSetData>();
                    gradeList[data.Grade] = list;
                }

                list.Add(data);
            }

            // Sorting runs once after all entries are grouped; lists with one entry are already in
            // order.
            foreach (var gradeList in setTable.Values)
            {
                foreach (var list in gradeList.Values)
                {
                    if (list != null && list.Count > 1)
                    {
                        list.Sort(SortByOrder);
                    }
                }
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// Without this, a second Build would find every VIPID already present and fail on the
        /// first one.
        /// </summary>
        public override void Release()
        {
            items.Clear();
            setTable.Clear();
        }

        /// <summary>
        /// Returns null, not an empty list, when the sponsor or grade has no entries. The list
        /// returned is the one held in the table, so changing it changes later results.
        /// </summary>
        public List<SponsorSetData> GetSetList(int sponsorId, VipGradeType grade)
        {
            List<SponsorSetData> setList = null;
            Dictionary<VipGradeType, List<SponsorSetData>> gradeList = null;
            setTable.TryGetValue(sponsorId, out gradeList);

            if (gradeList != null)
            {
                gradeList.TryGetValue(grade, out setList);
            }

            return setList;
        }

        /// <summary>
        /// Scans every VipData in turn and returns the first whose achievement id for any grade
        /// matches, or null. If several entries share the id, dictionary enumeration order decides
        /// which one is returned.
        /// </summary>
        public VipData GetVipDataByAchvId(int achvId)
        {
            VipData found = null;
            foreach (VipData data in items.Values)
            {
                if (data.UpgradeAchID_01 == achvId || 
                    data.UpgradeAchID_02 == achvId ||
                    data.UpgradeAchID_03 == achvId ||
                    data.UpgradePremiumAchID == achvId)
                {
                    found = data;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Runs the same scan but reports which grade matched, testing GRADE1 through PREMIUM in
        /// that order within each entry; returns Invalid when nothing matches.
        /// </summary>
        public VipGradeType GetVipGradeByAchvId(int achvId)
        {
            VipGradeType type = VipGradeType.Invalid;
            foreach (VipData data in items.Values)
            {
                if (data.UpgradeAchID_01 == achvId)
                {
                    type = VipGradeType.GRADE1;
                    break;
                }
                else if (data.UpgradeAchID_02 == achvId)
                {
                    type = VipGradeType.GRADE2;
                    break;
                }
                else if (data.UpgradeAchID_03 == achvId)
                {
                    type = VipGradeType.GRADE3;
                    break;
                }
                else if (data.UpgradePremiumAchID == achvId)
                {
                    type = VipGradeType.PREMIUM;
                    break;
                }
            }

            return type;
        }
    }
}
