/*
 * Asks the server for a member's play records, identified by member index, and passes the list to
 * the caller's callback.
 */
using UnityEngine;
using TelteRex.Core;
using TelteRex;
using TelteRex.LitJson;
using System.Collections.Generic;

using Evdebex.UserData;

public class PlayLogService
{
	public delegate void OnGetPlayLogAll(MaldivesResult result, List<PlayLog> logList);
	
	public static void GetPlayLogAll(long memberIdx, OnGetPlayLogAll result)
	{
        JsonData obj = new JsonData();
	    obj["TARGET_MEMBER_IDX"] = memberIdx;

        TelteRexController.Instance.SendPacket("Profile/RequestPlayRecord", obj,
            delegate (MaldivesResult download_result, JsonData req, JsonData ack)
            {
                // The list stays null unless the request succeeded. On success it is mapped from
                // the PLAY_RECORD field of the reply.
                List<PlayLog> logList = null;

                if (download_result.isSuccess)
                { 
                    logList = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_RECORD"].ToJson());
                }

                if (result != null)
                {
                    result(download_result, logList);
                }
            }
        );
	}

}
