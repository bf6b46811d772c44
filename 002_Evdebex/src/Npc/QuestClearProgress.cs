/*
 * Defines two result rows that carry numbered database column attributes and JSON names.
 * ArcadeClearProgress records per-NPC clear counts and a mission clear level, and
 * FriendClearProgress pairs a friend's member index with an NPC id.
 */
using System;

using Evdebex;
using Evdebex.MatchRound;
using Evdebex.MatchBot;
using Evdebex.Npc;

// =======================================================================
// ArcadeQuest Clear Progress
// -----------------------------------------------------------------------
namespace Evdebex.Npc
{
    [Database.DatabaseResult]
    public class ArcadeClearProgress
    {
        /// <summary>
        /// NpcID is stored as a short, so it holds ids only up to 32767, unlike the int ids used by
        /// the NPC tables.
        /// </summary>
        [Database.DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name="NpcID")]
        public short NpcID = 0;
        
        [Database.DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name="ClearOffence")]
        public short clear_offence = 0;
        
        [Database.DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name="ClearDefense")]
        public short clear_defense = 0;
        
        [Database.DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name="ClearEntertainer")]
        public short clear_entertainer = 0;

        [Database.DatabaseColumn(5)]
        [TelteRex.LitJson.JsonAttrib(Name="MissionClearLevel")]
        public byte mission_clear_level = 0;
    }

    [Database.DatabaseResult]
    public class FriendClearProgress
    {
        [Database.DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name="friend_member_idx")]
        public long friend_member_idx;

        [Database.DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name="NpcID")]
        public short NpcID = 0;
    }
}
