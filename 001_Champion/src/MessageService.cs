/*
 * Wraps two server requests that fetch message lists, one for system messages and one for game
 * messages. Each sends a packet with no payload, then turns the matching field of the reply into a
 * typed package and passes it to the caller's callback together with the request result.
 */
using UnityEngine;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

using Evdebex.SystemMessage;

public class MessageService
{
    public delegate void OnRequestSystemMessageList(MaldivesResult result, SystemMessagePackage systemMessagePackage);

    public static void RequestSystemMessageList(OnRequestSystemMessageList result)
    {
        TelteRexController.Instance.SendPacket(
            "SystemMessage/RequestSystemMessageList",
            null,
            delegate (MaldivesResult req_result, JsonData req, JsonData ack)
            {
                // The package stays null when the reply has no SYSTEM_MSG_LIST field, so callers
                // must handle a null package even when the result is a success.
                SystemMessagePackage packages = null;

                if (ack.ContainsKey("SYSTEM_MSG_LIST"))
                {
                    // The field is serialized back to JSON text and parsed again so that
                    // JsonMapper can map it onto the typed package.
                    packages = JsonMapper.ToObject<SystemMessagePackage>(ack["SYSTEM_MSG_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(req_result, packages);
                }
            });
    }

    public delegate void OnRequestGameMessageList(MaldivesResult result, GameMessagePackage gameMessagePackage);

    public static void RequestGameMessageList(OnRequestGameMessageList result)
    {
        TelteRexController.Instance.SendPacket(
            "SystemMessage/RequestGameMessageList",
            null,
            delegate (MaldivesResult req_result, JsonData req, JsonData ack)
            {
                // As with system messages, the package stays null when GAME_MSG_LIST is missing
                // from the reply.
                GameMessagePackage packages = null;

                if (ack.ContainsKey("GAME_MSG_LIST"))
                {
                    packages = JsonMapper.ToObject<GameMessagePackage>(ack["GAME_MSG_LIST"].ToJson());
                }

                if (result != null)
                {
                    result(req_result, packages);
                }
            });
    }
}
