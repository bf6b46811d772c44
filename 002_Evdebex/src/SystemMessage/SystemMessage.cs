/*
 * Carries a system notice with its text, send time, display duration in seconds and an emergency
 * flag, each property tagged with an uppercase JSON name; its hash adds the text and send-time
 * hashes.
 */
using TelteRex.LitJson;
using System;

namespace Evdebex.SystemMessage
{
    [Serializable]
    public class SystemMessage
    {
        public const char SPLIT_KEY = '#';
        [JsonAttrib(Name = "MESSAGE")]
        public string Message { get; set; }
        [JsonAttrib(Name = "SEND_DATE")]
        public DateTime sendDate { get; set; } // 메세지 발송 시간
        [JsonAttrib(Name = "EXPIRE_SECONDS")]
        public int ExpireSeconds { get; set; } // 보여주는 시간. 초로 나타냄.
        [JsonAttrib(Name = "EMERGENCY")]
        public bool Emergency { get; set; } // 긴급 메시지인지

        public override int GetHashCode()
        {
            // Two messages with the same text and send time hash alike, whatever their duration or
            // emergency flag.
            return Message.GetHashCode() + sendDate.GetHashCode();
        }
        public override string ToString()
        {
            return string.Format("Message : {0}, sendData : {1}, ExpireSeconds : {2}, Emergency : {3}", Message, sendDate, ExpireSeconds, Emergency);
        }
    }
}
