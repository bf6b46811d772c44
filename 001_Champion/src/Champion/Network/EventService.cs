/*
 * Wraps three game-event requests to the server. Each one sends a single named packet through the
 * TelteRex controller, maps the JSON reply into typed objects and hands them to the caller's
 * callback together with the MaldivesResult. Callers must check isSuccess themselves, because on
 * failure the data arguments are only empty lists, null or false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TelteRex;
using TelteRex.LitJson;

namespace Champion.Network
{
    public static class EventService
    {
        public static void RequestEvent(Action<MaldivesResult, List<Evdebex.Event.GameEvent>, List<Evdebex.Event.GameEventAttendReward>> callback)
        {
            TelteRexController.Instance.SendPacket("Game/RequestGameEvent", null,
            (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                // Both lists start empty rather than null, so a failed request still gives the
                // callback two empty lists.
                List<Evdebex.Event.GameEvent> result_list = new List<Evdebex.Event.GameEvent>();
                List<Evdebex.Event.GameEventAttendReward> result_attend_reward = new List<Evdebex.Event.GameEventAttendReward>();

                if (result.isSuccess)
                {
                    // The array is first mapped as the base GameEvent type, only so that each
                    // entry's event_type can be read.
                    List<Evdebex.Event.GameEvent> gameEvent = JsonMapper.ToObject<List<Evdebex.Event.GameEvent>>(ack["GAME_EVENT"].ToJson());

                    for ( int i = 0; i < gameEvent.Count; i++ )
                    {
                        // A "Login" entry is re-mapped from the same JSON element into
                        // GameEventAttend, and a "WebImage" entry into GameEventWeb, replacing the
                        // base object at the same index; any other type stays a plain GameEvent.
                        if ( gameEvent[ i ].event_type == "Login" )
                        {
                            gameEvent[ i ] = JsonMapper.ToObject<Evdebex.Event.GameEventAttend>( ack[ "GAME_EVENT" ][ i ].ToJson() );
                        }
                        else if ( gameEvent[ i ].event_type == "WebImage" )
                        {
                            gameEvent[ i ] = JsonMapper.ToObject<Evdebex.Event.GameEventWeb>( ack[ "GAME_EVENT" ][ i ].ToJson() );
                        }
                    }

                    result_list = gameEvent;

                    // Attend rewards are optional in the reply; without this key the callback
                    // receives the empty list created above.
                    if ( ack.ContainsKey( "GAME_EVENT_ATTEND_REWARD" ) )
                    {
                        List<Evdebex.Event.GameEventAttendReward> attendReward = JsonMapper.ToObject<List<Evdebex.Event.GameEventAttendReward>>(ack["GAME_EVENT_ATTEND_REWARD"].ToJson());

                        result_attend_reward = attendReward;
                    }
                }

                if (callback != null)
                    callback(result, result_list, result_attend_reward);
            });
        }

        public static void RequestTicketEvent(Action<MaldivesResult, Evdebex.TicketEvent.TicketEventMyInfo> callback)
        {
            TelteRexController.Instance.SendPacket("Event/RequestTicketEventInfo", null,
            (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                Evdebex.TicketEvent.TicketEventMyInfo myTicket = null;

                // myTicket stays null when the request fails or the reply has no
                // TICKETEVENT_MY_INFO, so the callback must handle null.
                if (result.isSuccess && ack.ContainsKey("TICKETEVENT_MY_INFO"))
                {
                    myTicket = JsonMapper.ToObject<Evdebex.TicketEvent.TicketEventMyInfo>(ack["TICKETEVENT_MY_INFO"].ToJson());
                }

                if (callback != null)
                    callback(result, myTicket);
            });
        }

        public static void RequestBuyTicketItem(int index, Action<MaldivesResult, Evdebex.TicketEvent.TicketEventMyInfo, bool> callback)
        {
            JsonData request = new JsonData();
            request["REWARD_IDX"] = index;
            TelteRexController.Instance.SendPacket("Event/RequestChangeTicket", request,
            (MaldivesResult result, JsonData req, JsonData ack) =>
            {
                Evdebex.TicketEvent.TicketEventMyInfo myTicket = null;
                // The exchange outcome is reported apart from the transport result: isSuccess is
                // true only when the request succeeded and the reply carries SUCCESS set to true,
                // and myTicket may still be filled when it is false.
                bool isSuccess = false;

                if (result.isSuccess)
                {
                    if (ack.ContainsKey("TICKETEVENT_MY_INFO"))
                        myTicket = JsonMapper.ToObject<Evdebex.TicketEvent.TicketEventMyInfo>(ack["TICKETEVENT_MY_INFO"].ToJson());

                    if (ack.ContainsKey("SUCCESS"))
                        isSuccess = (bool)ack["SUCCESS"];
                }

                if (callback != null)
                    callback(result, myTicket, isSuccess);
            });
        }
    }
}
