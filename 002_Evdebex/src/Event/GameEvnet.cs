/*
 * Describes game events as result rows that also carry JsonAttrib names. GameEvent holds columns 1
 * to 6, which are common to every event, plus nation include and exclude lists. GameEventAttend
 * extends it with attendance progress, the reward item for reaching a day count, and the mail
 * settings used to deliver it.
 */
namespace Evdebex.Event
{
    using TelteRex.LitJson;
    using Evdebex.Database;
    using System;
    using System.Collections.Generic;

    [DatabaseResult]
    public class GameEvent
    {
        // 이벤트 고유식별번호 인덱스
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "EVENT_UID")]
        public int event_uid { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "EXPOSURE_ORDER")]
        public int exposure_order { get; set; }

        //이벤트 타입 출석 : "ATTEND"
        [DatabaseColumn(3)]
        [JsonAttrib(Name = "EVENT_TYPE")]
        public string event_type;

        [DatabaseColumn(4)]
        [JsonAttrib(Name = "EVENT_TITLE")]
        public string event_title;

        [DatabaseColumn(5)]
        [JsonAttrib(Name = "START_DATE")]
        public DateTime start_date { get; set; }

        [DatabaseColumn(6)]
        [JsonAttrib(Name = "END_DATE")]
        public DateTime end_date { get; set; }

        /// <summary>
        /// The nation lists carry no DatabaseColumn ordinal, so they are not tied to a result
        /// column and stay null unless assigned.
        /// </summary>
        [JsonAttrib(Name = "NATION_INCLUDE")]
        public List<string> nation_include { get; set; }

        [JsonAttrib(Name = "NATION_EXCLUDE")]
        public List<string> nation_exclude { get; set; }

    }

    [DatabaseResult]
    public class GameEventAttend : GameEvent
    {        
        //오늘 출석체크가 완료되었는지 여부
        [DatabaseColumn(10)]
        [JsonAttrib(Name = "CONDITION")]
        public string condition { get; set; }

        //현재까지 출석한 일수
        [DatabaseColumn(11)]
        [JsonAttrib(Name = "COMPLETE_DAY_COUNT")]
        public int complete_day_count { get; set; }

        //특정 일수 채울 경우 제공 아이템
        [DatabaseColumn(12)]
        [JsonAttrib(Name = "COMPLETE_DAY_ITEM_TYPE")]
        public string complete_day_item_type { get; set; }

        [DatabaseColumn(13)]
        [JsonAttrib(Name = "COMPLETE_DAY_ITEM_ID")]
        public int complete_day_item_id { get; set; }

        [DatabaseColumn(14)]
        [JsonAttrib(Name = "COMPLETE_DAY_ITEM_VALUE")]
        public int complete_day_item_value { get; set; }

        //우편함 타입, 기간
        [DatabaseColumn(15)]
        [JsonAttrib(Name = "MAIL_SUB_TYPE")]
        public int mail_sub_type { get; set; }

        /// <summary>
        /// image_url has no column ordinal, so mail_period below takes 16 right after
        /// mail_sub_type's 15.
        /// </summary>
        [JsonAttrib(Name = "IMAGE_URL")]
        public string image_url { get; set; }        

        [DatabaseColumn(16)]
        [JsonAttrib(Name = "MAIL_PERIOD")]
        public int mail_period { get; set; }


        /// <summary>
        /// With no column ordinal, the per-day list stays null until other code assigns it.
        /// </summary>
        [JsonAttrib(Name = "ATTEND_EVENT_DAYS")]
        public List<GameEventAttendDay> attend_event_days { get; set; }
    }
}
