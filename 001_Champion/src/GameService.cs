/*
 * Runs the client side of account sign-in, session state and the initial game-data download, all
 * through static members. LoginBatchProcessor drives a startup coroutine that checks and syncs
 * remote resources, loads containers and ends in a guest login. Every login path builds a
 * LoginParam, sends it to the server and lets OnLogin copy the reply into shared state. In-memory
 * state (member index, session key, review flag) sits beside PlayerPrefs state (game token, login
 * platform, per-platform ID and token, last-login details) that survives restarts. OnRequestBegin
 * and OnRequestEnd bracket each request with a single waiting item.
 */
using System.Collections;
using System.Collections.Generic;
using Champion;
using Champion.SocialPlatforms;
using Champion.UI;
using Evdebex.Common;
using Evdebex.DivisionLeague;
using Evdebex.ExceptionCode;
using Evdebex.GameAuth;
using Evdebex.StringTable;
using Evdebex.Stat;
using Evdebex.UserData;
using Fabric.Crashlytics;
using TelteRex;
using TelteRex.Core.MaldivesWWW;
using TelteRex.LitJson;
using TelteRex.Util;
using UnityEngine;
using System;
using Evdebex.Xml;

/// <summary>
/// Static state here is process-wide, so every caller sees the same login, and isLogin turns true
/// only after a successful OnLogin has set a non-zero memberIdx.
/// </summary>
public static class GameService
{
    #region Test

    /// <summary>
    /// Backing store for memberIdx; zero means no logged-in member, which isLogin and
    /// ServiceAvailable rely on.
    /// </summary>
    private static long _MemberIdx;

    /// <summary>
    /// Requests the full game data and converts each section of the reply into typed objects stored
    /// in an Intent under fixed keys, which is then passed to the caller.
    /// </summary>
    public static void LoadGameData(GameService.OnLoadGameData result)
    {
        var packet = new JsonData();

        TelteRexController.Instance.SendPacket("Game/requestGameData", packet, (req_result, req, ack) =>
        {
            // The intent is created before the success check, so on failure the callback still
            // gets a non-null but empty intent.
            Intent intent = new Intent();

            if (req_result.isSuccess)
            {
                // These three managers take the whole raw reply and initialise themselves before
                // any typed parsing below runs.
                MonoSingleton<DisableObjectManager>.instance.Init(ack);

                MailingService.Init(ack);

                NewReplayManager.Init(ack);

                CommonUtil.Log(ack["USER_DATA"].ToJson());

                // Keys read without a ContainsKey guard are required. Optional keys further down
                // are guarded and simply stay out of the intent when the server omits them, so
                // consumers must check that such a key is present.
                intent["PLAY_RECORD"] = JsonMapper.ToObject<List<Evdebex.UserData.PlayLog>>(ack["PLAY_RECORD"].ToJson());
                intent["PLAYER_STAT"] = JsonMapper.ToObject<StatData>(ack["TRAINING_DATA"].ToJson());
                intent["CHARACTER_STAT"] = JsonMapper.ToObject<StatData>(ack["CHARACTER_STAT"].ToJson());
                intent["PLAYER_SKILL"] = JsonMapper.ToObject<List<Evdebex.Skill.SkillItem>>(ack["SKILL_DATA"].ToJson());
                // LEAGUE_DATA is optional, so PLAYER_LEAGUE_DATA may be missing from the intent.
                if(ack.ContainsKey("LEAGUE_DATA"))
                    intent["PLAYER_LEAGUE_DATA"] = JsonMapper.ToObject<DivisionRankingItem>(ack["LEAGUE_DATA"].ToJson());
                intent["USER_DATA"] = JsonMapper.ToObject<ProfileData>(ack["USER_DATA"].ToJson());
                
                intent["USER_INVENTORY"] = JsonMapper.ToObject<List<Evdebex.GameItem.InventoryItem>>(ack["USER_INVENTORY"].ToJson());
                intent["GEAR_LIST"] = JsonMapper.ToObject<List<Evdebex.GameItem.GearItem>>(ack["GEAR_LIST"].ToJson());
                intent["PURCHASED_GEARS"] = JsonMapper.ToObject<List<Evdebex.Experience.ExperienceData>>(ack["PURCHASED_GEARS"].ToJson());
                intent["ARCADE_PROGRESS"] = JsonMapper.ToObject<List<Evdebex.Npc.ArcadeClearProgress>>(ack["ARCADE_PROGRESS"].ToJson());
                intent["EQUIPPED_GLOVE"] = JsonMapper.ToObject<Evdebex.GameItem.GearItem>(ack["EQUIPPED_GLOVE"].ToJson());
                intent["EQUIPPED_COSTUMES"] = JsonMapper.ToObject<List<Evdebex.GameItem.InventoryItem>>(ack["EQUIPPED_COSTUMES"].ToJson());
                intent["EQUIPPED_GEAR_SLOT"] = JsonMapper.ToObject<List<Evdebex.GameItem.GearSlotItem>>(ack["EQUIPPED_GEAR_SLOT"].ToJson());
                intent["ACHIEVEMENTS"] = JsonMapper.ToObject<List<Evdebex.Achievement.AchievementStatus>>(ack["ACHIEVEMENTS"].ToJson());
                intent["REPEAT_ACHIEVEMENTS"] = JsonMapper.ToObject<List<Evdebex.Achievement.RepeatAchievementStatus>>(ack["REPEAT_ACHIEVEMENTS"].ToJson());
                intent["COACHES"] = JsonMapper.ToObject<List<Evdebex.Coach.CoachStatus>>(ack["COACHES"].ToJson());
                // Division ranking is built by DivisionRanking.Parse straight from the JsonData
                // node instead of a JsonMapper round trip.
                intent["DIVISION_RANKING"] = DivisionRanking.Parse(ack["DIVISION_RANKING"]);
                intent["MATCH_LOG"] = JsonMapper.ToObject<List<Evdebex.MatchRound.MatchLogItem>>(ack["MATCH_LOG"].ToJson());

                intent["SKILL_SLOTS"] = JsonMapper.ToObject<List<Evdebex.Skill.SkillSlotItem>>(ack["SKILL_SLOTS"].ToJson());
                intent["PURCHASED_SKILLS"] = JsonMapper.ToObject<List<Evdebex.Skill.SkillItem>>(ack["PURCHASED_SKILLS"].ToJson());
                intent["LEVEL_TABLE"] = JsonMapper.ToObject<List<Evdebex.Level.LevelData>>(ack["LEVEL_TABLE"].ToJson());
                intent["TUTORIAL_LIST"] = JsonMapper.ToObject<List<Evdebex.Tutorial.TutorialProgress>>(ack["TUTORIAL_LIST"].ToJson());
                intent["INGAME_EVENT_LIST"] = JsonMapper.ToObject<List<Evdebex.Event.InGameEventInfo>>(ack["INGAME_EVENT_LIST"].ToJson());
                intent["UNEXPECTEDPOPUP_DATA_LIST"] = JsonMapper.ToObject<List<Evdebex.UnexpectedPopupTerms.UnexpectedPopupData>>(ack["UNEXPECTEDPOPUP_DATA_LIST"].ToJson());
                intent["SHOW_UNEXPECTEDPOPUP_STATUS"] = JsonMapper.ToObject<List<Evdebex.UnexpectedPopupTerms.ShowUnexpectedPopupStatus>>(ack["SHOW_UNEXPECTEDPOPUP_STATUS"].ToJson());
                intent["USER_UNEXPECTEDPOPUP_STATUS"] = JsonMapper.ToObject<List<Evdebex.UnexpectedPopupTerms.UnexpectedPopupStatus>>(ack["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
                intent["GACHA_DISCOUNT_LIST"] = JsonMapper.ToObject<List<Evdebex.Gacha.GachaDiscountData>>(ack["GACHA_DISCOUNT_LIST"].ToJson());
                // The server value is treated as DateTime ticks (100-nanosecond units counted from
                // the start of year 1), not as a Unix timestamp.
                intent["RANKING_REFRESH_TIME"] = new DateTime((long)ack["RANKING_REFRESH_TIME"]);
                intent["PURCHASEINFO_LIST"] = JsonMapper.ToObject<List<Evdebex.Bill.PurchaseCountInfo>>(ack["PURCHASEINFO_LIST"].ToJson());
                intent["SUBSCRIPTION_STATUS"] = (int)ack["SUBSCRIPTION_STATUS"];
                intent["CLAN_LEVEL_TABLE"] = JsonMapper.ToObject<List<Evdebex.Clan.ClanLevelExpInfo>>(ack["CLAN_LEVEL_TABLE"].ToJson());
                intent["RESOURCE_LIST"] = JsonMapper.ToObject<List<Evdebex.Resource.ResourceItem>>(ack["RESOURCE_LIST"].ToJson());
                intent["COSTUME_SET_LIST"] = JsonMapper.ToObject<List<Evdebex.CostumeSet.CostumeSetInfo>>(ack["COSTUME_SET_LIST"].ToJson());
                if (ack.ContainsKey("MISSION_DATA"))
                    intent["MISSION_DATA"] = JsonMapper.ToObject<Evdebex.DailyMission.DailyMissionStatus>(ack["MISSION_DATA"].ToJson());
                if (ack.ContainsKey("FACE_INFO_LIST"))
                    intent["FACE_INFO_LIST"] = JsonMapper.ToObject<List<Evdebex.FaceInfo.FaceInfoStatus>>(ack["FACE_INFO_LIST"].ToJson());
                if (ack.ContainsKey("IS_LOGIN_RESTORE"))
                    intent["IS_LOGIN_RESTORE"] = (bool)ack["IS_LOGIN_RESTORE"];
                if (ack.ContainsKey("FACEBOOK_INVITED_COUNT"))
                    intent["FACEBOOK_INVITED_COUNT"] = (int)ack["FACEBOOK_INVITED_COUNT"];
                if (ack.ContainsKey("TODAY_FACEBOOK_INVITE_COUNT"))
                    intent["TODAY_FACEBOOK_INVITE_COUNT"] = (int)ack["TODAY_FACEBOOK_INVITE_COUNT"];
                if (ack.ContainsKey("WEALTH_DATA"))
                    intent["WEALTH_DATA"] = JsonMapper.ToObject<Evdebex.UserData.PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                if (ack.ContainsKey("WEALTH_GYM_POINT"))
                    intent["WEALTH_GYM_POINT"] = JsonMapper.ToObject<Evdebex.UserData.PlayerWealthGymPoint>(ack["WEALTH_GYM_POINT"].ToJson());
                if (ack.ContainsKey("VIP_INFO_LIST"))
                    intent["VIP_INFO_LIST"] = JsonMapper.ToObject<List<Evdebex.Vip.VipInfo>>(ack["VIP_INFO_LIST"].ToJson());
                if (ack.ContainsKey("TIER_DATA"))
                    intent["TIER_DATA"] = (int)ack["TIER_DATA"];
                if (ack.ContainsKey("CRM_LIST"))
                    intent["CRM_LIST"] = JsonMapper.ToObject<List<Evdebex.Shop.CRMConditionInfo>>(ack["CRM_LIST"].ToJson());
                if (ack.ContainsKey("SUBSCRIPTION_EXPIREDDATE"))
                    intent["SUBSCRIPTION_EXPIREDDATE"] = new DateTime((long)ack["SUBSCRIPTION_EXPIREDDATE"]);
                if (ack.ContainsKey("SUBSCRIPTION_INFO"))
                    intent["SUBSCRIPTION_INFO"] = JsonMapper.ToObject<List<Evdebex.Shop.SubscriptionInfo>>(ack["SUBSCRIPTION_INFO"].ToJson());
                // Read through the GetValue helper rather than by indexer and without a
                // ContainsKey guard.
                intent["LOSING_STREAK"] = ack.GetValue<int>("LOSING_STREAK");
                // The server key LAST_LOGIN_DAY is stored under a different intent key,
                // LAST_LOGIN_TERM, so callers must use the intent name.
                intent["LAST_LOGIN_TERM"] = ack.GetValue<int>("LAST_LOGIN_DAY");
                if (ack.ContainsKey("INDICATOR_LIST"))
                    intent["INDICATOR_LIST"] = JsonMapper.ToObject<List<Evdebex.Tutorial.IndicatorList>>(ack["INDICATOR_LIST"].ToJson());
                if (ack.ContainsKey("CURRENT_INDICATOR_STATE"))
                    intent["CURRENT_INDICATOR_STATE"] = JsonMapper.ToObject<Evdebex.Tutorial.IndicatorProgress>(ack["CURRENT_INDICATOR_STATE"].ToJson());
                // 블라인드 매치, 토너먼트 기능에 대한 일시적 플래그 초기화
                if (ack.ContainsKey("BLINDMATCH_ON"))
                    intent["BLINDMATCH_ON"] = (bool)ack["BLINDMATCH_ON"];
                if (ack.ContainsKey("TOURNAMENT_ON"))
                    intent["TOURNAMENT_ON"] = (bool)ack["TOURNAMENT_ON"];
                if (ack.ContainsKey("AD_INFO_LIST"))
                    intent["AD_INFO_LIST"] = JsonMapper.ToObject<List<Evdebex.Advertisement.AdUnit>>(ack["AD_INFO_LIST"].ToJson());
                // JSON object property names become the int keys of the dictionary, one StatData
                // per key.
                if (ack.ContainsKey("CHARACTER_STAT_LIST"))
                    intent["CHARACTER_STAT_LIST"] = JsonMapper.ToObject<Dictionary<int, Evdebex.Stat.StatData>>(ack["CHARACTER_STAT_LIST"].ToJson());

                if (ack.ContainsKey("DISABLE_GEAR_MODIFY"))
                    intent["DISABLE_GEAR_MODIFY"] = (bool)ack["DISABLE_GEAR_MODIFY"];

                // Kept as a raw long, unlike the other time fields here, which are turned into
                // DateTime.
                if (ack.ContainsKey("WEEK_INDEX_BASE_DATETIME"))
                    intent["WEEK_INDEX_BASE_DATETIME"] = (long)ack["WEEK_INDEX_BASE_DATETIME"];

                if (ack.ContainsKey("FIRST_BILL_STATE"))
                    intent["FIRST_BILL_STATE"] = (bool)ack["FIRST_BILL_STATE"];
                if (ack.ContainsKey("FI_EVENT_END_TIME"))
                    intent["FI_EVENT_END_TIME"] = new DateTime((long)ack["FI_EVENT_END_TIME"]);

                //여러 이벤트 typeClass로 받을수 있도록
                if (ack.ContainsKey("GAME_EVENT"))
                {
                    // First pass reads every entry as the base GameEvent only to learn its
                    // event_type. The loop then deserializes the same raw array element again as
                    // the matching subclass.
                    var gameEvents = JsonMapper.ToObject<List<Evdebex.Event.GameEvent>>(ack["GAME_EVENT"].ToJson());
                    for (int i = 0; i < gameEvents.Count; ++i)
                    {
                        // An element with event_type "Login" is replaced by a GameEventAttend and
                        // one with "WebImage" by a GameEventWeb. Any other type stays a plain
                        // GameEvent, and indexes match because both passes read the same array.
                        if (gameEvents[i].event_type == "Login")
                            gameEvents[i] = JsonMapper.ToObject<Evdebex.Event.GameEventAttend>(ack["GAME_EVENT"][i].ToJson());
                        else if (gameEvents[i].event_type == "WebImage")
                            gameEvents[i] = JsonMapper.ToObject<Evdebex.Event.GameEventWeb>(ack["GAME_EVENT"][i].ToJson());
                    }
                    intent["GAME_EVENT"] = gameEvents;
                }
                if (ack.ContainsKey("GAME_EVENT_ATTEND_REWARD"))
                    intent["GAME_EVENT_ATTEND_REWARD"] = JsonMapper.ToObject<List<Evdebex.Event.GameEventAttendReward>>(ack["GAME_EVENT_ATTEND_REWARD"].ToJson());

                if (ack.ContainsKey("SYSTEMMSG_ON"))
                    intent["SYSTEMMSG_ON"] = (bool)ack["SYSTEMMSG_ON"];
                if (ack.ContainsKey("SYSTEMMSG_STRING_TITLE_ID"))
                    intent["SYSTEMMSG_STRING_TITLE_ID"] = (string)ack["SYSTEMMSG_STRING_TITLE_ID"];
                if (ack.ContainsKey("SYSTEMMSG_STRING_MESSAGE_ID"))
                    intent["SYSTEMMSG_STRING_MESSAGE_ID"] = (string)ack["SYSTEMMSG_STRING_MESSAGE_ID"];
                if (ack.ContainsKey("TICKETEVENT_INFO"))
                    intent["TICKETEVENT_INFO"] = JsonMapper.ToObject<Evdebex.TicketEvent.TicketEventInfo>(ack["TICKETEVENT_INFO"].ToJson());
                if (ack.ContainsKey("TICKETEVENT_REWARD"))
                    intent["TICKETEVENT_REWARD"] = JsonMapper.ToObject<List<Evdebex.TicketEvent.TicketEventReward>>(ack["TICKETEVENT_REWARD"].ToJson());
                // JSON property names are mapped to long keys, giving one TotalWinCnt per key.
                if (ack.ContainsKey("TOP_RECORD_INFO2"))
                    intent["TOP_RECORD_INFO2"] = JsonMapper.ToObject<Dictionary<long, Evdebex.DivisionLeague.TotalWinCnt>>(ack["TOP_RECORD_INFO2"].ToJson());
                // Uses the JsonExtension helper with the reply and key, unlike the other sections,
                // which index the reply directly.
                intent["OMEGA_EFFECT"] = JsonExtension.ToObject<Evdebex.GameItem.OmegaSet>(ack, "OMEGA_EFFECT");
            }

            // Called on success and failure alike, so the caller must check result before reading
            // the intent.
            if (result != null)
                result(req_result, intent);
        });
    }

    /// <summary>
    /// MaldivesCore is initialised first. The batch then runs as a coroutine hosted on the
    /// TelteRexController instance, because a static class cannot start coroutines itself.
    /// </summary>
    public static void LoginBatchProcessor(System.Action<MaldivesResult> callback)
    {
        MaldivesCore.Instance.Init();
        TelteRexController.Instance.StartCoroutine(LoginBatch(callback));
    }

    /// <summary>
    /// Steps in order: request resource info, check it, sync if a download is needed, load
    /// containers, initialise assets and sound, then log in as guest. A failure in any network step
    /// reports once through callback and stops the batch.
    /// </summary>
    private static IEnumerator LoginBatch(System.Action<MaldivesResult> callback)
    {
        // Adding a no-op handler makes the delegate non-null even when the caller passed null, so
        // the direct callback(...) calls below cannot throw on a null delegate.
        callback += a => { };   // 모든 흐름은 여기 있는 callback으로 접근한다.

        // Shared by every step: 0 means waiting for an async reply, 1 means success, 2 means
        // failure already reported, and 3 means the check found files to download.
        int state = 0;
        string resourceUrl = null;
        string resourceKey = null;

        MaldivesResources.RequestResourcesInfo((resultParam, resourcesUrlParam, resourcesKeyParam) =>
        {
            if (!resultParam.isSuccess)
            {
                callback(resultParam);
                state = 2;
            }
            else
            {
                resourceUrl = resourcesUrlParam;
                resourceKey = resourcesKeyParam;
                state = 1;
            }
        });

        // Polls once per frame until the callback moves state away from 0.
        while (state == 0)
            yield return null;

        if (state == 2)
            yield break;

        // Reset to 0 before each new async step so the next wait loop blocks until that step
        // reports back.
        state = 0;
        MaldivesResources.ResourcesCheckData checkData = null;
        MaldivesResources.Check(resourceUrl, resourceKey, (check_result, check_data) =>
        {
            if (!check_result.isSuccess)
            {
                callback(check_result);
                state = 2;
            }
            else
            {
                // Only this branch keeps checkData and sets state 3, so the sync step runs only
                // when the check asked for a download.
                if (check_data.needDownload == true)
                {
                    checkData = check_data;
                    state = 3;
                }
                else
                {
                    state = 1;
                }
            }
        });

        while (state == 0)
            yield return null;

        if (state == 2)
            yield break;

        if (state == 3)
        {
            state = 0;
            MaldivesResources.Sync(checkData, (sync_result, resourcesData) =>
            {
                if (!sync_result.isSuccess)
                {
                    callback(sync_result);
                    state = 2;
                }
                else
                {
                    state = 1;
                }
            });

            while (state == 0)
                yield return null;

            if (state == 2)
                yield break;
        }

        // Waits for the container loader coroutine for resourceKey. An exception handed to the
        // lambda is rethrown, ending the batch without calling callback.
        yield return TelteRexController.Instance.StartCoroutine(MonoSingleton<ContainerLoader>.instance.Load(resourceKey), e =>
        {
            if (e != null)
                throw e;
        });

        // Asset bundle table and sound setup run only after the containers have loaded, because
        // they come after that yield.
        ResourceManager.InitAssetBundleTable();
        SoundManager.Init("AudioController_Main");

        state = 0;
        // Startup always finishes with a guest platform login, and its result becomes the batch's
        // final callback.
        Login(PlatformType.GUEST, result =>
        {
            if (callback != null)
                callback(result);
        });
    }

    /// <summary>
    /// Sends a money change in which only the field matching type carries delta.
    /// </summary>
    public static void ChangeMoney(eMoneyType type, long delta)
    {
        // Example: type Cash with delta 500 gives GOLD_DELTA 0 and CASH_DELTA 500. A type that is
        // neither Gold nor Cash sends 0 for both.
        long gold_delta = (type == eMoneyType.Gold) ? delta : 0;
        long cash_delta = (type == eMoneyType.Cash) ? delta : 0;

        JsonData packet = new JsonData();
        packet["GOLD_DELTA"] = gold_delta;
        packet["CASH_DELTA"] = cash_delta;

        // On success the profile is refreshed from the reply. On failure nothing changes locally.
        TelteRexController.Instance.SendPacket("test/testChangeMoney", packet, (result, req, ack) =>
            {
                if (result.isSuccess)
                {
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                }
            });
    }

    /// <summary>
    /// Sends the given stat changes to a test training endpoint and ignores the reply.
    /// </summary>
    public static void test_training(StatData update)
    {
        var packet = new JsonData();
        var changeStatDataJson = new JsonData();

        // Each StatData value is serialised to JSON text and parsed back into JsonData, so the
        // packet array holds one plain JSON node per entry.
        foreach (var value in update)
        {
            var typeJsonString = JsonMapper.ToJson(value.Value);
            changeStatDataJson.Add(JsonMapper.ToObject(typeJsonString));
        }

        packet["CHANGE_STAT"] = changeStatDataJson;

        TelteRexController.Instance.SendPacket("Training/testTraining", packet, (result, req, ack) =>
        {
            if (!result.isSuccess)
            {
                return;
            }
        });
    }

    #endregion

    /// <summary>
    /// Receives the request result and the Intent built by LoadGameData, which is empty when the
    /// request failed.
    /// </summary>
    public delegate void OnLoadGameData(MaldivesResult result, Intent it);

    /// <summary>
    /// Read from PlayerPrefs, where PlayerPrefs returns an empty string if the key was never
    /// written.
    /// </summary>
    public static string LastLoginUserId
    {
        get
        {
            return PlayerPrefs.GetString("Auth/Login/LastUserId");
        }
        // Null or empty values are ignored, so a blank value never wipes the last stored ID. The
        // same holds for the user name and member index below.
        private set
        {
            if (!string.IsNullOrEmpty(value))
                PlayerPrefs.SetString("Auth/Login/LastUserId", value);
        }
    }

    public static string LastLoginUserName
    {
        get
        {
            return PlayerPrefs.GetString("Auth/Login/LastUserName");
        }
        private set
        {
            if (!string.IsNullOrEmpty(value))
                PlayerPrefs.SetString("Auth/Login/LastUserName", value);
        }
    }

    public static string LastLoginMemberIdx
    {
        get
        {
            return PlayerPrefs.GetString("Auth/Login/LastMemberIdx");
        }
        private set
        {
            if (!string.IsNullOrEmpty(value))
                PlayerPrefs.SetString("Auth/Login/LastMemberIdx", value);
        }
    }

    public static Evdebex.GameAuth.PlatformType LastLoginPlatform
    {
        get
        {
            // Falls back to UNKNOWN when no platform was ever stored.
            return (Evdebex.GameAuth.PlatformType)PlayerPrefs.GetInt("Auth/Login/LastPlatform", (int)PlatformType.UNKNOWN);
        }
        private set
        {
            // UNKNOWN is never written, so a failed or reset login keeps the last real platform.
            if (PlatformType.UNKNOWN != value)
                PlayerPrefs.SetInt("Auth/Login/LastPlatform", (int)value);
        }
    }

    /// <summary>
    /// True exactly when isLogin is, that is when memberIdx is non-zero.
    /// </summary>
    public static bool ServiceAvailable
    {
        get
        {
            return GameService.isLogin;
        }
    }

    public static long memberIdx
    {
        get
        {
            return GameService._MemberIdx;
        }
        // A non-zero index is also sent to Crashlytics as the user identifier. Setting zero clears
        // only the local value.
        private set
        {
            GameService._MemberIdx = value;

            if (value != 0)
            {
                Crashlytics.SetUserIdentifier(value.ToString());
            }
        }
    }

    /// <summary>
    /// Held in memory only, so it is lost on restart, unlike the token and platform kept in
    /// PlayerPrefs.
    /// </summary>
    public static long sessionKey
    {
        get; private set;
    }

    /// <summary>
    /// Set from IS_REVIEW_SERVER on each successful login and reset to false when the reply lacks
    /// it.
    /// </summary>
    private static bool isReviewServer = false;
    public static bool IsReviewServer
    {
        get
        {
            return isReviewServer;
        }
        private set
        {
            isReviewServer = value;
        }
    }

    /// <summary>
    /// False when no token was stored or the token was cleared through the gameToken setter.
    /// </summary>
    public static bool hasGameToken
    {
        get
        {
            return !string.IsNullOrEmpty(gameToken);
        }
    }

    public static string gameToken
    {
        get
        {
            return PlayerPrefs.GetString("Auth/GameToken");
        }
        // Null or empty deletes the key rather than storing a blank string, which makes
        // hasGameToken false.
        private set
        {
            if (string.IsNullOrEmpty(value))
            {
                PlayerPrefs.DeleteKey("Auth/GameToken");
            }
            else
            {
                PlayerPrefs.SetString("Auth/GameToken", value);
            }
        }
    }

    /// <summary>
    /// 자동 인증 비활성화
    /// </summary>
    public static bool activeAutoSignIn
    {
        get
        {
        return false;
        }
        private set
        {
            PlayerPrefs.SetInt("Auth/AutoSignIn", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Unlike LastLoginPlatform, this setter also stores UNKNOWN, which the code uses to mark no
    /// active platform.
    /// </summary>
    public static PlatformType loginPlatform
    {
        get
        {
            return (PlatformType)PlayerPrefs.GetInt("Auth/LoginPlatform", (int)PlatformType.UNKNOWN);
        }
        private set
        {
            PlayerPrefs.SetInt("Auth/LoginPlatform", (int)value);
        }
    }

    /// <summary>
    /// Depends only on the stored platform, not on whether a login is active.
    /// </summary>
    public static bool isGuest
    {
        get
        {
            return loginPlatform == PlatformType.GUEST;
        }
    }

    public static bool isLogin
    {
        get
        {
            return memberIdx != 0;
        }
    }

    public static bool allowGuest
    {
        get
        {
            return CustomSocial.IsSupport(PlatformType.GUEST);
        }
    }

    /// <summary>
    /// A logged-in guest cannot log out, because canLogout excludes the guest platform.
    /// </summary>
    public static bool canLogout
    {
        get
        {
            return isLogin && !isGuest;
        }
    }

    public static bool canWithdraw
    {
        get
        {
            return isLogin;
        }
    }

    /// <summary>
    /// 게임 토큰으로 로그인합니다.
    /// </summary>
    /// <param name="callback">로그인된 후 호출되는 콜백 함수입니다.</param>
    public static void Login(System.Action<MaldivesResult> callback)
    {
        // Without a stored token, the callback gets a client InvalidGameToken error and no request
        // is sent.
        if (!hasGameToken)
        {
            if (callback != null)
            {
                MaldivesResult result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, ClientErrorCode.InvalidGameToken, "invalid game token");
                callback(result);
            }

            return;
        }

        // Pairs the stored token with the stored ID and token of the current loginPlatform.
        LoginParam param = new LoginParam()
        {
            platformInfo = GetPlatformInfo(loginPlatform),
            gameToken = gameToken
        };

        // This path does not call OnRequestBegin. The OnRequestEnd reached through Login(param)
        // then has no effect unless another request opened the waiting item.
        Login(param, callback);
    }

    /// <summary>
    /// 플랫폼으로 로그인 합니다.
    /// </summary>
    /// <param name="platformType">로그인할 플랫폼의 종류</param>
    /// <param name="callback">로그인된 후 호출되는 콜백 함수입니다.</param>
    public static void Login(PlatformType platformType, System.Action<MaldivesResult> callback)
    {
        // Authenticates with the platform SDK first, then logs in to the server with that
        // platform's info.
        ISocialPlatform platform = CustomSocial.Get(platformType);
        if (platform == null)
        {
            OnInvalidPlatform(platformType, callback);
            return;
        }
        // Opens the waiting item, which is closed by OnRequestEnd after the server reply or by
        // OnAuthFail.
        OnRequestBegin();
        LogManager.instance.UserAction(LogBase.ActionName.AUTH);

        activeAutoSignIn = false;

        // A failed authentication clears loginPlatform and ends through OnAuthFail, which signs
        // out and closes the waiting item.
        platform.Authenticate((success, message) =>
        {
            if (success)
            {
                var param = new LoginParam();
                param.platformInfo = platform.GetPlatformInfo();

                // A missing platform ID or token is only reported to Crashlytics. The login
                // request is still sent.
                if (param.platformInfo.isValid == false)
                {
                    string exception_stacktrace = string.Format("No Platform ID: {0}", param.platformInfo.PlatformType);
                    Crashlytics.RecordCustomException("Authenticate Error", exception_stacktrace, string.Empty);
                }
                else if (string.IsNullOrEmpty(param.platformInfo.PlatformToken) == true)
                {
                    string exception_stacktrace = string.Format("No Platform Token: {0}", param.platformInfo.PlatformType);
                    Crashlytics.RecordCustomException("Authenticate Error", exception_stacktrace, string.Empty);
                }

                // 플랫폼으로 로그인하며 시도하므로 토큰은 사용하지 않는다.
                Login(param, result =>
                {
                    // The caller is notified before the Facebook follow-up request is sent.
                    if (callback != null)
                        callback(result);

                    if (platformType == PlatformType.Facebook)
                        Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook();
                });
                // Logged as soon as the login request is sent, before the server has replied.
                LogManager.instance.UserAction(LogBase.ActionName.SIGN_UP, platformType.ToString());
            }
            else
            {
                loginPlatform = PlatformType.UNKNOWN;
                OnAuthFail(platform, message, callback);
            }
        });
    }

    /// <summary>
    /// The one waiting item shared by every request in this class. A null value means no request is
    /// open.
    /// </summary>
    private static WaitResponseItem response;

    /// <summary>
    /// Idempotent, so overlapping requests share one item instead of stacking them.
    /// </summary>
    private static void OnRequestBegin()
    {
        if (response == null)
        {
            response = new WaitResponseItem();
        }
    }

    /// <summary>
    /// Safe to call more than once, since a second call finds null and does nothing.
    /// </summary>
    private static void OnRequestEnd()
    {
        if (response != null)
        {
            response.Dispose();
            response = null;
        }
    }

    /// <summary>
    /// Shared by the token and platform logins: adds device details, sends the param, applies the
    /// reply, then notifies the caller.
    /// </summary>
    private static void Login(LoginParam param, System.Action<MaldivesResult> callback)
    {
        string url = TCServiceAddress.Auth.requestLogin;
        JsonData packet = new JsonData();

        // Must run before serialisation, because the device fields are copied into the packet by
        // the JsonMapper round trip on the next line.
        CompileDeviceInfo(param);
        packet["LOGIN_PARAM"] = JsonMapper.ToObject(JsonMapper.ToJson(param));

        TelteRexController.Instance.SendPacket(url, packet, (result, req, ack) =>
        {
            // OnLogin updates shared state before callback runs, so the caller already sees the
            // new memberIdx and tokens.
            OnLogin(param, result, req, ack);
            if (callback != null)
            {
                callback(result);
            }

            // Closed last, after the caller's callback has run.
            OnRequestEnd();
        });
    }

    /// <summary>
    /// Copies a login reply into the shared state on success, or clears the session and decides
    /// what to keep on failure.
    /// </summary>
    private static void OnLogin(LoginParam param, MaldivesResult result, JsonData req, JsonData ack)
    {
        if (result.isSuccess)
        {
            // Both casts assume the success reply carries SESSION_KEY and MEMBER_IDX.
            sessionKey = (long)ack["SESSION_KEY"];
            memberIdx = (long)ack["MEMBER_IDX"];

            if (ack.ContainsKey("GAME_TOKEN"))
                gameToken = (string)ack["GAME_TOKEN"];
            // A guest token from the server replaces the platform token in param before
            // SetPlatformInfo below stores it, so this order must be kept.
            if (ack.ContainsKey("GUEST_TOKEN"))
                param.platformInfo.PlatformToken = (string)ack["GUEST_TOKEN"];

            if (ack.ContainsKey("IS_REVIEW_SERVER"))
                IsReviewServer = (bool)ack["IS_REVIEW_SERVER"];
            else
                IsReviewServer = false;
            SetPlatformInfo(param.platformInfo);
            // An UNKNOWN platform never overwrites loginPlatform here.
            if (param.platformInfo.PlatformType != PlatformType.UNKNOWN)
            {
                loginPlatform = param.platformInfo.PlatformType;
            }

            CommonUtil.RefreshServerTime(ack);

            TelteRexController.Instance.OnLogin();

            InitNotifications(ack);

            // The profile is set up only when USER_DATA is present. Otherwise the last-login UID
            // and name below come from whatever PCDataManager already holds.
            if (ack.ContainsKey("USER_DATA"))
            {
                ProfileData profile = JsonMapper.ToObject<ProfileData>(ack["USER_DATA"].ToJson());
                PCDataManager.instance.InitProfile(profile);
            }
            MessageManager.SetRefreshTime(ack);

            MaldivesNative.SetXignCodeUserInfo(SystemInfo.deviceUniqueIdentifier);

            // Starts silent sign-in for the other linked platforms once the main login has
            // succeeded.
            AutoSignInSilently();
            MarketingToolManager.instance.UserAction(MarketingBase.ActionName.Login, param.platformInfo.PlatformType.ToString());

            // Stored after the profile setup so the UID and user name match this login. Empty
            // values are skipped by the setters.
            LastLoginMemberIdx = memberIdx.ToString();
            LastLoginUserId = MonoSingleton<PCDataManager>.instance.UID;
            LastLoginUserName = MonoSingleton<PCDataManager>.instance.userName;
            LastLoginPlatform = loginPlatform;
        }
        else
        {
            // Any failure clears the in-memory session, so isLogin turns false.
            sessionKey = 0;
            memberIdx = 0;

            // A rejected token is deleted, so the next token login fails early with
            // InvalidGameToken instead of sending it again.
            if (result.Equals((ExceptionCodes)Player.InvalidGameToken))
            {
                gameToken = null;
            }
            else if (result.Equals((ExceptionCodes)Player.BlockUser))
            {
                // A blocked user keeps the attempted platform as loginPlatform.
                loginPlatform = param.platformInfo.PlatformType;
            }
            else
            {
                // Any other failure forgets the platform and signs out of its SDK so the next
                // attempt starts clean.
                loginPlatform = PlatformType.UNKNOWN;
                var platform = CustomSocial.Get(param.platformInfo.PlatformType);
                if (platform != null)
                {
                    platform.SignOut();
                }
            }
        }
    }

    /// <summary>
    /// Notifications are set up only when the reply includes NOTIFICATION_LIST.
    /// </summary>
    private static void InitNotifications(JsonData ack)
    {
        if (ack.ContainsKey("NOTIFICATION_LIST"))
        {
            var notificationList = JsonMapper.ToObject<List<Evdebex.Notification.NotificationItem>>(ack["NOTIFICATION_LIST"].ToJson());
            MaldivesNotification.Instance.InitNotifications(notificationList);
        }
    }

    /// <summary>
    /// Logs out and restarts the controller.
    /// </summary>
    public static void Logout()
    {
        Logout(true);
    }

    /// <summary>
    /// Platforms waiting for silent sign-in, worked through one at a time by OnAutoSignInSilently.
    /// </summary>
    private static Queue<PlatformType> signinQueues = new Queue<PlatformType>();

    /// <summary>
    /// Queues each platform that has stored link info but is not yet authenticated, then starts the
    /// sign-in chain.
    /// </summary>
    private static void AutoSignInSilently()
    {
        var platformTypes = CustomSocial.PlatformTypes;
        for (int i = 0; i < platformTypes.Length; ++i)
        {
            ISocialPlatform platform = CustomSocial.Get(platformTypes[i]);
            // Skips platforms with no SDK object and those already authenticated.
            if (platform == null || platform.authenticated)
                continue;

            if (!IsLinked(platformTypes[i]))
                continue;

            signinQueues.Enqueue(platformTypes[i]);
        }

        OnAutoSignInSilently();
    }

    /// <summary>
    /// Takes one platform off the queue and authenticates it. The next dequeue happens inside that
    /// callback, so sign-ins run one after another.
    /// </summary>
    private static void OnAutoSignInSilently()
    {
        if(signinQueues == null || signinQueues.Count == 0)
        {
            return;
        }
        PlatformType type = signinQueues.Dequeue();
        ISocialPlatform platform = CustomSocial.Get(type);

        if(platform != null)
        {           
            platform.Authenticate((success, error) =>
            {
                // Continues the chain whether this platform succeeded or failed.
                OnAutoSignInSilently();

                if (type == PlatformType.Facebook && success)
                    Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook();
            });
        }
        else
        {
            // A type with no platform object is skipped straight to the next queued one.
            OnAutoSignInSilently();
        }
    }

    /// <summary>
    /// Sends the server logout only while logged in and does not wait for the reply. Local state is
    /// cleared right away either way.
    /// </summary>
    public static void Logout(bool restart)
    {
        if (isLogin)
        {
            string url = TCServiceAddress.Auth.requestLogout;
            TelteRexController.Instance.SendPacket(url, null, (result, req, ack) =>
            {
            });
        }

        // Signs out of every linked platform and deletes its stored ID and token, so IsLinked
        // reads the empty PlayerPrefs defaults afterwards.
        var platformTypes = CustomSocial.PlatformTypes;
        for (int i = 0; i < platformTypes.Length; ++i)
        {
            if (false == IsLinked(platformTypes[i]))
                continue;

            ISocialPlatform platform = CustomSocial.Get(platformTypes[i]);
            if (platform != null)
            {
                platform.SignOut();
            }
            ResetPlatformInfo(platformTypes[i]);
        }

        // Clears the token and platform from PlayerPrefs and the session from memory. LastLogin*
        // values are left as they are.
        loginPlatform = PlatformType.UNKNOWN;
        gameToken = null;
        activeAutoSignIn = false;
        memberIdx = 0;
        sessionKey = 0;

        if (restart)
        {
            TelteRexController.Instance.Restart();
        }
    }

    /// <summary>
    /// Asks the server to withdraw the account, and only while logged in.
    /// </summary>
    public static void Withdraw()
    {
        if (!canWithdraw)
        {
            return;
        }

        string url = TCServiceAddress.Auth.requestWithdraw;
        TelteRexController.Instance.SendPacket(url, null, (result, req, ack) =>
        {
            if (result.isSuccess)
            {
                string title = StringTable.Instance.GetItem("OptionPopup_Alert_SignOut_Done");
                string content = StringTable.Instance.GetItem("OptionPopup_Alert_SignOut_Done_Desc");
                // After a successful withdrawal, closing the popup calls Logout(), which clears
                // all login state and restarts.
                UIPopupUtil.ShowCommonPopup(title, content, true, Logout);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    /// <summary>
    /// Re-authenticates with the current loginPlatform and sends the same LOGIN_PARAM shape as a
    /// login, but to the cancel-withdraw address.
    /// </summary>
    public static void CancelWithdraw(System.Action<MaldivesResult> callback)
    {
        string url = TCServiceAddress.Auth.requestCancelWithdraw;
        ISocialPlatform platform = CustomSocial.Get(loginPlatform);
        if (platform == null)
        {
            OnInvalidPlatform(loginPlatform, callback);
            return;
        }
        OnRequestBegin();

        platform.Authenticate((success, message) =>
        {
            // The waiting item is closed as soon as authentication returns, so it is not shown
            // during the server request that follows.
            OnRequestEnd();
            if (success)
            {
                var param = new LoginParam();
                param.platformInfo = platform.GetPlatformInfo();
                JsonData packet = new JsonData();

                CompileDeviceInfo(param);
                packet["LOGIN_PARAM"] = JsonMapper.ToObject(JsonMapper.ToJson(param));

                TelteRexController.Instance.SendPacket(url, packet, (result, req, ack) =>
                {
                    if (callback != null)
                        callback(result);
                });
            }
            else
            {
                // On a failed authentication, OnAuthFail calls OnRequestEnd again, which then does
                // nothing.
                loginPlatform = PlatformType.UNKNOWN;
                OnAuthFail(platform, message, callback);
            }
        });
    }

    /// <summary>
    /// Logs out and restarts, then records the new platform.
    /// </summary>
    public static void Change(PlatformType platform)
    {
        // Logout sets loginPlatform to UNKNOWN, so the new value has to be assigned after this
        // call to be the one left stored.
        Logout();
        loginPlatform = platform;
    }

    /// <summary>
    /// Decided only from the stored PlatformInfo, not from the SDK's live authentication state.
    /// </summary>
    public static bool IsLinked(PlatformType linkPlatform)
    {
        PlatformInfo linkedInfo = GetPlatformInfo(linkPlatform);
        return linkedInfo.isValid;
    }

    /// <summary>
    /// Authenticates with another platform and asks the server to link it to the current account.
    /// The callback receives the result and any GetLinkResult.
    /// </summary>
    public static void Link(PlatformType linkPlatform, System.Action<MaldivesResult, GetLinkResult> callback)
    {
        ISocialPlatform platform = CustomSocial.Get(linkPlatform);        
        if (platform == null)
        {
            OnInvalidPlatform(linkPlatform, result =>
            {
                if (callback != null)
                    callback(result, null);
            });
            return;
        }
        OnRequestBegin();

        platform.Authenticate((success, message) =>
        {
            if (success)
            {
                JsonData packet = new JsonData();

                string url = TCServiceAddress.Auth.requestLink;

                var platformInfo = platform.GetPlatformInfo();
                // Sends only the platform info, not device details as the login path does.
                packet["PLATFORM_INFO"] = JsonMapper.ToObject(JsonMapper.ToJson(platformInfo));
                TelteRexController.Instance.SendPacket(url, packet, (result, req, ack) =>
                {
                    GetLinkResult link = null;
                    // Failure replies are also checked for GET_LINK_RESULT, so link may be set
                    // even when result is an error.
                    if (ack.ContainsKey("GET_LINK_RESULT"))
                        link = JsonMapper.ToObject<GetLinkResult>(ack["GET_LINK_RESULT"].ToJson());

                    if (link == null)
                    {
                        // With no GET_LINK_RESULT the result becomes client error 20004, so the
                        // success branch below never dereferences a null link.
                        result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, 20004, "Get Link Result 정보가 없습니다.");
                    }
                    else
                    {
                        // 복구 계정 판별
                        bool isRestore = (link.platformLinkType == PlatformLinkType.NEW);
                        // Example: linking the default platform and getting link type NEW turns
                        // the result into a RestorePlayerInformation server error, which the
                        // caller handles as a restore case.
                        bool isDefaultPlatform = (CustomSocial.DefaultPlatform == linkPlatform);
                        if (isRestore && isDefaultPlatform)
                        {
                            result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.SERVER, Player.RestorePlayerInformation);
                        }
                    }

                    if (result.isSuccess)
                    {
                        // Link info is saved only for LINKED. Other link types leave local state
                        // unchanged.
                        if (link.platformLinkType == PlatformLinkType.LINKED)
                        {
                            SetPlatformInfo(platformInfo);
                            // For a guest, linking also switches the active platform and deletes
                            // the game token, so the next login goes through the linked platform.
                            if (loginPlatform == PlatformType.GUEST)    // 게스트의 경우에만 token을 교체해줘야함
                            {
                                loginPlatform = linkPlatform;
                                LastLoginPlatform = linkPlatform;
                                gameToken = null;
                            }
                        }
                    }
                    else
                    {
                        // Any failure signs out of the platform that was just authenticated.
                        platform.SignOut();
                    }

                    if (callback != null)
                        callback(result, link);

                    // The waiting item stays open until the server reply has been handled.
                    OnRequestEnd();
                });

                // Sent right after the link request, without waiting for the server reply.
                if (linkPlatform == PlatformType.Facebook)
                    Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook();
            }
            else
            {
                // OnAuthFail signs out, reports AuthenticateFailed and closes the waiting item
                // opened above.
                OnAuthFail(platform, message, result =>
                {
                    if (callback != null)
                        callback(result, null);
                });
            }
        });
    }

    /// <summary>
    /// Keys use the numeric enum value. An enum value of 3 with "ID" gives
    /// "Auth/PlatformInfo/3/ID".
    /// </summary>
    private static string GetKeyName(PlatformType type, string category)
    {
        string format = "Auth/PlatformInfo/{0}/{1}";
        return string.Format(format, (int)type, category);
    }

    /// <summary>
    /// Stores the ID and token under the platform's numeric key. An empty token overwrites any
    /// earlier one.
    /// </summary>
    private static void SetPlatformInfo(PlatformInfo info)
    {
        PlayerPrefs.SetString(GetKeyName(info.PlatformType, "ID"), info.PlatformId);
        PlayerPrefs.SetString(GetKeyName(info.PlatformType, "Token"), info.PlatformToken);
    }

    /// <summary>
    /// 지정한 플랫폼의 기존 저장된 정보를 반환합니다.
    /// </summary>
    /// <param name="type">플랫폼 kind</param>
    /// <returns>기존 저장된 정보</returns>
    public static PlatformInfo GetPlatformInfo(PlatformType type)
    {
        // For UNKNOWN, PlayerPrefs is not read and ID and token keep the PlatformInfo defaults.
        // For other types, a missing key yields an empty string.
        PlatformInfo info = new PlatformInfo();
        info.PlatformType = type;
        if (type != PlatformType.UNKNOWN)
        {
            info.PlatformId = PlayerPrefs.GetString(GetKeyName(type, "ID"));
            info.PlatformToken = PlayerPrefs.GetString(GetKeyName(type, "Token"));
        }

        return info;
    }

    /// <summary>
    /// Deletes both keys, so later reads return empty strings.
    /// </summary>
    private static void ResetPlatformInfo(PlatformType type)
    {
        PlayerPrefs.DeleteKey(GetKeyName(type, "ID"));
        PlayerPrefs.DeleteKey(GetKeyName(type, "Token"));
    }

    /// <summary>
    /// Fills the device and locale fields of param in place before it is serialised for login or
    /// cancel-withdraw.
    /// </summary>
    private static void CompileDeviceInfo(LoginParam param)
    {
        param.AdvertID = MaldivesNative.GetAdvertisingId();
        param.DeviceModelName = SystemInfo.deviceModel;
        param.deviceToken = MaldivesNotification.Instance.NotificationDeviceID;
        param.GameVersion = BuildVersion.Version;
        param.Language = EnumUtil<LangId>.Instance.GetEnumString(MaldivesLocale.userLanguage);
        param.Nation = MaldivesNative.GetCountryCode();
        param.OSVersion = SystemInfo.operatingSystem;
        param.TimeZone = (short)CommonUtil.GetTimezone();
        param.OS = OSType.UNKNOWN;
        param.PurchaseMarket = MarketType.APPLE;
        param.apnsToken = "";
    }

    /// <summary>
    /// Clears only the in-memory session. The stored token and platform remain, so a token login
    /// can still follow.
    /// </summary>
    public static void OnReset()
    {
        GameService.memberIdx = 0;
        GameService.sessionKey = 0;
    }

    /// <summary>
    /// Copies the current profile name into the stored last-login name. An empty name is ignored by
    /// the setter.
    /// </summary>
    public static void InvalidateLastLoginUserName()
    {
        GameService.LastLoginUserName = MonoSingleton<PCDataManager>.instance.userName;
    }

    #region Events

    /// <summary>
    /// Reports InvalidPlatform when no SDK object exists. It is called before any OnRequestBegin,
    /// so there is no waiting item to close.
    /// </summary>
    private static void OnInvalidPlatform(PlatformType platform, System.Action<MaldivesResult> callback)
    {
        if (callback != null)
        {
            MaldivesResult result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, ClientErrorCode.InvalidPlatform, "null platform");
            callback(result);
        }
    }

    /// <summary>
    /// Common failure path after a failed platform authentication: sign out, report
    /// AuthenticateFailed with the SDK's message, then close the waiting item.
    /// </summary>
    private static void OnAuthFail(ISocialPlatform platform, string message, System.Action<MaldivesResult> callback)
    {
        if (platform != null)
        {
            platform.SignOut();
        }

        if (callback != null)
        {
            MaldivesResult result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, ClientErrorCode.AuthenticateFailed, message);
            callback(result);
        }

        // Placed last so the waiting item stays up until the caller has been told about the
        // failure.
        OnRequestEnd();
    }

    #endregion
}
