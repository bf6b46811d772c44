/*
 * Describes one box read from an XML Data element: its id, name, item group, open time,
 * presentation strings and four rate groups. The rate-group attributes have no backing fields of
 * their own. Each property forwards to a BoxRateGroupData slot obtained from GetRateGroup, which
 * builds the four-slot array on first use. That way the values the XML serializer sets are the
 * same objects later readers see. GroupID links the box to the BoxDataGroup rows with the same
 * GroupID in BoxTable.
 */
using System.Xml.Serialization;

namespace Evdebex.Box
{
    public class BoxData
    {
        [XmlAttribute("BoxID")]
        public int BoxID { get; set; }

        [XmlAttribute("BoxName")]
        public string BoxName { get; set; }

        [XmlAttribute("GroupID")]
        public int GroupID { get; set; }

        [XmlAttribute("OpenTime")]
        public long OpenTime { get; set; }

        /// <summary>
        /// Stays null until the first rate-group property or GetRateGroup call. A box that never
        /// touches those members never allocates it.
        /// </summary>
        BoxRateGroupData[] groups;
        /// <summary>
        /// Must stay at least 4, because the properties below index slots 0 to 3. With a smaller
        /// value GetRateGroup returns null for the upper slots, and those accessors throw
        /// NullReferenceException.
        /// </summary>
        public static readonly int RateGroupCount = 4;

        /// <summary>
        /// RateGroup_N_Min and RateGroup_N_Max read and write slot N-1, so RateGroup_1_Min sets
        /// groups[0].min. A getter also creates the array, so reading a box whose XML lacked the
        /// attribute yields 0.
        /// </summary>
        [XmlAttribute("RateGroup_1_Min")]
        public int RateGroup_1_Min
        {
            get { return GetRateGroup(0).min; }
            set { GetRateGroup(0).min = value; }
        }
        
        [XmlAttribute("RateGroup_1_Max")]
        public int RateGroup_1_Max
        {
            get { return GetRateGroup(0).max; }
            set { GetRateGroup(0).max = value; }
        }

        [XmlAttribute("RateGroup_2_Min")]
        public int RateGroup_2_Min
        {
            get { return GetRateGroup(1).min; }
            set { GetRateGroup(1).min = value; }
        }

        [XmlAttribute("RateGroup_2_Max")]
        public int RateGroup_2_Max
        {
            get { return GetRateGroup(1).max; }
            set { GetRateGroup(1).max = value; }
        }

        [XmlAttribute("RateGroup_3_Min")]
        public int RateGroup_3_Min
        {
            get { return GetRateGroup(2).min; }
            set { GetRateGroup(2).min = value; }
        }

        [XmlAttribute("RateGroup_3_Max")]
        public int RateGroup_3_Max
        {
            get { return GetRateGroup(2).max; }
            set { GetRateGroup(2).max = value; }
        }

        [XmlAttribute("RateGroup_4_Min")]
        public int RateGroup_4_Min
        {
            get { return GetRateGroup(3).min; }
            set { GetRateGroup(3).min = value; }
        }

        [XmlAttribute("RateGroup_4_Max")]
        public int RateGroup_4_Max
        {
            get { return GetRateGroup(3).max; }
            set { GetRateGroup(3).max = value; }
        }

        /// <summary>
        /// The Info_* attributes map onto the same four slots. kindId comes from Info_TitleLeague,
        /// Info_Title_Pcs and Info_C_Title for slots 0 to 2. amountId comes from Info_A_Value,
        /// Info_B_Value and Info_D_Value for slots 0, 1 and 3. image comes from Info_Img_A through
        /// Info_Img_D for slots 0 to 3.
        /// </summary>
        [XmlAttribute("Info_TitleLeague")]
        public string Info_TitleLeague
        {
            get { return GetRateGroup(0).kindId; }
            set { GetRateGroup(0).kindId = value; }
        }

        [XmlAttribute("Info_Title_Pcs")]
        public string Info_Title_Pcs
        {
            get { return GetRateGroup(1).kindId; }
            set { GetRateGroup(1).kindId = value; }
        }

        [XmlAttribute("Info_C_Title")]
        public string Info_C_Title
        {
            get { return GetRateGroup(2).kindId; }
            set { GetRateGroup(2).kindId = value; }
        }

        [XmlAttribute("Info_A_Value")]
        public string Info_A_Value
        {
            get { return GetRateGroup(0).amountId; }
            set { GetRateGroup(0).amountId = value; }
        }

        [XmlAttribute("Info_B_Value")]
        public string Info_B_Value
        {
            get { return GetRateGroup(1).amountId; }
            set { GetRateGroup(1).amountId = value; }
        }

        [XmlAttribute("Info_D_Value")]
        public string Info_D_Value
        {
            get { return GetRateGroup(3).amountId; }
            set { GetRateGroup(3).amountId = value; }
        }

        [XmlAttribute("Info_Img_A")]
        public string Info_Img_A
        {
            get { return GetRateGroup(0).image; }
            set { GetRateGroup(0).image = value; }
        }

        [XmlAttribute("Info_Img_B")]
        public string Info_Img_B
        {
            get { return GetRateGroup(1).image; }
            set { GetRateGroup(1).image = value; }
        }

        [XmlAttribute("Info_Img_C")]
        public string Info_Img_C
        {
            get { return GetRateGroup(2).image; }
            set { GetRateGroup(2).image = value; }
        }

        [XmlAttribute("Info_Img_D")]
        public string Info_Img_D
        {
            get { return GetRateGroup(3).image; }
            set { GetRateGroup(3).image = value; }
        }

        [XmlAttribute("Image")]
        public string BoxImage { get; set; }

        [XmlAttribute("BoxTier")]
        public string BoxTier { get; set; }

        [XmlAttribute("InventoyCheckValue")]
        public int InventoyCheckValue { get; set; }


        [XmlAttribute("BGM")]
        public string BGM { get; set; }

        [XmlAttribute("OpenSequenceName")]
        public string OpenSequenceName { get; set; }

        /// <summary>
        /// Returns the live slot object rather than a copy, so changing its fields changes what the
        /// matching properties report. An index outside 0 to RateGroupCount-1 returns null.
        /// </summary>
        public BoxRateGroupData GetRateGroup(int index)
        {
            // All slots are allocated together on the first call, so every slot is non-null
            // afterwards and the property setters can write in any order.
            if (groups == null)
            {
                groups = new BoxRateGroupData[RateGroupCount];
                for (int i = 0; i < groups.Length; ++i)
                {
                    groups[i] = new BoxRateGroupData();
                }
            }
            if (index >= 0 && index < groups.Length)
            {
                return groups[index];
            }
            return null;
        }
    }
}
