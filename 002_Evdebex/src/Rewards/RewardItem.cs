/*
 * Base reward record: a type code, an item ID and an amount, read from database columns 1–3 and
 * exchanged as JSON. REWARD_KEY and the main and four option slots travel only through JSON, and
 * detail_id has no mapping attribute at all.
 */
namespace Evdebex.Rewards
{
    using TelteRex.LitJson;
    using Evdebex.Database;

    [DatabaseResult]
    public class RewardItem
    {
        [JsonAttrib(Name = "REWARD_KEY")] public virtual int REWARD_KEY { get; set; }
        [JsonAttrib(Name = "REWARD_ITEM_TYPE")][DatabaseColumn(1)] public virtual string TYPE { get; set; }
        [JsonAttrib(Name = "REWARD_ITEM_ID")][DatabaseColumn(2)] public virtual int ID { get; set; }
        [JsonAttrib(Name = "REWARD_AMOUNT")][DatabaseColumn(3)] public virtual int VALUE { get; set; }

        /// <summary>
        /// Sets only type, ID and amount; RewardTable.GetRewards uses this to build scaled copies
        /// of package rewards.
        /// </summary>
        public RewardItem(string type, int id, int value)
        {
            TYPE = type;
            ID = id;
            VALUE = value;
        }

        /// <summary>
        /// PackageItemData's object initializer relies on this parameterless form.
        /// </summary>
        public RewardItem()
        {
        }

        [JsonAttrib(Name = "MainOption_ID")] public long MainOption_ID { get; set; }
        [JsonAttrib(Name = "Option1_ID")] public long Option1_ID { get; set; }
        [JsonAttrib(Name = "Option1_LvIdx")] public byte Option1_LvIdx { get; set; }
        [JsonAttrib(Name = "Option2_ID")] public long Option2_ID { get; set; }
        [JsonAttrib(Name = "Option2_LvIdx")] public byte Option2_LvIdx { get; set; }
        [JsonAttrib(Name = "Option3_ID")] public long Option3_ID { get; set; }
        [JsonAttrib(Name = "Option3_LvIdx")] public byte Option3_LvIdx { get; set; }
        [JsonAttrib(Name = "Option4_ID")] public long Option4_ID { get; set; }
        [JsonAttrib(Name = "Option4_LvIdx")] public byte Option4_LvIdx { get; set; }

        public int detail_id { get; set; }
    }
}
