/*
 * Serves configuration values loaded from an XML-backed table, each looked up by a string key,
 * with typed getters that fall back to a fixed default when a key is absent. Build copies each
 * loaded row into a static dictionary keyed by ItemKey, and all lookups go through FindOne against
 * that dictionary. Because the dictionary and the schedule list are static, they are shared by
 * every instance, and Release must clear them before another Build or every key will be reported
 * as a duplicate. Build also derives a small list of periodic schedules from three of the loaded
 * values. GetSchedule, GetScheduleStartTime and GetScheduleRemainTime turn a timestamp into a
 * cycle number, a cycle start or the seconds left in the current cycle.
 */
using System.Collections.Generic;
using Evdebex.Xml;
using System;
using Evdebex.Rewards;
using Evdebex.MatchRound;
using Evdebex.Scheduler;
using Evdebex.DataUtil;
using Evdebex.GameItem;

namespace Evdebex.GameCustomData
{
  public class GameCustomTable : BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>
  {
    /// <summary>
    /// Static, so one dictionary backs every instance; it is filled only by Build and emptied only
    /// by Release.
    /// </summary>
    private static Dictionary<string, GameCustomData> _CustomDataDic = new Dictionary<string, GameCustomData>();
    /// <summary>
    /// Hands out the live dictionary itself, so callers that change it change what every getter
    /// sees.
    /// </summary>
    public static Dictionary<string, GameCustomData> CustomData
    {
      get { return GameCustomTable._CustomDataDic; }
    }

    /// <summary>
    /// Indexed by (int)eScheduleType in the GetSchedule family, so enum values must match the
    /// positions Build fills (0, 1, 2); any other value throws ArgumentOutOfRangeException, as does
    /// any call made before Build has run.
    /// </summary>
    public static List<ScheduleInfo> schedule_list = new List<ScheduleInfo>();

    /// <summary>
    /// One periodic schedule: the moment cycle 1 begins and the cycle length in seconds, since the
    /// schedule methods divide TotalSeconds by Term.
    /// </summary>
    public class ScheduleInfo
    {
      public DateTime StartTime { get; set; }
      public int Term { get; set; }
    }

    /// <summary>
    /// Registers every container row by ItemKey, then rebuilds the schedule list; returns false
    /// with the reason appended to message on the first bad row.
    /// </summary>
    protected override bool Build(ref string message, GameCustomContainer container, bool checkValidity)
    {
      // items는 container에서 다시 구조복사하지 않고 동일한 것을 사용한다
      foreach (var item in container.items)
      {
        // A key already present fails the whole build. Rows added before it stay in the dictionary
        // and the schedule list is left as it was, so a failed build leaves partial state until
        // Release.
        if (_CustomDataDic.ContainsKey(item.ItemKey))
        {
          message += string.Format("Build Failed : {0}\n", this.XmlFileName);
          message += string.Format("  [Cause: Vipiv:{0} is Duplicate!]\n", item.ItemKey);
          return false;
        }

        // Add would also throw on a null ItemKey; the catch turns that into a failure message
        // instead of an exception.
        try
        {
          _CustomDataDic.Add(item.ItemKey, item);
        }
        catch (Exception ex)
        {
          message += string.Format("Build Failed : {0}\n", this.XmlFileName);
          message += string.Format("  [Cause: {0}]\n", ex);
          return false;
        }
      }

      // Must run after the loop, because the getters below read their values through FindOne from
      // the dictionary just filled.
      GameCustomTable.schedule_list.Clear();

      // Placeholder so the next two entries sit at positions 1 and 2; its StartTime is
      // DateTime.MinValue and its Term is 0, so using position 0 with the schedule methods divides
      // by zero.
      GameCustomTable.schedule_list.Add(new ScheduleInfo() { });
      // If either key is missing, StartTime falls back to DateTime.MinValue and Term to 0, and the
      // schedule methods would then throw DivideByZeroException.
      GameCustomTable.schedule_list.Add(new ScheduleInfo() { StartTime = GetClanDonateIndexBaseDatetime(), Term = GetClanDonateenTerm() });
      GameCustomTable.schedule_list.Add(new ScheduleInfo() { StartTime = GetClanDonateSeasonIndxBaseDatetime(), Term = GetClanDonateSeasonEndTerm() });

      message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
      return true;
    }

    /// <summary>
    /// Returns null when the key is absent rather than throwing; a null itemKey still throws,
    /// because Dictionary rejects null keys.
    /// </summary>
    public GameCustomData FindOne(string itemKey)
    {
      GameCustomData data = null;

      CustomData.TryGetValue(itemKey, out data);

      return data;
    }

    /// <summary>
    /// Returns null on a missing key, unlike the per-key string getters below, which return
    /// string.Empty.
    /// </summary>
    public string GetStringValue(string itemKey)
    {
      var data = FindOne(itemKey);

      string result = null;
      if (data != null)
      {
        result = data.GetString();
      }

      return result;
    }

    /// <summary>
    /// Returns 0 for a missing key, so callers cannot tell a missing key from a stored zero.
    /// </summary>
    public int GetIntValue(string itemKey)
    {
      var data = FindOne(itemKey);

      int result = 0;
      if (data != null)
      {
        result = data.GetInt();
      }

      return result;
    }

    /// <summary>
    /// Builds the key with string.Format only when parameters are given. For example,
    /// ("TC_ARCADE_EXP_RATE_{0}", 3) looks up "TC_ARCADE_EXP_RATE_3". With no parameters the prefix
    /// is used verbatim, braces included.
    /// </summary>
    public GameCustomData FindOne(string prefix, params object[] parameters)
    {
      string itemKey = "";
      if (parameters == null || parameters.Length == 0)
      {
        itemKey = prefix;
      }
      else
      {
        itemKey = string.Format(prefix, parameters);
      }

      return FindOne(itemKey);
    }

    /// <summary>
    /// Multiplier getters like this default to 1.0 so that a missing key leaves whatever they scale
    /// unchanged.
    /// </summary>
    public float GetAlbaGoldRate()
    {
      float result = 1.0f;

      var item = FindOne("TC_ALBA_GOLD_RATE");
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    /// <summary>
    /// Required before rebuilding, since Build treats any key already in the static dictionary as a
    /// duplicate.
    /// </summary>
    public override void Release()
    {
      items.Clear();
      if (_CustomDataDic != null)
      {
        _CustomDataDic.Clear();
      }
    }

    /// <summary>
    /// The key is suffixed with the NPC id, so each NPC can have its own rate; an NPC without a row
    /// gets 1.0.
    /// </summary>
    public float GetArcadeGoldRate(int npc_id)
    {
      float result = 1.0f;

      var item = FindOne("TC_ARCADE_GOLD_RATE_{0}", npc_id);
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    public float GetChampionLeagueGoldRate()
    {
      float result = 1.0f;

      var item = FindOne("TC_CHAMPION_LEAGUE_GOLD_RATE");
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    public float GetArcadeExpRate(int npc_id)
    {
      float result = 1.0f;

      var item = FindOne("TC_ARCADE_EXP_RATE_{0}", npc_id);
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    public float GetChampionLeagueExpRate()
    {
      float result = 1.0f;

      var item = FindOne("TC_CHAMPION_LEAGUE_EXP_RATE");
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    /// <summary>
    /// Boolean switches like this default to false, so the feature stays off unless the table turns
    /// it on.
    /// </summary>
    public bool GetArcadeMatchStaminaFree()
    {
      bool result = false;

      var item = FindOne("TC_STAMINA_FREE_ARCADE_MATCH");
      if (item != null)
      {
        result = item.GetBool();
      }

      return result;
    }

    public bool GetChampionLeagueStaminaFree()
    {
      bool result = false;

      var item = FindOne("TC_STAMINA_FREE_CHAMPION_LEAGUE");
      if (item != null)
      {
        result = item.GetBool();
      }

      return result;
    }

    public bool GetRevengeMatchStaminaFree()
    {
      bool result = false;

      var item = FindOne("TC_STAMINA_FREE_REVENGE_MATCH");
      if (item != null)
      {
        result = item.GetBool();
      }

      return result;
    }

    public bool GetRankerMatchStaminaFree()
    {
      bool result = false;

      var item = FindOne("TC_STAMINA_FREE_RANKER_MATCH");
      if (item != null)
      {
        result = item.GetBool();
      }

      return result;
    }
    
    public float GetSkillUpgradeTimeRate(int skill_id)
    {
      float result = 1.0f;

      var item = FindOne("TC_SKILL_UPGRADE_TIME_RATE_{0}", skill_id);
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    public float GetTrainigTimeRate(int coach_id)
    {
      float result = 1.0f;

      var item = FindOne("TC_TRAINING_TIME_RATE_{0}", coach_id);
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    /// <summary>
    /// Unlike the rate getters, this defaults to 0 because it is a discount, so a missing row means
    /// no discount.
    /// </summary>
    public float GetCoachEmployDiscountRate(int coach_id)
    {
      float result = 0f;

      var item = FindOne("TC_COACH_EMPLOY_DISCOUNT_RATE_{0}", coach_id);
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    public float GetAlbaTimeRate()
    {
      float result = 1.0f;

      var item = FindOne("TC_ALBA_TIME_RATE");
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    /// <summary>
    /// The key combines the upper-cased name of mainOptionType with the rarity value, so each
    /// option-and-rarity pair has its own row. A null gloveItemData throws NullReferenceException
    /// before any lookup.
    /// </summary>
    public float GetGloveUpgradeExpRate(GearItemData gloveItemData)
    {
      float result = 1.0f;

      var item = FindOne("TC_GLOVE_UPGRADE_EXP_RATE_{0}_{1}", gloveItemData.mainOptionType.ToString().ToUpper(), gloveItemData.rarity);
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    public float GetGlovePerfectUpgradeRate(GearItemData gloveItemData)
    {
      float result = 1.0f;

      var item = FindOne("TC_GLOVE_PERFECT_UPGRADE_RATE_{0}_{1}", gloveItemData.mainOptionType.ToString().ToUpper(), gloveItemData.rarity);
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    /// <summary>
    /// The URL getters return string.Empty rather than null when the key is missing.
    /// </summary>
    public string GetGoldShopInfoUrl()
    {
      string result = string.Empty;

      var item = FindOne("TC_GOLDSHOP_INFO_URL");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public string GetDiamondShopInfoUrl()
    {
      string result = string.Empty;

      var item = FindOne("TC_DIAMONDSHOP_INFO_URL");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public string GetConsumeShopInfoUrl()
    {
      string result = string.Empty;

      var item = FindOne("TC_CONSUMESHOP_INFO_URL");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public string GetGloveShopInfoUrl()
    {
      string result = string.Empty;

      var item = FindOne("TC_GLOVESHOP_INFO_URL");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public string GetCostumeShopInfoUrl()
    {
      string result = string.Empty;

      var item = FindOne("TC_COSTUMESHOP_INFO_URL");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public string GetSystemMessageUrl()
    {
      string result = string.Empty;

      var item = FindOne("TC_SYSTEM_MESSAGE_URL");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    /// <summary>
    /// Goes through GetStringValue, so a missing key yields null here, while GetIos7ReviewUrl
    /// yields string.Empty.
    /// </summary>
    public string GetAndroidReviewUrl()
    {
      return GetStringValue("_MD_REVIEW_URL_ANDROID");
    }

    public string GetIosReviewUrl()
    {
      return GetStringValue("_MD_REVIEW_URL_IOS");
    }

    public string GetIos7ReviewUrl()
    {
      string result = string.Empty;

      var item = FindOne("_MD_REVIEW_URL_IOS7");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }


    public string GetGachaUrl(int gachaIdx)
    {
      string result = string.Empty;

      var item = FindOne("GACHA_URL_{0}", gachaIdx);
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public int GetFriendPointGachaAvailableCount()
    {
      int result = 0;

      var item = FindOne("TC_FRIEND_POINT_GACHA_AVAILABLE_COUNT");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    /// <summary>
    /// Reads the same key as GetWeekIndexBaseDateTimeToLong, once through GetDateTime and once
    /// through GetLong; a missing key gives DateTime.MinValue.
    /// </summary>
    public DateTime GetWeekIndexBaseDateTime()
    {
      DateTime result = new DateTime();

      var item = FindOne("_MD_WEEK_INDEX_BASE_DATETIME");
      if (item != null)
      {
        result = item.GetDateTime();
      }

      return result;
    }


    public long GetWeekIndexBaseDateTimeToLong()
    {
      long result = 0;

      var item = FindOne("_MD_WEEK_INDEX_BASE_DATETIME");
      if (item != null)
      {
        result = item.GetLong();
      }

      return result;
    }

    /// <summary>
    /// One-based week number since the base. For example, 10 days after the base gives 864000 /
    /// 604800 + 1 = 2.43, truncated to week 2. A missing key gives a base of TickToDateTime(0).
    /// Three days before the base gives -0.43 + 1 = 0.57, which the cast truncates toward zero to
    /// 0.
    /// </summary>
    public int GetCurWeekIndex()
    {
      DateTime baseTime = DataUtils.TickToDateTime(GetWeekIndexBaseDateTimeToLong());
      // 604800 is the number of seconds in seven days, so the quotient counts whole weeks elapsed.
      double baseSecond = (DateTime.UtcNow - baseTime).TotalSeconds / 604800d + 1d;   // 전체 주차

      return (int)baseSecond;
    }

    /// <summary>
    /// True only when both the start and end keys exist and the current UTC time lies strictly
    /// between them; a time equal to either bound returns false.
    /// </summary>
    public bool CheckNewUserReward()
    {
      var start = FindOne("_GRANDOPEN_NEWUSER_REWARD_STARTDATE");
      if (start != null)
      {
        var end = FindOne("_GRANDOPEN_NEWUSER_REWARD_ENDDATE");
        if (end != null)
        {
          // Both stored values are read as longs and converted with DataUtils.TickToDateTime
          // before they are compared with UtcNow.
          if (DateTime.UtcNow > DataUtils.TickToDateTime(start.GetLong()) &&
              DateTime.UtcNow < DataUtils.TickToDateTime(end.GetLong()))
          {
            return true;
          }
        }
      }

      return false;
    }


    /// <summary>
    /// Returns a zero TimeSpan when the key is missing, while GetApChargeTermToLong returns its own
    /// nonzero default for the same missing key.
    /// </summary>
    public TimeSpan GetApChargeTerm()
    {
      TimeSpan result = new TimeSpan();

      var item = FindOne("_MD_AP_CHARGE_TERM");
      if (item != null)
      {
        result = item.GetTimeSpan();
      }

      return result;
    }

    /// <summary>
    /// Its fallback literal differs from the zero default of GetApChargeTerm, so the two getters
    /// disagree when the row is absent.
    /// </summary>
    public long GetApChargeTermToLong()
    {
      long result = 36000000000;

      var item = FindOne("_MD_AP_CHARGE_TERM");
      if (item != null)
      {
        result = item.GetLong();
      }

      return result;
    }

    public TimeSpan GetFriendInviteTerm()
    {
      TimeSpan result = new TimeSpan();

      var item = FindOne("_MD_GAME_FRIEND_INVITE_TERM");
      if (item != null)
      {
        result = item.GetTimeSpan();
      }

      return result;
    }

    public TimeSpan GetResetUserTermStandard()
    {
      TimeSpan result = new TimeSpan();

      var item = FindOne("_MD_REST_USER_TERM_STANDARD");
      if (item != null)
      {
        result = item.GetTimeSpan();
      }

      return result;
    }

    /// <summary>
    /// Same pairing as the AP charge term: the TimeSpan getter defaults to zero, and this long
    /// getter defaults to the literal below.
    /// </summary>
    public long GetResetUserTermStandardToLong()
    {
      long result = 3456000000000L;

      var item = FindOne("_MD_REST_USER_TERM_STANDARD");
      if (item != null)
      {
        result = item.GetLong();
      }

      return result;
    }


    public int GetTodayInviteLimit()
    {
      int result = 0;

      var item = FindOne("_MD_TODAY_INVITE_LIMIT");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetMailDownloadMaxPeriod()
    {
      int result = 0;

      var item = FindOne("_MD_MAIL_DOWNLOAD_MAX_PERIOD");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public string GetGachaIdxTable()
    {
      string result = string.Empty;

      var item = FindOne("TC_GachaIdxTable");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }


    public bool GetApChargeMaxLimit()
    {
      bool result = false;

      var item = FindOne("_MD_AP_CHARGE_MAX_LIMIT_TRUE");
      if (item != null)
      {
        result = item.GetBool();
      }

      return result;
    }

    public TimeSpan GetMemberReJoinPeriod()
    {
      TimeSpan result = new TimeSpan();

      var item = FindOne("_MD_MEMBER_REJOIN_PERIOD");
      if (item != null)
      {
        result = item.GetTimeSpan();
      }

      return result;
    }


    /// <summary>
    /// Reads the same "GACHA_URL_{0}" key as GetGachaUrl, so both return the same value for a given
    /// index.
    /// </summary>
    public string GetGachaIdxTable(int gachaIdx)
    {
      string result = string.Empty;

      var item = FindOne("GACHA_URL_{0}", gachaIdx);
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }


    public int GetFriendPointGachaId()
    {
      int result = 0;

      var item = FindOne("TC_FRIEND_POINT_GACHA_ID");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }


    public TimeSpan GetGameResetFriendGiftApTerm()
    {
      TimeSpan result = new TimeSpan();

      var item = FindOne("_MD_GAME_REST_FRIEND_GIFT_AP_TERM");
      if (item != null)
      {
        result = item.GetTimeSpan();
      }

      return result;
    }

    public int GetResetFriendPointRewardId()
    {
      int result = 0;

      var item = FindOne("TC_REST_FRIEND_POINT_REWARD_ID");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public string GetResetFriendPointRewardType()
    {
      string result = string.Empty;

      var item = FindOne("TC_REST_FRIEND_POINT_REWARD_TYPE");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public int GetResetFriendPointRewardValue()
    {
      int result = 0;

      var item = FindOne("TC_REST_FRIEND_POINT_REWARD_VALUE");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public TimeSpan GetGameFriendGiftApTerm()
    {
      TimeSpan result = new TimeSpan();

      var item = FindOne("_MD_GAME_FRIEND_GIFT_AP_TERM");
      if (item != null)
      {
        result = item.GetTimeSpan();
      }

      return result;
    }

    public int GetFriendPointRewardWithMail()
    {
      int result = 0;

      var item = FindOne("TC_FRIEND_POINT_REWARD_WITH_MAIL");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetFriendPointReward()
    {
      int result = 0;

      var item = FindOne("TC_FRIEND_POINT_REWARD");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    /// <summary>
    /// timeZone is an offset in minutes added to UtcNow. The window is the configured start and end
    /// offsets applied to that shifted date, with both ends inclusive. Example: offset 540 at 15:30
    /// UTC gives 00:30 on the next day, which is inside a 00:00 to 06:00 window.
    /// </summary>
    public bool isMidnightTime(int timeZone)
    {
      try
      {
        DateTime curTime = DateTime.UtcNow.AddMinutes(timeZone);
        // Uses the indexer rather than FindOne, so a missing key throws KeyNotFoundException; the
        // catch below turns that, and any other exception, into false.
        TimeSpan midnightStartTime = CustomData["TC_MIDNIGHT_START_TIME"].GetTimeSpan();
        TimeSpan midnightEndTime = CustomData["TC_MIDNIGHT_END_TIME"].GetTimeSpan();
        DateTime startTime = new DateTime(curTime.Year, curTime.Month, curTime.Day) + midnightStartTime;
        DateTime endTime = new DateTime(curTime.Year, curTime.Month, curTime.Day) + midnightEndTime;
        if (curTime >= startTime && curTime <= endTime)
        {
          return true;
        }
        return false;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Same inclusive window test as the offset overload, but applied to the caller's time as
    /// given, with no shift.
    /// </summary>
    public bool isMidnightTime(DateTime targetTime)
    {
      try
      {
        TimeSpan midnightStartTime = CustomData["TC_MIDNIGHT_START_TIME"].GetTimeSpan();
        TimeSpan midnightEndTime = CustomData["TC_MIDNIGHT_END_TIME"].GetTimeSpan();
        DateTime startTime = new DateTime(targetTime.Year, targetTime.Month, targetTime.Day) + midnightStartTime;
        DateTime endTime = new DateTime(targetTime.Year, targetTime.Month, targetTime.Day) + midnightEndTime;
        if (targetTime >= startTime && targetTime <= endTime)
        {
          return true;
        }
        return false;
      }
      catch
      {
        return false;
      }
    }

    public TimeSpan GetDataResetTerm()
    {
      TimeSpan result = new TimeSpan();

      var item = FindOne("_MD_DATA_RESET_TERM");
      if (item != null)
      {
        result = item.GetTimeSpan();
      }

      return result;
    }

    /// <summary>
    /// Fallback literal for a missing key, used in place of the zero TimeSpan default of
    /// GetDataResetTerm.
    /// </summary>
    public long GetDataResetTermToLong()
    {
      long result = 540000000000L;

      var item = FindOne("_MD_DATA_RESET_TERM");
      if (item != null)
      {
        result = item.GetLong();
      }

      return result;
    }


    public string GetMatchEventBotIDs()
    {
      string result = "";

      var item = FindOne("TC_CHAMPION_LEAGUE_EVENT_NPC");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    /// <summary>
    /// Defaults to -1 rather than 0, so callers can tell a missing row from a configured zero.
    /// </summary>
    public int GetMatchEventTriggerCount()
    {
      int result = -1;

      var item = FindOne("TC_CHAMPION_LEAGUE_EVENT_TRIGGER_COUNT");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetSystemMessageRefreshSecs()
    {
      int result = 60; //std_min

      var item = FindOne("TC_SYSTEM_MESSAGE_REFRESH_SECS");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public string GetOneStoreAppId()
    {
      string result = string.Empty;

      var item = FindOne("_MD_ONE_STORE_APP_ID");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public int GetClanChatRefreshSecs()
    {
      int result = 60; //std_min

      var item = FindOne("TC_CLAN_CHAT_REFRESH_SECS");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetClanWarMaxAttackCount()
    {
      int result = 3; // 공격횟수 3회

      var item = FindOne("TC_CLAN_WAR_MAX_ATTACK_COUNT");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetClanTopRankingMaxRank()
    {
      int result = 50;

      var item = FindOne("TC_CLAN_TOP_RANKiNG_MAX_RANK");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetClan1RoundDownScore()
    {
      int result = 1; // 1라운드다운 승리시 1이 승점 +

      var item = FindOne("TC_CLAN_1ROUND_DOWN_SCORE");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetClanPerfectKoWithFirstDownScore()
    {
      int result = 1;

      var item = FindOne("TC_CLAN_PERFECT_KO_WITH_FIRST_DOWN_SCORE");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetClanPlayerWinScore()
    {
      int result = 1;

      var item = FindOne("TC_CLAN_PLAYER_WIN_SCORE");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetClanWarBattleBonusType()
    {
      int result = 1; // 보너스 획득 방식

      var item = FindOne("TC_CLAN_WAR_BATTLE_BONUS_TYPE");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }


    public int GetClanTopRankingMaxDivision()
    {
      int result = 3;

      var item = FindOne("TC_CLAN_TOP_RANKiNG_MAX_DIVISION");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int FriendMaxMemberCount()
    {
      int result = 1;

      var item = FindOne("_MD_FRIEND_MAX_MEMBER_COUNT");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int FriendAwaiterMaxMemberCount()
    {
      int result = 1;

      var item = FindOne("_MD_AWAITER_MAX_MEMBER_COUNT");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int FriendReCommandMaxMemberCount()
    {
      int result = 1;

      var item = FindOne("_MD_RECOMMAND_MAX_MEMBER_COUNT");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int FriendRefreshSecond()
    {
      int result = 60; //std_sec

      var item = FindOne("_MD_FRIEND_REFRESH_SECOND");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetTopRankingMaxRank()
    {
      int result = 50;

      var item = FindOne("TC_TOP_RANKiNG_MAX_RANK");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetTopRankingMaxDivision()
    {
      int result = 50;

      var item = FindOne("TC_TOP_RANKiNG_MAX_DIVISION");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetRankerMatchPointUseMax()
    {
      int result = 50;

      var item = FindOne("TC_RANKER_MATCH_POINT_USE_MAX");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetRankerMatchChargeProductID()
    {
      int result = 50;

      var item = FindOne("TC_RANKER_MATCH_POINT_CHARGE_PRODUCT_ID");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetRankerMatchPointDailyCharge()
    {
      int result = 3;

      var item = FindOne("TC_RANKER_MATCH_POINT_DAILY_CHARGE");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    /// <summary>
    /// Formatting an enum through string.Format uses the member name, not its numeric value, so the
    /// rows must be named after the MatchType members.
    /// </summary>
    public int GetCostumeSetExp(MatchType type)
    {
      int result = 1;

      var item = FindOne("TC_COSTUME_SET_EXP_{0}", type);
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetCrackerReportReplayExpireDay()
    {
      int result = 5;  //기본값 5일
      var item = FindOne("TC_CRACKER_REPORT_REPLAY_EXPIRE_DAY");
      if (item != null)
      {
        result = item.GetInt();
      }
      return result;
    }

    /// <summary>
    /// The byte mode is formatted into the key before the lookup, so FindOne(string) is called
    /// directly; mode 2 reads "TC_CLAN_WAR_READY_MINUTE_MODE_2". The getters from here on return 0
    /// for a missing key.
    /// </summary>
    public int GetClanWarReadyMinute(byte mode)
    {
      var item = FindOne(string.Format("TC_CLAN_WAR_READY_MINUTE_MODE_{0}", mode));
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetClanWarPlayMinute(byte mode)
    {
      var item = FindOne(string.Format("TC_CLAN_WAR_PLAY_MINUTE_MODE_{0}", mode));
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetClanWarMatchingBlackGold(byte mode)
    {
      var item = FindOne(string.Format("TC_CLAN_WAR_MATCHING_BLACK_GOLD_MODE_{0}", mode));
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetClanWarCancelBlackGold(byte mode)
    {
      var item = FindOne(string.Format("TC_CLAN_WAR_CANCEL_BLACK_GOLD_MODE_{0}", mode));
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetClanWarMemberCount(byte mode)
    {
      var item = FindOne(string.Format("TC_CLAN_WAR_MEMBER_COUNT_MODE_{0}", mode));
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetClanWarAvgStatMemberCount(byte mode)
    {
      var item = FindOne(string.Format("TC_CLAN_WAR_AVG_STAT_MEMBER_COUNT_MODE_{0}", mode));
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }
    public int GetClanWarChainBonusValue()
    {
      var item = FindOne("TC_CLAN_WAR_CHAIN_BONUS_VALUE");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }


    public int GetClanWarDivisionMaxClanCount()
    {
      var item = FindOne("TC_CLAN_WAR_DIVISION_MAX_CLAN_COUNT");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    /// <summary>
    /// Parses a "start~end" pair of TimeSpan strings into two UTC times on today's date. For
    /// example, "09:00~10:30" gives today at 09:00 and today at 10:30. Returns null when the key is
    /// missing or has no '~'; parts after the second are ignored.
    /// </summary>
    public List<DateTime> GetClanStampAttendTime()
    {
      var item = FindOne("TC_CLAN_STAMP_ATTEND_TIME");
      if (item == null)
      {
        return null;
      }

      List<DateTime> result = new List<DateTime>();
      string[] timeText = item.GetString().Split('~');
      if (timeText.Length < 2)
      {
        return null;
      }

      DateTime today = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day);
      // TimeSpan.Parse throws FormatException on malformed text, and nothing here catches it.
      result.Add(today.Add(TimeSpan.Parse(timeText[0])));
      result.Add(today.Add(TimeSpan.Parse(timeText[1])));
      return result;
    }

    public int GetClanStampExpireHour()
    {
      var item = FindOne("TC_CLAN_STAMP_EXPIRE_HOUR");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }



    public int GetSpiritSendMyReward()
    {
      var item = FindOne("CLAN_SPIRIT_SEND_MY_REWARD");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetSpiritSendTargetReward()
    {
      var item = FindOne("CLAN_SPIRIT_SEND_TARGET_REWARD");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetSpiritSendCoolTime()
    {
      var item = FindOne("CLAN_SPIRIT_SEND_COOL_TIME");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    /// <summary>
    /// The double and float getters in this part default to 0, not 1.0, so a missing row zeroes
    /// whatever they scale.
    /// </summary>
    public double GetGloveToBlackGoldRate()
    {
      var item = FindOne("TC_CLAN_GLOVE_TO_BLACK_GOLD");
      if (item != null)
      {
        return item.GetDouble();
      }

      return 0;
    }
    

    public int GetClanJoinHistoryKeepHour()
    {
      var item = FindOne("CLAN_JOIN_HISTORY_KEEP_HOUR");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetStampAttendExp()
    {
      var item = FindOne("CLAN_STAMP_ATTEND_EXP");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public int GetClanStampAttendSpiritGold()
    {
      var item = FindOne("CLAN_STAMP_ATTEND_SPIRIT_GOLD");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public double GetClanGamePlayExp()
    {
      var item = FindOne("CLAN_GAME_PLAY_EXP");
      if (item != null)
      {
        return item.GetDouble();
      }
      return 0;
    }

    public double GetBlackGoldIncomeExp()
    {
      var item = FindOne("CLAN_BLACK_GOLD_INCOME_EXP");
      if (item != null)
      {
        return item.GetDouble();
      }
      return 0;
    }

    public double GetClanGloveDonateExp()
    {
      var item = FindOne("CLAN_GLOVE_DONATE_EXP");
      if (item != null)
      {
        return item.GetDouble();
      }
      return 0;
    }

    public float GetClanBuyBlackGoldToExp()
    {
      var item = FindOne("TC_CLAN_BUY_BLACK_GOLD_TO_EXP");
      if (item != null)
      {
        return item.GetFloat();
      }
      return 0;
    }

    public int GetClanWarWinpointMax()
    {
      var item = FindOne("TC_CLAN_WAR_WIN_POINT_MAX");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public bool GetClanWarIsActive()
    {
      var item = FindOne("TC_CLAN_WAR_IS_ACTIVE");
      if (item != null)
      {
        return item.GetBool();
      }
      return false;
    }

    public bool UseReplayVideo()
    {
      bool result = false;

      var item = FindOne("TC_USE_REPLAY_VIDEO");
      if (item != null)
      {
        result = item.GetBool();
      }

      return result;
    }

    public DateTime GetClanWeekIndexBaseDateTime()
    {
      DateTime result = new DateTime();

      var item = FindOne("TC_CLAN_WAR_START_DATE");
      if (item != null)
      {
        result = item.GetDateTime();
      }

      return result;
    }

    public int GetClanWarMinPlayTime(byte mode)
    {
      var item = FindOne(string.Format("TC_CLAN_WAR_MIN_PLAY_TIME_MODE_{0}", mode));
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public float GetClanAlbaGoldRate()
    {
      float result = 1.0f;

      var item = FindOne("TC_CLAN_ALBA_BLACK_GOLD_RATE");
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    public float GetClanAlbaTimeRate()
    {
      float result = 1.0f;

      var item = FindOne("TC_CLAN_ALBA_TIME_RATE");
      if (item != null)
      {
        result = item.GetFloat();
      }

      return result;
    }

    public int GetChampionLeagueEventDailyMax()
    {
      var item = FindOne("TC_CHAMPION_LEAGUE_EVENT_DAILY_MAX");
      if (item != null)
      {
        return item.GetInt();
      }
      return 0;
    }

    public double GetGloveOptionChangeCashRate()
    {
      var item = FindOne("TC_GLOVE_OPTION_CHANGE_CASH");
      if (item != null)
      {
        return item.GetDouble();
      }

      return 0;
    }

    public double GetGloveOptionChangeTicketRate()
    {
      var item = FindOne("TC_GLOVE_OPTION_CHANGE_TICKET");
      if (item != null)
      {
        return item.GetDouble();
      }

      return 0;
    }

    /// <summary>
    /// Defaults to true, so the check stays on unless the table explicitly disables it;
    /// IsSearchBoxerByDB follows the same pattern.
    /// </summary>
    public bool GlobalGuestTokenCheck()
    {
      var item = FindOne("TC_GLOBAL_GUEST_TOKEN_CHECK");
      if (item != null)
      {
        return item.GetBool();
      }

      return true;
    }

    public int GetSearchBoxerPoolLevelGap()
    {
      var item = FindOne("TC_SEARCH_BOXER_POOL_LEVEL_GAP");
      if (item != null)
      {
        return item.GetInt();
      }

      return 0;
    }

    public bool IsSearchBoxerByDB()
    {
      var item = FindOne("TC_SEARCH_BOXER_BY_DB");
      if (item != null)
      {
        return item.GetBool();
      }

      return true;
    }

    public int GetReplayExpireHour()
    {
      int result = 72;

      var item = FindOne("TC_REPLAY_VIDEO_EXPIRE_HOUR");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public string GetSupportLanguages()
    {
      var item = FindOne("SUPPORT_LANGUAGES");
      if (item != null)
      {
        return item.GetString();
      }

      return string.Empty;
    }

    public int GetMemberInitAP()
    {
      int result = 0;

      var item = FindOne("_MD_MEMBER_INIT_AP");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetMemberInitCash()
    {
      int result = 0;

      var item = FindOne("_MD_MEMBER_INIT_CASH");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetMemberInitGold()
    {
      int result = 0;

      var item = FindOne("_MD_MEMBER_INIT_GOLD");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetMailDownloadTPMaxCount()
    {
      int result = 0;

      var item = FindOne("_MD_MAIL_TP_DOWNLOAD_MAX_COUNT");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    /// <summary>
    /// Reads the cost type through GetStringValue, so a missing key passes null to
    /// RewardTypes.IsCash.
    /// </summary>
    public bool GetClanCreateCostCashType()
    {
      return RewardTypes.IsCash(GetStringValue("BS_CLAN_CREATE_COST_TYPE"));
    }

    public string GetClanCreateCostCashTypeString()
    {
      string result = string.Empty;

      var item = FindOne("BS_CLAN_CREATE_COST_TYPE");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public int GetClanCreateCost()
    {
      int result = 0;

      var item = FindOne("BS_CLAN_CREATE_COST");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetClanMemberMaxCount()
    {
      int result = 0;

      var item = FindOne("BS_CLAN_MEMBER_COUNT_MAX");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public bool GetClanChangeNameCostCashType()
    {
      return RewardTypes.IsCash(GetStringValue("BS_CLAN_CLANNAME_CHANGE_COST_TYPE"));
    }

    public string GetClanChangeNameCostCashTypeString()
    {
      string result = string.Empty;

      var item = FindOne("BS_CLAN_CLANNAME_CHANGE_COST_TYPE");
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }

    public int GetClanChangeNameCost()
    {
      int result = 0;

      var item = FindOne("BS_CLAN_CLANNAME_CHANGE_COST");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    public int GetClanTojoinStarpointMaxValue()
    {
      int result = 0;

      var item = FindOne("BS_CLAN_TOJOIN_STARPOINT_MAX_VALUE");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    /// <summary>
    /// Any value other than exactly "G" counts as cash, including empty text; only a missing key
    /// yields false. This differs from the other cost-type getters, which use RewardTypes.IsCash.
    /// </summary>
    public bool GetClanChangeMarkCostCashType()
    {
      bool result = false;

      var item = FindOne("BS_CLAN_MARK_CHANGE_COST_TYPE");
      if (item != null)
      {
        result = (item.GetString().CompareTo("G") == 0) ? false : true;
      }

      return result;
    }

    public int GetClanChangeMarkCost()
    {
      int result = 0;

      var item = FindOne("BS_CLAN_MARK_CHANGE_COST");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    /// <summary>
    /// Feeds the StartTime of schedule position 1 during Build; the value is copied into
    /// schedule_list then and is not re-read on later calls.
    /// </summary>
    public System.DateTime GetClanDonateIndexBaseDatetime()
    {
      System.DateTime result = new System.DateTime();

      var item = FindOne("BS_CLAN_DONATE_INDEX_BASE_DATETIME");
      if (item != null)
      {
        result = item.GetDateTime();
      }

      return result;
    }

    /// <summary>
    /// Supplies the Term, in seconds, of schedule position 1; a missing key leaves 0, which makes
    /// the schedule methods divide by zero.
    /// </summary>
    public int GetClanDonateenTerm()
    {
      int result = 0;

      var item = FindOne("BS_CLAN_DONATEEND_TERM");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }

    /// <summary>
    /// Feeds the StartTime of schedule position 2 during Build.
    /// </summary>
    public System.DateTime GetClanDonateSeasonIndxBaseDatetime()
    {
      System.DateTime result = new System.DateTime();

      var item = FindOne("BS_CLAN_DONATESEASON_INDEX_BASE_DATETIME");
      if (item != null)
      {
        result = item.GetDateTime();
      }

      return result;
    }

    public int GetClanDonateSeasonEndTerm()
    {
      int result = 0;

      var item = FindOne("BS_CLAN_DONATESEASONEND_TERM");
      if (item != null)
      {
        result = item.GetInt();
      }

      return result;
    }



    /// <summary>
    /// Returns a one-based cycle number. Example: StartTime at 00:00 with Term 86400, at 03:00 two
    /// days later: 183600 / 86400 = 2, plus 1 gives cycle 3. Before StartTime it returns false with
    /// count 0. The long quotient is narrowed to int.
    /// </summary>
    public bool GetSchedule(DateTime currentTime, eScheduleType type, out int count)
    {
      count = 0;

      var schedule = schedule_list[(int)type];
      if (currentTime < schedule.StartTime)
      {
        return false;
      }

      // TotalSeconds is truncated to whole seconds before the integer division, so a fraction of a
      // second never starts a new cycle early.
      count = (int)((long)(currentTime - schedule.StartTime).TotalSeconds / schedule.Term) + 1;
      return true;
    }

    /// <summary>
    /// Same calculation as the int overload, but keeps the full long result.
    /// </summary>
    public bool GetSchedule(DateTime currentTime, eScheduleType type, out long count)
    {
      count = 0;

      var schedule = schedule_list[(int)type];
      if (currentTime < schedule.StartTime)
      {
        return false;
      }

      count = ((long)(currentTime - schedule.StartTime).TotalSeconds / schedule.Term) + 1;
      return true;
    }

    /// <summary>
    /// Finds the start of the cycle containing currentTime by subtracting the seconds already spent
    /// in it. Example: Term 3600, StartTime 00:00, currentTime 05:20:15.7: the elapsed 19215 s %
    /// 3600 = 1215 s, which lands on 05:00:00.7.
    /// </summary>
    public bool GetScheduleStartTime(DateTime currentTime, eScheduleType type, out DateTime startTime)
    {
      startTime = new DateTime();
      var schedule = schedule_list[(int)type];

      if (currentTime < schedule.StartTime)
      {
        return false;
      }

      long diffTime = ((long)(currentTime - schedule.StartTime).TotalSeconds % schedule.Term);
      startTime = currentTime.AddSeconds(-1 * diffTime);
      // Rebuilding from whole components drops the leftover fraction of a second (05:00:00.7
      // becomes 05:00:00) and also resets the DateTime Kind to Unspecified.
      startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, startTime.Hour, startTime.Minute, startTime.Second);
      return true;
    }

    /// <summary>
    /// Seconds until the current cycle ends; in the 3600 s example above, 3600 - 1215 = 2385.
    /// Exactly on a boundary the remainder is 0, so the result is a full Term, never 0.
    /// </summary>
    public bool GetScheduleRemainTime(DateTime currentTime, eScheduleType type, out long remainTime)
    {
      remainTime = 0;
      var schedule = schedule_list[(int)type];

      if (currentTime < schedule.StartTime)
      {
        return false;
      }
      long diffTime = ((long)(currentTime - schedule.StartTime).TotalSeconds % schedule.Term);
      remainTime = schedule.Term - diffTime;
      return true;
    }

    /// <summary>
    /// Goes through the shared Instance and ignores the bool result, so before the clan donation
    /// start time it returns 0 instead of a cycle number.
    /// </summary>
    public long GetCycleCount()
    {
      long count;
      GameCustomTable.Instance.GetSchedule(DateTime.UtcNow, eScheduleType.ClanDonation, out count);
      return count;
    }

    /// <summary>
    /// Seconds from currentTime to the next midnight on its calendar. For example, 22:30:00 gives
    /// 5400. At exactly midnight the result is a full 86400, because the target is always the
    /// following day.
    /// </summary>
    public long GetNextDailyReward(DateTime currentTime)
    {
      DateTime nextTime = currentTime.AddDays(1);
      nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, 0, 0, 0);
      return (long)(nextTime - currentTime).TotalSeconds;
    }

    /// <summary>
    /// Defaults to false, so in-game errors are not ignored unless the table enables it.
    /// </summary>
    public bool IsIgnoringIngameError()
    {
      var item = FindOne("IGNORE_INGAME_ERROR");
      if (item != null)
      {
        return item.GetBool();
      }

      return false;
    }

    /// <summary>
    /// Returns string.Empty when no banner row exists.
    /// </summary>
    public string GetCostumeCRMImage()
    {
      var item = FindOne("BANNER_COSTUME_SEASON_SHOP_LINKED");
      string result = string.Empty;
      if (item != null)
      {
        result = item.GetString();
      }

      return result;
    }
  }
}
