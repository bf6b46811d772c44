/*
 * Keeps three clan skill slot values and an open-slot count from one database row. Each value is
 * stored in an ev_int or ev_byte backing field, while the public properties take and return plain
 * int and byte values. GetClanSkillSlotList uses the open-slot count to decide how many slot
 * values to return.
 */
using System.Collections.Generic;
using Evdebex.Database;
using Evdebex.Security;

namespace Evdebex.Clan
{
    [DatabaseResult]
    public class ClanSkillSlotItem
    {
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "SlotIdx_1")]
        public int ClanSkillSlot_1
        {
            get { return _ClanSkillSlot_1; }
            set { _ClanSkillSlot_1 = value; }
        }
        protected ev_int _ClanSkillSlot_1;

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "SlotIdx_2")]
        public int ClanSkillSlot_2
        {
            get { return _ClanSkillSlot_2; }
            set { _ClanSkillSlot_2 = value; }
        }
        protected ev_int _ClanSkillSlot_2;

        [DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name = "SlotIdx_3")]
        public int ClanSkillSlot_3
        {
            get { return _ClanSkillSlot_3; }
            set { _ClanSkillSlot_3 = value; }
        }
        protected ev_int _ClanSkillSlot_3;

        [DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name = "OpenSlotCount")]
        public byte OpenSlotCount
        {
            get { return _OpenSlotCount; }
            set { _OpenSlotCount = value; }
        }
        protected ev_byte _OpenSlotCount;

        /// <summary>
        /// An OpenSlotCount of 0 or 1 gives a single element, slot 1. A count of 2 gives slots 1
        /// and 2, and 3 gives all three. A count of 4 or more matches no branch and returns an
        /// empty list.
        /// </summary>
        public List<int> GetClanSkillSlotList()
        {
            List<int> result = new List<int>();

            if (OpenSlotCount <= 1)
            {
                result.Add(ClanSkillSlot_1);
            }
            else if (OpenSlotCount <= 2)
            {
                result.Add(ClanSkillSlot_1);
                result.Add(ClanSkillSlot_2);
            }
            else if (OpenSlotCount <= 3)
            {
                result.Add(ClanSkillSlot_1);
                result.Add(ClanSkillSlot_2);
                result.Add(ClanSkillSlot_3);
            }

            return result;
        }
    }
}
