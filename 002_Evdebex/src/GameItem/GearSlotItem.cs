/*
 * Maps one gear slot row: the slot index, the equipped gear's serial (JSON name EquippedGearSN),
 * and whether it is the main slot.
 */
using System;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.GameItem
{
    [DatabaseResult]
    public class GearSlotItem
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "SlotIdx")]
        public byte SlotIdx;

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "EquippedGearSN")]
        public Int64 GloveSn;

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "MainSlot")]
        public bool MainSlot;
    }
}
