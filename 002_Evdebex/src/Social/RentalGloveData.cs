/*
 * Maps one rental glove row from the database or JSON: owner id and name, item id and item level
 * in columns 1 to 4, then a main option and four glove option slots, where each option id is
 * followed by its level index column.
 */
namespace Evdebex.Social
{
    using Evdebex.Database;
    using LitJson = TelteRex.LitJson;

    [DatabaseResult]
    public class RentalGloveData
    {
        /// <summary>
        /// Serialized under the JSON name MainOption_ID; read from database column 5.
        /// </summary>
        [DatabaseColumn(5), LitJson.JsonAttrib(Name="MainOption_ID")]
        public int MainOption_ID;
        [DatabaseColumn(7), LitJson.JsonAttrib(Name="GloveOption1_ID")]
        public int GloveOption1_ID;
        [LitJson.JsonAttrib(Name="GloveOption1_LvIdx"), DatabaseColumn(8)]
        public byte GloveOption1_LvIdx;
        [DatabaseColumn(9), LitJson.JsonAttrib(Name="GloveOption2_ID")]
        public int GloveOption2_ID;
        [DatabaseColumn(10), LitJson.JsonAttrib(Name="GloveOption2_LvIdx")]
        public byte GloveOption2_LvIdx;
        [LitJson.JsonAttrib(Name="GloveOption3_ID"), DatabaseColumn(11)]
        public int GloveOption3_ID;
        [DatabaseColumn(12), LitJson.JsonAttrib(Name="GloveOption3_LvIdx")]
        public byte GloveOption3_LvIdx;
        [DatabaseColumn(13), LitJson.JsonAttrib(Name="GloveOption4_ID")]
        public int GloveOption4_ID;
        [LitJson.JsonAttrib(Name="GloveOption4_LvIdx"), DatabaseColumn(14)]
        public byte GloveOption4_LvIdx;

        [LitJson.JsonAttrib(Name="MEMBER_IDX"), DatabaseColumn(1)]
        public long memberIdx { get; set; }

        [DatabaseColumn(2), LitJson.JsonAttrib(Name="USER_NAME")]
        public string userName { get; set; }

        [DatabaseColumn(3), LitJson.JsonAttrib(Name="ITEM_ID")]
        public int itemId { get; set; }

        [LitJson.JsonAttrib(Name="ITEM_LEVEL"), DatabaseColumn(4)]
        public byte itemLevel { get; set; }

        /// <summary>
        /// This property has no column of its own; the main option's level index is read from
        /// itemLevel.
        /// </summary>
        public byte MainOption_LvIdx
        {
            get
            {
                return this.itemLevel;
            }
        }
    }
}
