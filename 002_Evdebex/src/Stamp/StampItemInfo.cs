using System;
using System.Collections.Generic;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Rewards;
using Evdebex.GameAuth;

namespace Evdebex.Stamp
{
    /// <summary>
    /// Adds to a reward row the stamp slot it belongs to; column 10 is read from the same result
    /// set as the base reward columns.
    /// </summary>
    [DatabaseResult]
    public class StampRewardItemInfo : RewardItem
    {
        /// <summary>
        /// 보상 인덱스
        /// </summary>
        [DatabaseColumn(10)]
        [JsonAttrib(Name = "StampIndex")]
        public byte StampIndex { get; set; }
    }

    /// <summary>
    /// 스탬프 정보
    /// </summary>
    [DatabaseResult]
    public class StampItemInfo
    {
        /// <summary>
        /// 스탬프 ID
        /// </summary>
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "StampID")]
        public short StampID { get; set; }
        /// <summary>
        /// Columns are mapped by the ordinal given in DatabaseColumn; the gaps of five leave room
        /// between columns, and the order must match the query result.
        /// </summary>
        [DatabaseColumn(5)]
        [JsonAttrib(Name = "StampType")]
        public UserType StampType { get; set; }
        /// <summary>
        /// 스탬프 제목
        /// </summary>
        [DatabaseColumn(10)]
        [JsonAttrib(Name = "StampTitle")]
        public string StampTitle { get; set; }
        /// <summary>
        /// 스탬프 총 개수
        /// </summary>
        [DatabaseColumn(15)]
        [JsonAttrib(Name = "StampTotalCount")]
        public byte StampTotalCount { get; set; }
        /// <summary>
        /// 스탬프 출석 일수
        /// </summary>
        [DatabaseColumn(20)]
        [JsonAttrib(Name = "AttendCount")]
        public byte AttendCount { get; set; }
        /// <summary>
        /// 다음 출석 체크 시간
        /// </summary>
        [DatabaseColumn(25)]
        [JsonAttrib(Name = "LastAttendDate")]
        public DateTime NextAttendDate { get; set; }
        /// <summary>
        /// 보상 정보
        /// </summary>
        [JsonAttrib(Name = "RewardInfo")]
        public List<StampRewardItemInfo> RewardInfo { get; set; }
    }
}
