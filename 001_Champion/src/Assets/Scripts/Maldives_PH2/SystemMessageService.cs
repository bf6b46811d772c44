/*
 * Requests the normal and emergency system message lists from the server in one packet and hands
 * both lists to a caller-supplied listener when the reply arrives. The caller passes the two check
 * times, which become request fields, and a successful reply's NORMAL and EMERGENCY arrays are
 * parsed into SystemMessage lists.
 */
using Evdebex.SystemMessage;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Maldives_PH2
{
    public class SystemMessageService
    {
        public delegate void OnSystemMessageList(TelteRex.MaldivesResult result, List<SystemMessage> normalList, List<SystemMessage> emergencyList);

        public static void GetSystemMessageList(DateTime normalMsgCheckTime, DateTime emergencyMsgCheckTime, OnSystemMessageList resultListener)
        {
            TelteRex.LitJson.JsonData request = new TelteRex.LitJson.JsonData();
            request.AddObject("NORMAL_MSG_CHECK_TIME", normalMsgCheckTime);
            request.AddObject("EMERGENCY_MSG_CHECK_TIME", emergencyMsgCheckTime);

            TelteRexController.Instance.SendPacket("SystemMessage/RequestMessageList", request,
                delegate (TelteRex.MaldivesResult result, TelteRex.LitJson.JsonData req, TelteRex.LitJson.JsonData ack)
                {
                    // Both lists stay null unless the request succeeded, so a listener must test
                    // the result before reading them.
                    List<SystemMessage> normalList = null;
                    List<SystemMessage> emergencyList = null;

                    if (result.isSuccess)
                    {
                        normalList = ack["NORMAL"].ParseArray<SystemMessage>();
                        emergencyList = ack["EMERGENCY"].ParseArray<SystemMessage>();
                    }

                    if (result != null)
                        resultListener(result, normalList, emergencyList);
                }
            );
        }
    }
}
