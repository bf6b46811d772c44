/*
 * Holds three equipped SuperRich item ids, one per category, where -1 marks an empty slot. SetItem
 * routes a SuperRichData into the slot chosen by its Category, and Get reads a slot back by type.
 * IsEquipSuperRich asks whether an id sits in any slot, and copyTo overwrites another instance
 * with all three ids.
 */
using Evdebex.GameItem;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    [DatabaseResult]
    public class SuperRichSlot
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "equipped_house_item_id")]
        public int equipped_house_item_id = -1;

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "equipped_vehicle_item_id")]
        public int equipped_vehicle_item_id = -1;

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "equipped_staff_item_id")]
        public int equipped_staff_item_id = -1;

        /// <summary>
        /// Writes into param, not into this instance, so param must be non-null.
        /// </summary>
        public void copyTo(SuperRichSlot param)
        {
            param.equipped_house_item_id = equipped_house_item_id;
            param.equipped_staff_item_id = equipped_staff_item_id;
            param.equipped_vehicle_item_id = equipped_vehicle_item_id;
        }

        /// <summary>
        /// Checks all three slots; an idx of -1 matches whenever any slot is empty.
        /// </summary>
        public bool IsEquipSuperRich(int idx)
        {
            if (equipped_house_item_id == idx || equipped_staff_item_id == idx || equipped_vehicle_item_id == idx)
                return true;

            return false;
        }

        public bool SetItem(SuperRichData data)
        {
            if (data.Category == eSuperRichType.HOUSE)
            {
                equipped_house_item_id = data.Id;
                return true;
            }
            else if (data.Category == eSuperRichType.VEHICLE)
            {
                equipped_vehicle_item_id = data.Id;
                return true;
            }
            else if (data.Category == eSuperRichType.STAFF)
            {
                equipped_staff_item_id = data.Id;
                return true;
            }

            // Categories other than HOUSE, VEHICLE and STAFF leave every slot unchanged and report
            // false.
            return false;
        }

        public int Get(eSuperRichType type)
        {
            // Types with no slot return 0, which differs from the -1 of an empty slot; for
            // example, Get(HOUSE) on a fresh slot gives -1.
            int retValue = 0;
            switch (type)
            {
                case eSuperRichType.HOUSE:
                    retValue = equipped_house_item_id;
                    break;
                case eSuperRichType.VEHICLE:
                    retValue = equipped_vehicle_item_id;
                    break;
                case eSuperRichType.STAFF:
                    retValue = equipped_staff_item_id;
                    break;
                default:
                    break;
            }
            return retValue;
        }
    }
}
