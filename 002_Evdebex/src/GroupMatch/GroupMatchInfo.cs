/*
 * Holds one group-match record read from a database result: three rankers, each a member index and
 * shard index in consecutive columns 1–6, then the match deadline, the match and recharge counts,
 * and an init time.
 */
namespace Evdebex.GroupMatch
{
    using System;
    using TelteRex.LitJson;
    using Evdebex.Database;

    [DatabaseResult]
    public class GroupMatchInfo
    {
        [DatabaseColumn(1)][JsonAttrib(Name = "Ranker1MemberIdx")] public long Ranker1MemberIdx;
        [DatabaseColumn(2)] public int Ranker1ShardIdx;
        [DatabaseColumn(3)][JsonAttrib(Name = "Ranker2MemberIdx")] public long Ranker2MemberIdx;
        [DatabaseColumn(4)] public int Ranker2ShardIdx;
        [DatabaseColumn(5)][JsonAttrib(Name = "Ranker3MemberIdx")] public long Ranker3MemberIdx;
        [DatabaseColumn(6)] public int Ranker3ShardIdx;
        [DatabaseColumn(7)][JsonAttrib(Name = "MatchLimitTime")] public DateTime MatchLimitTime;
        [DatabaseColumn(8)][JsonAttrib(Name = "MatchCount")] public int MatchCount;
        /// <summary>
        /// The JSON key is lowercase "rechargeCount", unlike its neighbours. The shard indexes and
        /// InitTime have no JSON key.
        /// </summary>
        [DatabaseColumn(9)][JsonAttrib(Name = "rechargeCount")] public int RechargeCount;
        [DatabaseColumn(10)] public DateTime InitTime;
    }
}
