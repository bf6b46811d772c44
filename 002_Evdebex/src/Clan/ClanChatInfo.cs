/*
 * Holds one clan chat message as plain JSON fields, with no database mapping: the sender's grade
 * and Id, the text, the submit time and the member index.
 */
using System;
using TelteRex.LitJson;
using Evdebex.Database;

namespace Evdebex.Clan
{
    public class ClanChatInfo
    {
        [JsonAttrib(Name = "Grade")]
        public ClanMemberGrade Grade;

        [JsonAttrib(Name = "Id")]
        public string Id;

        [JsonAttrib(Name = "Message")]
        public string Message;

        [JsonAttrib(Name = "dateTime")]
        public DateTime SubmitDateTime;

        [JsonAttrib(Name = "member_idx")]
        public long member_idx;
    }
}
