/*
 * Notice base-info reply: a status code where zero means success, plus data holding the newest
 * notice stamp and a lobby flag. NorveVanHelper compares that stamp with the stored read stamps.
 */
using TelteRex.LitJson;

namespace NorveVan.Model
{
    public class GetNoticeUrlResult : NorveVanResult
    {
        [JsonAttrib(Name = "code")]
        public int Code;

        [JsonAttrib(Name = "message")]
        public string Message;

        [JsonAttrib(Name = "data")]
        public NoticeData Data; 

        public bool IsSuccess
        {
            get { return Code == 0; }
        }
    }

    public class NoticeData
    {
        [JsonAttrib(Name = "latest_stamp")]
        public long LastestStamp; 

        [JsonAttrib(Name = "lobby")]
        public bool Lobby;
    }
}
