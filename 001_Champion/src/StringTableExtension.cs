/*
 * Turns game enums, numeric IDs, rank strings and time spans into localized display text by
 * building string-table keys and resolving them through the StringTable.Instance singleton. Most
 * members are extension methods on StringTable, but none reads the receiver; every lookup goes to
 * the singleton, so `table` only provides the call syntax. Keys are usually assembled from an
 * enum's ToString() or from a key field of a SkillTable or ContentsUnlockTable record, then passed
 * to GetItem for plain text or Format when the template takes values. Unmapped cases fall back to
 * an empty string or an error marker, depending on the method. The only shared state is the static
 * stringIDs dictionary that the TimeSpan ToString overload refills on every call.
 */
using Evdebex.Common;
using Evdebex.ContentsUnlock;
using Evdebex.Friend;
using Evdebex.GameItem;
using Evdebex.MatchRound;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// StringTable 관련 Extends시 사용
/// [ERROR] 는 %s를 사용하는 곳에는 사용하면 안된다.
/// </summary>
public static class StringTableExtension
{
    /// <summary>
    /// Standard .NET numeric format "n0": group separators and no decimals, so 12345.6 becomes
    /// "12,346" under an en-US culture.
    /// </summary>
    public static readonly string NumberFormat = "n0";

    #region Stat
    /// <summary>
    /// 스텟명 얻기
    /// </summary>
    public static string GetStatName(this StringTable table, StatType type)
    {
        // The key is built from the enum member name, so StatType.POWER looks up
        // "Common_StatsName_POWER"; renaming an enum member changes the key it resolves.
        return StringTable.Instance.GetItem(string.Format("Common_StatsName_{0}", type.ToString()));
    }

    /// <summary>
    /// Same key as GetStatName with a "_DOWN" suffix, e.g. "Common_StatsName_Defence_DOWN".
    /// </summary>
    public static string GetNPCStatDownName(this StringTable table, StatType type)
    {
        return StringTable.Instance.GetItem(string.Format("Common_StatsName_{0}_DOWN", type.ToString()));
    }

    /// <summary>
    /// 다양한 스텟표현 얻기
    /// </summary>
    public static string GetStatExpressWayName(this StringTable table, StatType type, int value)
    {
        // Each stat type has its own template, and the raw value is its argument, so each type
        // decides how its number is written.
        return StringTable.Instance.Format(string.Format("Common_StatsValue_ExpressWay_{0}", type.ToString()), value);
    }

    /// <summary>
    /// 다양한 스텟표현 얻기 - Extra 성향
    /// </summary>
    public static string GetStatExtraName(this StringTable table, StatType type, int value)
    {
        // Two-stage formatting: the per-type value text from GetStatExpressWayName is built first,
        // then inserted as the only argument of a fixed colour template.
        return StringTable.Instance.Format("Scene_Profile_StatsTap_Stats_StatsValue_GlovesMirroredColor", StringTable.Instance.GetStatExpressWayName(type, value));
    }

    /// <summary>
    /// 스텟 성장을 통해 증가하는 표현 얻기
    /// </summary>
    public static string GetStatGrowthGuideName(this StringTable table, StatType type, int value)
    {
        return StringTable.Instance.Format(string.Format("Popup_DirectTraining_StatsValue_GrowthGuide_{0}", type.ToString()), value);
    }

    /// <summary>
    /// 스텟 획득 연출용 문구 얻기
    /// </summary>
    public static string GetStatDescName(this StringTable table, StatType type)
    {
        // The description is resolved from "Common_StatsDes_{type}" and then wrapped in the
        // speech-bubble colour template.
        return StringTable.Instance.Format("Popup_DirectTraining_SpeechBubble_StatsDesc_Color", StringTable.Instance.GetItem(string.Format("Common_StatsDes_{0}", type.ToString())));
    }

    /// <summary>
    /// 스텟 카테고리 문구 얻기
    /// </summary>
    public static string GetStatCategory(this StringTable table, StatType type)
    {
        // Base, Up and Down variants share one category label, and the category keys (RESIST,
        // COMBINATION, HEALTH) differ from the enum names, so each case is listed instead of built
        // from ToString().
        switch (type)
        {
            case StatType.POWER:
            case StatType.PowerUp:
            case StatType.PowerDown:
                return StringTable.Instance.GetItem("Common_StatsCategory_POWER");
            case StatType.Defence:
            case StatType.DefenceUp:
            case StatType.DefenceDown:
                return StringTable.Instance.GetItem("Common_StatsCategory_RESIST");
            case StatType.Heart:
            case StatType.HeartUp:
            case StatType.HeartDown:
                return StringTable.Instance.GetItem("Common_StatsCategory_COMBINATION");
            case StatType.Critical:
            case StatType.CriticalUp:
            case StatType.CriticalDown:
                return StringTable.Instance.GetItem("Common_StatsCategory_CRITICAL");
            case StatType.SPEED:
            case StatType.SpeedUp:
            case StatType.SpeedDown:
                return StringTable.Instance.GetItem("Common_StatsCategory_SPEED");
            case StatType.HP:
            case StatType.MaxHP:
                return StringTable.Instance.GetItem("Common_StatsCategory_HEALTH");
        }
        // Any stat type not listed above has no category and yields an empty string.
        return string.Empty;
    }

    /// <summary>
    /// 공격타입 이름 얻기
    /// </summary>
    public static string GetAttackName(this StringTable table, AttackType type)
    {
        // Jab, Hook and Uppercut get their own names; every other AttackType value shows the
        // shared "All" label.
        switch (type)
        {
            case AttackType.Jab:
                return StringTable.Instance.GetItem("Common_Jab_Name");
            case AttackType.Hook:
                return StringTable.Instance.GetItem("Common_Hook_Name");
            case AttackType.Uppercut:
                return StringTable.Instance.GetItem("Common_Uppercut_Name");
            default:
                return StringTable.Instance.GetItem("Common_All_Name");
        }
    }

    /// <summary>
    /// 공격타입 이름 얻기
    /// </summary>
    public static string GetAttackName(this StringTable table, SkillAttackType type)
    {
        // Same keys as the AttackType overload; both overloads need changing together if the name
        // keys change.
        switch (type)
        {
            case SkillAttackType.Jab:
                return StringTable.Instance.GetItem("Common_Jab_Name");
            case SkillAttackType.Hook:
                return StringTable.Instance.GetItem("Common_Hook_Name");
            case SkillAttackType.Uppercut:
                return StringTable.Instance.GetItem("Common_Uppercut_Name");
            default:
                return StringTable.Instance.GetItem("Common_All_Name");
        }
    }

    /// <summary>
    /// 여러 타입의 스텟이름 얻기
    /// </summary>
    public static string GetStatsName(this StringTable table, params StatType[] types)
    {
        // The separator goes only between items: (POWER, SPEED) gives "<power name>, <speed
        // name>", one type gives just its name, and an empty array gives an empty string.
        string result = string.Empty;
        for (int i = 0; i < types.Length; ++i)
        {
            result += GetStatName(table, types[i]);
            if (i < types.Length - 1)
            {
                result += ", ";
            }
        }

        return result;
    }
    #endregion Stat

    #region Skill
    /// <summary>
    /// 스킬명 얻기
    /// </summary>
    public static string GetSkillName(this StringTable table, int skill_id)
    {
        // The skill record's Name field holds a string-table key, not display text, so it is
        // resolved again through GetItem.
        return StringTable.Instance.GetItem(SkillTable.Instance.GetSkillItemData(skill_id).Name);
    }

    /// <summary>
    /// 스킬 설명 얻기
    /// </summary>
    public static string GetSkillDesc(this StringTable table, int skill_id)
    {
        // SkillDescID is likewise a key that is resolved through the string table.
        return StringTable.Instance.GetItem(SkillTable.Instance.GetSkillItemData(skill_id).SkillDescID);
    }

    public static string GetSkillAbilityName(this StringTable table, SkillAbilityItemData ability)
    {
        // Ability_Title is a key; its text is wrapped in the skill-ability title colour template.
        return StringTable.Instance.Format("Popup_SkillInfo_SkillAbilityTitle_Color", StringTable.Instance.GetItem(ability.Ability_Title));
    }

    public static string GetSkillAbilityGloveDesc(this StringTable table, SkillAbilityType type, string value)
    {
        // Only the two mega-punch ability types have glove text, and value is inserted as the
        // caller formatted it; other types return an empty string.
        switch (type)
        {
            case SkillAbilityType.SpecialDamageDownDealy:
                return StringTable.Instance.Format("Popup_GlovesInfo_MegaPunch_TimeValue", value);
            case SkillAbilityType.SpecialDamageKnockBack:
                return StringTable.Instance.Format("Popup_GlovesInfo_MegaPunch_DamageValue", value);
        }

        return string.Empty;
    }
    #endregion Skill

    #region Money
    /// <summary>
    /// 재화 별칭 표기
    /// </summary>
    public static string GetMoneyName(this StringTable table, eMoneyType moneyType)
    {
        // Only Gold and Star have labels; any other money type returns the literal "[ERROR]",
        // which GetReplyString treats like a missing value.
        switch (moneyType)
        {
            case eMoneyType.Gold:
                return StringTable.Instance.GetItem("Popup_IAP_Button_Gold");
            case eMoneyType.Star:
                return StringTable.Instance.GetItem("Popup_IAP_Button_Star");
            default:
                return "[ERROR]";
        }
    }
    #endregion Money

    #region Glove
    /// <summary>
    /// 장갑 레벨 이름 얻기
    /// </summary>
    public static string GetGloveLevelName(this StringTable table, GearItem gearItem, int level)
    {
        // A level at or above the gear's current maximum shows the Max label: with a maximum of
        // 10, level 10 or 12 shows Max, and level 9 formats "Common_GlovesIcon_Lv" with 9.
        if (CommonLogicFunc.GetGearCurMaxUpgradeLevel(gearItem) <= level)
        {
            return StringTable.Instance.GetItem("Common_GlovesIcon_LvMax");
        }
        return StringTable.Instance.Format("Common_GlovesIcon_Lv", level);
    }
    #endregion Glove

    #region Attack
    /// <summary>
    /// 공격 버튼 카테고리 얻기
    /// </summary>
    public static string GetAttackCategoryName(this StringTable table, SkillControlType type)
    {
        // Uses the same name keys as GetAttackName, but unmapped control types return "[ERROR]"
        // instead of the "All" label.
        switch (type)
        {
            case SkillControlType.HOOK:
                return StringTable.Instance.GetItem("Common_Hook_Name");
            case SkillControlType.JAB:
                return StringTable.Instance.GetItem("Common_Jab_Name");
            case SkillControlType.UPPERCUT:
                return StringTable.Instance.GetItem("Common_Uppercut_Name");
            default:
                return "[ERROR]";
        }
    }
    #endregion Attack

    /// <summary>
    /// stringID와 값
    /// </summary>
    private static readonly Dictionary<string, int> stringIDs = new Dictionary<string, int>();

    #region Time
    /// <summary>How many units ToString(TimeSpan, length) writes: MININUTE shows the largest one only ("3 minutes").</summary>
    public static class TimeFormat
    {
        public const int MININUTE = 1;
    }

    /// <summary>
    /// 시간 표현, 3단계 까지 문구 출력
    /// </summary>
    public static string ToString(this System.TimeSpan t, int length)
    {
        // This path uses string.Format directly on the raw template, so that template must hold a
        // {0} placeholder. A span above zero but under one second has all four components zero, so
        // the loop below writes nothing and the result is empty.
        if (t.TotalSeconds == 0)
        {
            return string.Format(StringTable.Instance.GetItem("Common_TimeExpressWay_Second"), 0);
        }

        // Every call overwrites all four keys, so no value from an earlier call reaches the
        // output. The loop writes units in the dictionary's enumeration order; the keys are
        // inserted day to second on the first call and only overwritten afterwards.
        stringIDs["Common_TimeExpressWay_Day"] = t.Days;
        stringIDs["Common_TimeExpressWay_Hour"] = t.Hours;
        stringIDs["Common_TimeExpressWay_Minute"] = t.Minutes;
        stringIDs["Common_TimeExpressWay_Second"] = t.Seconds;

        StringBuilder tempStr = new StringBuilder();
        // Zero units are skipped, not printed: 1 day, 0 hours, 5 minutes, 7 seconds with length 2
        // gives the day text, a space, then the minute text.
        foreach (var pair in stringIDs.Where(id => id.Value != 0))
        {
            tempStr.Append(StringTable.Instance.Format(pair.Key, pair.Value));
            // length counts the units still allowed, and the break comes before the separator. A
            // length of 0 or less never reaches zero here, so every non-zero unit is written.
            if (--length == 0)
            {
                break;
            }
            tempStr.Append(" ");
        }

        return tempStr.ToString();
    }

    /// <summary>
    /// 시간 표현, 2단계 까지 문구 출력
    /// </summary>
    [System.Obsolete("TimeSpan.ToString(2) 를 사용하세요")]
    public static string GetDoubleRemainTimeString(this StringTable table, System.TimeSpan t)
    {
        // Writes the largest non-zero unit plus the next smaller one, and drops the second part
        // when that next unit is zero even if smaller units are not: 1 day, 0 hours, 30 minutes
        // gives only the day text.
        if (t.Days > 0)
        {
            if (t.Hours == 0)
            {
                return StringTable.Instance.Format("Common_TimeExpressWay_Day", t.Days);
            }

            // Both unit strings are formatted first and then combined by the two-unit template,
            // e.g. 2 hours 15 minutes fills it with the hour text and the minute text.
            return StringTable.Instance.Format("Common_RemainTimeExpressWay_TwoUnit",
                StringTable.Instance.Format("Common_TimeExpressWay_Day", t.Days),
                StringTable.Instance.Format("Common_TimeExpressWay_Hour", t.Hours));
        }

        if (t.Hours > 0)
        {
            if (t.Minutes == 0)
            {
                return StringTable.Instance.Format("Common_TimeExpressWay_Hour", t.Hours);
            }

            return StringTable.Instance.Format("Common_RemainTimeExpressWay_TwoUnit",
                StringTable.Instance.Format("Common_TimeExpressWay_Hour", t.Hours),
                StringTable.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes));
        }

        if (t.Minutes > 0)
        {
            if (t.Seconds == 0)
            {
                return StringTable.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes);
            }

            return StringTable.Instance.Format("Common_RemainTimeExpressWay_TwoUnit",
                StringTable.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes),
                StringTable.Instance.Format("Common_TimeExpressWay_Second", t.Seconds));
        }

        // Under one minute only seconds remain. Mathf.Max clamps negatives: -90 seconds fails
        // every check above and shows 0 seconds.
        return StringTable.Instance.Format("Common_TimeExpressWay_Second", Mathf.Max(0, t.Seconds));
    }

    /// <summary>
    /// 시간 표현
    /// </summary>
    public static string GetRemainTimeString(this StringTable table, System.TimeSpan t)
    {
        // Only the largest non-zero unit is shown and the rest is truncated, not rounded: 1 day 23
        // hours gives the 1-day text.
        if (t.Days > 0)
        {
            return StringTable.Instance.Format("Common_TimeExpressWay_Day", t.Days);
        }

        if (t.Hours > 0)
        {
            return StringTable.Instance.Format("Common_TimeExpressWay_Hour", t.Hours);
        }

        if (t.Minutes > 0)
        {
            return StringTable.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes);
        }

        if (t.Seconds > 0)
        {
            return StringTable.Instance.Format("Common_TimeExpressWay_Second", t.Seconds);
        }

        // Zero and negative spans show 0 seconds through the Format overload that also takes a
        // LangId, given its default value.
        return StringTable.Instance.Format("Common_TimeExpressWay_Second", default(LangId), 0);
    }
    #endregion Time

    #region Ranking
    /// <summary>
    /// 랭킹 표현
    /// </summary>
    public static string GetRankingString(this StringTable table, string ranking)
    {
        // The teen endings are tested first because 11, 12 and 13 take "th" though they end in 1,
        // 2 or 3: "111" gives th, "21" gives st, "102" gives nd.
        if (ranking.EndsWith("11") || ranking.EndsWith("12") || ranking.EndsWith("13"))
        {
            return StringTable.Instance.Format("Common_RankExpressWay_th", ranking);
        }
        if (ranking.EndsWith("1"))
        {
            return StringTable.Instance.Format("Common_RankExpressWay_st", ranking);
        }
        if (ranking.EndsWith("2"))
        {
            return StringTable.Instance.Format("Common_RankExpressWay_nd", ranking);
        }
        if (ranking.EndsWith("3"))
        {
            return StringTable.Instance.Format("Common_RankExpressWay_rd", ranking);
        }

        // Other last digits, an empty string and non-numeric text all fall through to "th".
        return StringTable.Instance.Format("Common_RankExpressWay_th", ranking);
    }
    #endregion Ranking

    #region Reply
    /// <summary>
    /// 답글 없으면 빈칸 표시
    /// </summary>
    public static string GetReplyString(this string reply, string colorKey = null)
    {
        // Extension on string: null, empty, or exactly "[ERROR]" (ordinal, case-sensitive) is
        // replaced by the blank-field placeholder.
        if (string.IsNullOrEmpty(reply) || reply.Equals("[ERROR]"))
        {
            reply = StringTable.Instance.GetItem("Scene_Profile_Textfield_Blank");
        }

        // colorKey is a template key that receives the text as its argument; without one the text
        // is returned as is.
        if (colorKey == null) return reply;

        return StringTable.Instance.Format(colorKey, reply);
    }
    #endregion Reply

    /// <summary>
    /// 스킬 산단위별 이름
    /// </summary>
    public static string GetSkillTypeName(this StringTable table, SkillType skillType)
    {
        return StringTable.Instance.GetItem(string.Format("Common_SkillType_{0}", skillType.ToString()));
    }

    #region StringTable 출력 방식 변경
    /// <summary>
    /// 스탯 타입별로 스트링을 따로 리턴시킴
    /// </summary>
    public static string GetGloveStatTypeValue(this StringTable table, string stat)
    {
        // stat is a raw string appended to the key, not an enum, so callers must pass the exact
        // suffix the table uses.
        return StringTable.Instance.GetItem(string.Format("Common_GlovesStatsValue_ExpressWay_{0}", stat));
    }

    public static string GetGloveStatDownTypeValue(this StringTable table, string stat)
    {
        return StringTable.Instance.GetItem(string.Format("Common_GlovesStatsValue_ExpressWay_{0}_DOWN", stat));
    }

    public static string GetCostumeOptionTypeValue(this StringTable table, string stat)
    {
        return StringTable.Instance.GetItem(string.Format("Common_CostumetatsValue_ExpressWay_{0}", stat));
    }

    public static string GetCostumeOptionName(this StringTable table, string typeID)
    {
        return StringTable.Instance.GetItem(string.Format("Common_CostumeOptionDesc_{0}", typeID));
    }

    /// <summary>
    /// Not an extension method: finds the unlock record by the game type's name and resolves its
    /// StringID, or returns an empty string when there is no record.
    /// </summary>
    public static string GetContentsUnlockString(GameType type)
    {
        var data = ContentsUnlockTable.Instance.GetUnlockData(type.ToString());
        if (data == null) return string.Empty;

        return StringTable.Instance.GetItem(data.StringID);
    }

    public static string GetContentsUnlockStringFromNPCID(this int npcID)
    {
        // Extension on int: the same lookup by NPC id, with the same empty-string result when no
        // record exists.
        var data = ContentsUnlockTable.Instance.GetUnlockData(npcID);
        if (data == null) return string.Empty;

        return StringTable.Instance.GetItem(data.StringID);
    }

    public static string GetCostumeSetRarityColor(int rarity)
    {
        // The rarity number picks the key, e.g. 3 reads "Common_CostumeGradeColor_3"; an empty
        // lookup returns "[ERROR]".
        var color = StringTable.Instance.GetItem(string.Format("Common_CostumeGradeColor_{0}", rarity));
        if (string.IsNullOrEmpty(color))
            return "[ERROR]";

        return color;
    }

    public static string GetCostumeSetRairity(int costumeRairity)
    {
        // Same pattern for the grade name, but the fallback is "[Error]", which GetReplyString's
        // case-sensitive marker check does not match.
        var color = StringTable.Instance.GetItem(string.Format("Common_CostumeGrade_{0}", costumeRairity));
        if (string.IsNullOrEmpty(color))
            return "[Error]";

        return color;
    }


    /// <summary>
    /// 배틀 타입 별칭 가져오기
    /// </summary>
    public static string GetMatchTypeString(Evdebex.MatchRound.MatchType matchType)
    {
        // NONE yields an empty string with no parentheses; other modes come back wrapped, e.g.
        // "(<mode name>)".
        if (MatchType.NONE.Equals(matchType)) return string.Empty;

        var stringId = string.Format("Common_GameModeName_{0}", matchType.ToString());
        return string.Format("({0})", StringTable.Instance.GetItem(stringId));
    }

    /// <summary>
    /// 우편 내용 텍스트 얻기
    /// </summary>
    public static string GetSendPointMailString(FriendProfileData friend)
    {
        string desc = string.Empty;
        // The order sets precedence: a friend in the rest state gets the rest-state text even when
        // messages are blocked, so the blocked text applies only to friends not in that state.
        if (FriendService.IsRestStateFriend(friend))
        {
            desc = "Popup_RestFriendPresentSend_Desc";
        }
        else if (FriendService.GetMessageBlocked(friend))
        {
            desc = "Popup_FriendPointSend_MessageOff_Desc";
        }
        else
        {
            desc = "Popup_FriendPointSend_Desc";
        }
        // desc holds a string-table key and is resolved once, after the branches.
        return StringTable.Instance.GetItem(desc);
    }
    #endregion
}
