/*
 * JSON payload shapes for messages. SystemMessagePackage carries SysMessage entries under a
 * MessageKey, and GameMessagePackage carries GameMessage entries the same way. Both constructors
 * start with an empty key and an empty list, so a new package serializes without nulls and callers
 * can add entries at once.
 */
using System;
using System.Collections.Generic;
using TelteRex.LitJson;
using Evdebex.GameItem;

namespace Evdebex.SystemMessage
{
    public class SystemMessagePackage
    {
        [JsonAttrib(Name = "MessageKey")]
        public string MessageKey { get; set; }
        [JsonAttrib(Name = "MessageList")]
        public List<SysMessage> MessageList { get; set; }

        public SystemMessagePackage()
        {
            MessageKey = "";
            MessageList = new List<SysMessage>();
        }
    }

    public class GameMessagePackage
    {
        [JsonAttrib(Name = "MessageKey")]
        public string MessageKey { get; set; }
        [JsonAttrib(Name = "MessageList")]
        public List<GameMessage> MessageList { get; set; }

        public GameMessagePackage()
        {
            MessageKey = "";
            MessageList = new List<GameMessage>();
        }
    }

    /// <summary>
    /// Per-player game event record: member index and name, message Type with Value and SubValue,
    /// the send time, and an attached GearItem.
    /// </summary>
    public class GameMessage
    {
        [JsonAttrib(Name = "MEMBERIDX")]
        public Int64 MemberIdx
        {
            get;
            set;
        }
        [JsonAttrib(Name = "NAME")]
        public string Name
        {
            get;
            set;
        }
        [JsonAttrib(Name = "TYPE")]
        public eSystemMessageType Type
        {
            get;
            set;
        }
        [JsonAttrib(Name = "VALUE")]
        public Int32 Value
        {
            get;
            set;
        }
        [JsonAttrib(Name = "SUBVALUE")]
        public Int32 SubValue
        {
            get;
            set;
        }
        /// <summary>
        /// JSON key SEND_DATE differs in case from the property name sendDate.
        /// </summary>
        [JsonAttrib(Name = "SEND_DATE")]
        public DateTime sendDate
        {
            get;
            set;
        }
        [JsonAttrib(Name = "GEARITEM")]
        public GearItem GearItem
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Broadcast text with a start and end DateTime; SPLIT_KEY is a public '#' character constant.
    /// </summary>
    public class SysMessage
    {
        public const char SPLIT_KEY = '#';

        [JsonAttrib(Name = "MESSAGE")]
        public string Message
        {
            get;
            set;
        }
        [JsonAttrib(Name = "START_DATE")]
        public DateTime startDate
        {
            get;
            set;
        }
        [JsonAttrib(Name = "END_DATE")]
        public DateTime endDate
        {
            get;
            set;
        }
    }
}
