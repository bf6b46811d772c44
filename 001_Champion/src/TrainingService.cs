/*
 * Wraps the training server endpoints as static request methods. Each one builds a JsonData
 * request keyed by the coach id, adding task, done-type or stat fields where needed, and sends it
 * through TelteRexController.Instance.SendPacket under a "Training/..." path. The reply callback
 * turns the ack JSON into CoachStatus and related objects. On success most handlers also push ack
 * data into shared singletons such as PCDataManager, PlayLogManager, AdManager and
 * AchievementManager before the caller sees the result. The caller's delegate runs whether or not
 * the call succeeded, with null or zero payloads on failure, so callers must check
 * MaldivesResult.isSuccess first. The class itself stores no state.
 */
using System.Collections.Generic;
using TelteRex;
using TelteRex.LitJson;
using Evdebex;
using Evdebex.Stat;
using Evdebex.Coach;
using Evdebex.Achievement;
using Evdebex.UserData;
using Champion.Advertisement;

public class TrainingService
{
    /// <summary>
    /// Callback signatures for the request methods below. Each takes the server MaldivesResult
    /// first, and in the methods below the remaining arguments carry parsed data only when
    /// isSuccess is true.
    /// </summary>
    public delegate void OnRequestCoachList(MaldivesResult result, List<CoachStatus> statusList);
    public delegate void OnEmployCoach(MaldivesResult result, CoachStatus employedCoach);
    public delegate void OnWorkStart(MaldivesResult result, CoachStatus coachStatus);
    public delegate void OnWorkCancel(MaldivesResult result, CoachStatus coachStatus);
    public delegate void OnWorkDone(MaldivesResult result, CoachStatus coachStatus, int increaseSkillPoint);
    public delegate void OnWorkImmediateDoen(MaldivesResult result, CoachStatus coachStatus);
    public delegate void OnWorkLevelUp(MaldivesResult result, CoachStatus coachStatus);
    public delegate void OnWorkRelease(MaldivesResult result, List<PlayLog> playLogList, StatItem changedStat, int trainExp, CoachStatus coachStatus);
    public delegate void OnUpgradeStat(MaldivesResult result, StatData stat);
    public delegate void OnPurchaseStat(MaldivesResult result, StatItem changedStat, int trainExp, CoachStatus coachStatus);


    //인력 리스트 요청
    public static void RequestCoachList(OnRequestCoachList result)
    {
        // The callback receives the result, the request and the reply, and only the reply ack is
        // read here.
        TelteRexController.Instance.SendPacket("Training/requestCoaches", new JsonData(), (MaldivesResult load_result, JsonData req, JsonData ack) =>
        {
            List<CoachStatus> coachList = null;
            if (load_result.isSuccess)
            {
                // COACH_LIST is parsed into CoachStatus entries. On failure coachList stays null
                // rather than empty, so the delegate must handle null.
                coachList = ack["COACH_LIST"].ParseArray<CoachStatus>();
            }

            // The delegate is optional: with null the request is still sent, but the reply is
            // dropped after parsing.
            if (result != null)
                result(load_result, coachList);
        });
    }

    public static void RequestEmployCoach(int coach_id, OnEmployCoach result)
    {
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;

        // The lambda names its request parameter req_ because the local req is still in scope, and
        // C# does not allow a lambda parameter to reuse that name.
        TelteRexController.Instance.SendPacket("Training/requestEmployCoach", req, (MaldivesResult employ_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus employedCoach = null;
            if (employ_result.isSuccess)
            {
                // EMPLOYED_COACH is round-tripped through ToJson and JsonMapper.ToObject to map it
                // onto a CoachStatus, and RefreshProfile then reads its fields from the same ack.
                employedCoach = JsonMapper.ToObject<CoachStatus>(ack["EMPLOYED_COACH"].ToJson());
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
            }
            
            if (result != null)
                result(employ_result, employedCoach);
        });
    }

    /// <summary>
    /// Same request shape and reply handling as RequestEmployCoach, but sent to
    /// requestEmployCoachByStar, whose reply also carries COMPLETE_ACHIEVEMENT.
    /// </summary>
    public static void RequestEmployCoachByStar(int coach_id, OnEmployCoach result)
    {
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;

        TelteRexController.Instance.SendPacket("Training/requestEmployCoachByStar", req, (MaldivesResult employ_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus employedCoach = null;
            AchievementStatus completeAchievement = null;

            if (employ_result.isSuccess)
            {
                employedCoach = JsonMapper.ToObject<CoachStatus>(ack["EMPLOYED_COACH"].ToJson());
                completeAchievement = JsonMapper.ToObject<AchievementStatus>(ack["COMPLETE_ACHIEVEMENT"].ToJson());
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

                // AchievementManager is notified only when COMPLETE_ACHIEVEMENT mapped to an
                // object, so a null mapping is tolerated.
                if(completeAchievement != null)
                    MonoSingleton<AchievementManager>.instance.OnCompleteUnusally(completeAchievement);
            }

            if (result != null)
                result(employ_result, employedCoach);
        });
    }

    //업무 시작
    public static void RequestTrainingWorkStart(int coach_id, int taskValue, bool isCash, int? ad, OnWorkStart result)
    {
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;
        req["TASK_TYPE"] = 1; //서버에서는 실력향상 이라는 개념이 없다.
        req["TASK_VALUE"] = taskValue;
        req["PRICE_IS_CASH"] = isCash;
        // AdService.Set receives the request and the optional ad value before sending, so anything
        // it puts into req goes out with this packet.
        AdService.Set(req, ad);

        TelteRexController.Instance.SendPacket("Training/requestWorkStart", req, (MaldivesResult work_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus coachStatus = null;
            if(work_result.isSuccess)
            {
                // Ad and profile state are refreshed from the one ack. PLAY_LOG_LIST is optional
                // in this reply and is forwarded to PlayLogManager only when present.
                MonoSingleton<AdManager>.instance.Refresh(ack);
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

                coachStatus = JsonMapper.ToObject<CoachStatus>(ack["COACH_STATUS"].ToJson());

                if (ack.ContainsKey("PLAY_LOG_LIST"))
                {
                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());
                }

                // The achievement calls run last, after the profile and play logs have been
                // refreshed from this reply.
                AchievementManager.OnRefreshSkillTraining();
                AchievementManager.OnAlarm();
            }

            if (result != null)
                result(work_result, coachStatus);
        });
    }


    /// <summary>
    /// Cancel only maps the returned COACH_STATUS; unlike the other work calls it refreshes no
    /// profile, play log or achievement state.
    /// </summary>
    public static void RequestTrainingWorkCancel(int coach_id, OnWorkCancel result)
    {
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;
        TelteRexController.Instance.SendPacket("Training/requestWorkCancel", req, (MaldivesResult cancel_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus coachStatus = null;
            if (cancel_result.isSuccess)
            {

                coachStatus = JsonMapper.ToObject<CoachStatus>(ack["COACH_STATUS"].ToJson());
            }

            if (result != null)
                result(cancel_result, coachStatus);
        });
    }


    //실력향상만
    public static void RequestTrainingWorkDone(int coach_id, eWorkDoneType type, OnWorkDone result)
    {
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;
        // The done-type enum is sent as its integer value.
        req["WORK_DONE_TYPE"] = (int)type;

        TelteRexController.Instance.SendPacket("Training/requestWorkDone", req, (MaldivesResult done_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus coachStatus = null;
            // The skill point delta starts from the negated value held before any refresh and adds
            // the value read after RefreshProfile and InitPlayerWealth. For example, 40 before and
            // 55 after gives -40 + 55 = 15. When the call fails no addition happens, so the
            // delegate receives -40.
            int increase_skill_point = -MonoSingleton<PCDataManager>.instance.SkillPoint;

            if (done_result.isSuccess)
            {
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

                coachStatus = JsonMapper.ToObject<CoachStatus>(ack["COACH_STATUS"].ToJson());
                // WEALTH_DATA is mapped separately and handed to InitPlayerWealth after the
                // profile refresh, before the skill point is read again.
                var playerWealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                MonoSingleton<PCDataManager>.instance.InitPlayerWealth(playerWealth);

                increase_skill_point += MonoSingleton<PCDataManager>.instance.SkillPoint; // 늘어난 스킬포인트

                // 트레이닝 플레이로그 추가.
                if(ack.ContainsKey("PLAY_LOG_LIST"))
                {
                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());
                }

                AchievementManager.OnRefreshSkillTraining();
                AchievementManager.OnAlarm();
            }

            if (result != null)
                result(done_result, coachStatus, increase_skill_point);
        });
    }



    //즉시 완료
    public static void RequestTrainingWorkImmediateDone(int coach_id, int taskValue, OnWorkImmediateDoen result)
    {
        // Sends the same task fields as RequestTrainingWorkStart but no price or ad fields. The
        // reply is handled like RequestTrainingWorkDone, without the wealth update or skill point
        // delta.
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;
        req["TASK_TYPE"] = 1; //서버에서는 실력향상 이라는 개념이 없다.
        req["TASK_VALUE"] = taskValue;

        TelteRexController.Instance.SendPacket("Training/requestWorkImmediateDone", req, (MaldivesResult done_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus coachStatus = null;
            if (done_result.isSuccess)
            {
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

                coachStatus = JsonMapper.ToObject<CoachStatus>(ack["COACH_STATUS"].ToJson());

                if(ack.ContainsKey("PLAY_LOG_LIST"))
                {

                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack["PLAY_LOG_LIST"].ParseArray<PlayLog>());
                }

                AchievementManager.OnRefreshSkillTraining();
                AchievementManager.OnAlarm();
            }

            if (result != null)
                result(done_result, coachStatus);
        });
    }


    //승급시험 완료
    public static void RequestTrainingWorkLevelUp(int coach_id, eWorkDoneType type, OnWorkLevelUp result)
    {
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;
        req["WORK_DONE_TYPE"] = (int)type;

        // Goes to requestCoachLevelUp and, besides refreshing the profile, only maps COACH_STATUS.
        TelteRexController.Instance.SendPacket("Training/requestCoachLevelUp", req, (MaldivesResult done_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus coachStatus = null;
            if (done_result.isSuccess)
            {
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

                coachStatus = JsonMapper.ToObject<CoachStatus>(ack["COACH_STATUS"].ToJson());
            }

            if (result != null)
                result(done_result, coachStatus);
        });
    }


    //교육생 일자 자동 해제
    public static void RequestTrainingWorkRelease(int coach_id, eWorkDoneType doneType, OnWorkRelease result)
    {
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;
        req["WORK_DONE_TYPE"] = (int)doneType;

        TelteRexController.Instance.SendPacket("Training/requestWorkRelease", req, (MaldivesResult release_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus coachStatus = null;
            StatItem changedStat = null;
            List<PlayLog> playLogList = null;
            // These defaults stay when the call fails or the optional fields are missing: null
            // stat, null play log list and zero train exp.
            int gainTrainEXP = 0;

            // This handler only parses the reply and hands play logs, stat and exp to the caller.
            // It pushes nothing into PCDataManager or PlayLogManager, unlike RequestPurchaseStat.
            // PLAY_LOG_LIST is read without a ContainsKey check, while CHANGED_STAT and TRAIN_EXP
            // are treated as optional.
            if (release_result.isSuccess)
            {
                coachStatus = JsonMapper.ToObject<CoachStatus>(ack["COACH_STATUS"].ToJson());

                // 변화된 전투력, 슬라이더 가치 추출.
                if(ack.ContainsKey("CHANGED_STAT"))
                {
                    changedStat = JsonMapper.ToObject<StatItem>(ack["CHANGED_STAT"].ToJson());
                }

                if(ack.ContainsKey("TRAIN_EXP"))
                {
                    // TRAIN_EXP is read through JsonData's explicit int conversion.
                    gainTrainEXP = (int)ack["TRAIN_EXP"];
                }

                // 트레이닝 플레이로그 추가.
                playLogList = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();
            }

            if (result != null)
                result(release_result, playLogList, changedStat, gainTrainEXP, coachStatus);
        });
    }


    //스탯 구입
    public static void RequestPurchaseStat(int coach_id, StatType stat_id, OnPurchaseStat result)
    {
        JsonData req = new JsonData();
        req["COACH_ID"] = coach_id;
        req["STAT_ID"] = (int)stat_id;

        // The result parameter here is the stat purchase result, despite its name.
        TelteRexController.Instance.SendPacket("Training/requestStatPurchase", req, (MaldivesResult release_result, JsonData req_, JsonData ack) =>
        {
            CoachStatus coachStatus = null;
            StatItem changedStat = null;
            int gainTrainEXP = 0;

            if (release_result.isSuccess)
            {
                coachStatus = JsonMapper.ToObject<CoachStatus>(ack["COACH_STATUS"].ToJson());

                if(ack.ContainsKey("CHANGED_STAT"))
                {
                    changedStat = JsonMapper.ToObject<StatItem>(ack["CHANGED_STAT"].ToJson());

                    // The changed stat is written into PCDataManager's stats and ApplyBoxerStats
                    // runs right after, so the boxer picks up a new value only when CHANGED_STAT
                    // was present.
                    MonoSingleton<PCDataManager>.instance.stats.UpdateStat(changedStat);
                    MonoSingleton<PCDataManager>.instance.ApplyBoxerStats();
                }

                // Here the whole ack is passed to RefreshPlayLog rather than a parsed
                // PLAY_LOG_LIST.
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(ack);

                if(ack.ContainsKey("TRAIN_EXP"))
                    gainTrainEXP = (int)ack["TRAIN_EXP"];

                // The profile refresh runs last in this handler, after the stat and play log
                // updates.
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
            }

            if (result != null)
                result(release_result, changedStat, gainTrainEXP, coachStatus);
        });
    }
}
