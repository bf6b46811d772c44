/*
 * Sends tutorial and indicator progress requests to the server through
 * TelteRexController.Instance.SendPacket under "Tutorial/..." paths, and maps each reply into
 * TutorialProgress or indicator lists for the caller's delegate. Ending a tutorial also refreshes
 * shop data in PCDataManager and asks EventManager to check the next event tied to that tutorial
 * id. The three indicator calls share one reply shape and callback type. They differ only in
 * endpoint and in the request key that carries the indicator id. The delegate is called on failure
 * too, with null payloads.
 */
using System.Collections.Generic;
using Evdebex.Tutorial;
using Evdebex.Rewards;
using TelteRex.LitJson;
using TelteRex;

public class TutorialService
{
    public delegate void OnBeginTutorial(MaldivesResult result, List<GameItemReward> advanceResults, TutorialProgress progress);
    public delegate void OnEndTutorial(MaldivesResult result, TutorialProgress progress);

    public delegate void OnTutorialStatus(MaldivesResult result, List<TutorialProgress> progress);
    public delegate void OnOutGameEndTutorial(MaldivesResult result, List<TutorialProgress> progress);

    /// <summary>
    /// Shared by SetIndicator, EndIndicator and StartIndicator.
    /// </summary>
    public delegate void OnOutGameIndicator(MaldivesResult result, List<IndicatorList> progress, IndicatorProgress curIndicator);


    public static void GetTutorialStatus(OnTutorialStatus result)
    {

    }

    public static void BeginTutorial(int tutorial_id, OnBeginTutorial result)
    {
        JsonData req = new JsonData();
        req["TUTORIAL_ID"] = tutorial_id;


    }

    public static void EndTutorial(int tutorial_id, OnOutGameEndTutorial result)
    {
        JsonData req = new JsonData();
        req["TUTORIAL_ID"] = tutorial_id;

        TelteRexController.Instance.SendPacket("Tutorial/RequestEndTutorial", req, (MaldivesResult end_result, JsonData req_, JsonData ack) =>
        {
            List<TutorialProgress> tutorialList = null;
            if (end_result.isSuccess)
            {
                // TUTORIAL_LIST is mapped as a whole list through ToJson and JsonMapper rather
                // than ParseArray.
                tutorialList = JsonMapper.ToObject<List<TutorialProgress>>(ack["TUTORIAL_LIST"].ToJson());
                // RefreshShop reads from the same ack before EventManager is asked for the next
                // event, and the int tutorial_id is cast to TutorialID for that call.
                MonoSingleton<PCDataManager>.instance.RefreshShop(ack);

                //다음 이벤트 즉시 체크
                MonoSingleton<EventManager>.instance.RequestEvent((TutorialID)tutorial_id);
            }

            if (result != null)
                result(end_result, tutorialList);
        });
    }

    /// <summary>
    /// Sends the indicator id as SET_INDICATOR_ID. The reply carries the full INDICATOR_LIST and
    /// the CURRENT_INDICATOR_STATE, and both stay null on failure.
    /// </summary>
    public static void SetIndicator(int indicatorID, OnOutGameIndicator result)
    {
        JsonData req = new JsonData();
        req["SET_INDICATOR_ID"] = indicatorID;

        TelteRexController.Instance.SendPacket("Tutorial/RequestSetIndicator", req, (MaldivesResult end_result, JsonData req_, JsonData ack) =>
        {
            List<IndicatorList> list = null;
            IndicatorProgress curIndicator = null;
            if (end_result.isSuccess)
            {
                list = JsonMapper.ToObject<List<IndicatorList>>(ack["INDICATOR_LIST"].ToJson());
                curIndicator = JsonMapper.ToObject<IndicatorProgress>(ack["CURRENT_INDICATOR_STATE"].ToJson());
            }

            if (result != null)
                result(end_result, list, curIndicator);
        });
    }

    /// <summary>
    /// Same as SetIndicator, except the id goes under END_INDICATOR_ID to RequestEndIndicator.
    /// </summary>
    public static void EndIndicator(int indicatorID, OnOutGameIndicator result)
    {
        JsonData req = new JsonData();
        req["END_INDICATOR_ID"] = indicatorID;

        TelteRexController.Instance.SendPacket("Tutorial/RequestEndIndicator", req, (MaldivesResult end_result, JsonData req_, JsonData ack) =>
        {
            List<IndicatorList> list = null;
            IndicatorProgress curIndicator = null;
            if (end_result.isSuccess)
            {
                list = JsonMapper.ToObject<List<IndicatorList>>(ack["INDICATOR_LIST"].ToJson());
                curIndicator = JsonMapper.ToObject<IndicatorProgress>(ack["CURRENT_INDICATOR_STATE"].ToJson());
            }

            if (result != null)
                result(end_result, list, curIndicator);
        });
    }

    /// <summary>
    /// Same as SetIndicator, except the id goes under START_INDICATOR_ID to RequestStartIndicator.
    /// </summary>
    public static void StartIndicator(int indicatorID, OnOutGameIndicator result)
    {
        JsonData req = new JsonData();
        req["START_INDICATOR_ID"] = indicatorID;

        TelteRexController.Instance.SendPacket("Tutorial/RequestStartIndicator", req, (MaldivesResult end_result, JsonData req_, JsonData ack) =>
        {
            List<IndicatorList> list = null;
            IndicatorProgress curIndicator = null;
            if (end_result.isSuccess)
            {
                list = JsonMapper.ToObject<List<IndicatorList>>(ack["INDICATOR_LIST"].ToJson());
                curIndicator = JsonMapper.ToObject<IndicatorProgress>(ack["CURRENT_INDICATOR_STATE"].ToJson());
            }

            if (result != null)
                result(end_result, list, curIndicator);
        });
    }



}
