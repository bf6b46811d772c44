/*
 * Holds one clan's matching request, filled either from an eight-column database row or by the
 * parameterized constructor. Compare and CompareTo both order entries by AvgStatLevel from low to
 * high, and ClanIdx breaks ties, so sorted collections line up clans of similar stat level. A
 * ClanIdx of zero marks an unused entry: Clear sets it and IsEmpty tests it. ElapsedTime measures
 * the wait from RegistDate.
 */
using System;
using System.Collections.Generic;

using TelteRex.LitJson;
using Evdebex.Database;

namespace Evdebex.Clan
{
    /// <summary>클랜 매칭 정보</summary>
    [Serializable]
    [DatabaseResult]
    public class ClanMatchingInfo : IComparer<ClanMatchingInfo>, IComparable
    {
        /// <summary>클랜 매칭 IDX</summary>
        [DatabaseColumn(1), JsonAttrib(Name = "MATCHING_IDX")]
        public long MatchingIdx { get; set; }

        /// <summary>클랜 IDX</summary>
        [DatabaseColumn(2), JsonAttrib(Name = "CLAN_IDX")]
        public long ClanIdx { get; set; }

        /// <summary>모드</summary>
        [DatabaseColumn(3), JsonAttrib(Name = "MODE")]
        public byte Mode { get; set; }

        /// <summary>7판 스탯 평균치</summary>
        [DatabaseColumn(4), JsonAttrib(Name = "AVG_STAT_LEVEL")]
        public int AvgStatLevel { get; set; }

        /// <summary>
        /// 클랜 디비전 판 번호.
        /// </summary>
        [DatabaseColumn(5), JsonAttrib(Name = "DIVISION")]
        public int Division { get; set; }

        /// <summary>
        /// 클랜 디비전 순위.
        /// </summary>
        [DatabaseColumn(6), JsonAttrib(Name = "DIVISION_RANK")]
        public int DivisionRank { get; set; }

        /// <summary>매칭 상태</summary>
        [DatabaseColumn(7), JsonAttrib(Name = "MATCHING_STATE")]
        public MatchingState MatchingState { get; set; }

        /// <summary>매칭 신청 일자</summary>
        [DatabaseColumn(8), JsonAttrib(Name = "REGIST_DATE")]
        public DateTime RegistDate { get; set; }

        /// <summary>리틀 서버에서 사용하는 검색 범위</summary>
        [JsonAttrib(Name = "SEARCH_RANGE")]
        public int SearchRange { get; set; }

        /// <summary>
        /// Used when the object is built from a database row or JSON, so every property starts at
        /// its default until filled.
        /// </summary>
        public ClanMatchingInfo()
        {
        }

        /// <summary>
        /// Stamps RegistDate with the current UTC time, so ElapsedTime starts at zero. MatchingIdx
        /// and SearchRange are left at 0.
        /// </summary>
        public ClanMatchingInfo(byte mode, long clan_idx, int avg_stat_level, MatchingState state, int division, int division_rank)
        {
            this.Mode = mode;
            this.ClanIdx = clan_idx;
            this.AvgStatLevel = avg_stat_level;
            this.RegistDate = DateTime.UtcNow;
            this.MatchingState = state;
            this.Division = division;
            this.DivisionRank = division_rank;
        }

        /// <summary>
        /// 초기화한다.
        /// </summary> 
        public void Clear()
        {
            // Only ClanIdx, Mode, AvgStatLevel, SearchRange and RegistDate are reset. MatchingIdx,
            // Division, DivisionRank and MatchingState keep their values. Setting ClanIdx to 0 is
            // what makes IsEmpty true afterwards.
            this.ClanIdx = 0;
            this.Mode = 0;
            this.AvgStatLevel = 0;
            this.SearchRange = 0;
            this.RegistDate = DateTime.MinValue;
        }

        /// <summary>
        /// 비어있는지 확인한다.
        /// </summary>
        /// <returns>check result</returns>
        public bool IsEmpty
        {
            get { return (0 == this.ClanIdx);}
        }

        /// <summary>
        /// 경과시간을 조회한다.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get
            {
                // DateTime subtraction ignores Kind, so RegistDate must hold UTC. After Clear,
                // RegistDate is MinValue and the elapsed time becomes very large.
                var now = DateTime.UtcNow;
                return now - this.RegistDate;
            }
        }

        /// <summary>
        /// 비교 연산
        /// </summary>
        /// <param name="x">비교 대상</param>
        public int Compare(ClanMatchingInfo x, ClanMatchingInfo y)
        {
            // Returns the raw difference, not just -1, 0 or 1. For example, AvgStatLevel 120
            // against 100 gives 20, so x sorts after y. At equal levels, ClanIdx 5 against 9 gives
            // a negative value.
            int result = x.AvgStatLevel - y.AvgStatLevel;
            if (0 == result)
            {
                return x.ClanIdx.CompareTo(y.ClanIdx);
            }

            return result;
        }

        public int CompareTo(object obj)
        {
            if (obj is ClanMatchingInfo temp)
            {
                // Uses the same ordering as Compare, so sorting through IComparable or through
                // IComparer gives the same sequence.
                int result = this.AvgStatLevel - temp.AvgStatLevel;
                if (0 == result)
                {
                    return this.ClanIdx.CompareTo(temp.ClanIdx);
                }

                return result;
            }
            // Any argument that is not a ClanMatchingInfo throws here. That includes null, because
            // the type pattern fails on null.
            throw new ArgumentException("Object is not a Temperature");
        }
    }
}
