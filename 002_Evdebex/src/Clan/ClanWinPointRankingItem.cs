/*
 * Holds one result row of a clan win-point ranking query: member index, name, profile image URL,
 * country, private experience and score. Each property carries a DatabaseColumn number from 1 to 6
 * in declaration order and a JsonAttrib name equal to its property name. Database reads and
 * LitJson output therefore use the same field names. MemberIdx is a long, while PrivateExp and
 * Score are int.
 */
using System.Xml.Serialization;
using Evdebex.Database;

namespace Evdebex.Clan
{
    /// <summary>
    /// 승점 순위표 결과.
    /// </summary>
    [DatabaseResult]
    public class ClanWinPointRankingItem
    {
        /// <summary>
        /// 유저 시스템에서 사용되는 유저 인덱스.
        /// </summary>
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name ="MemberIdx")]
        public long MemberIdx
        {
            set;
            get;
        }

        /// <summary>
        /// 아이디.
        /// </summary>
        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "Name")]
        public string Name
        {
            set;
            get;
        }
        
        /// <summary>
        /// 프로필 사진.
        /// </summary>
        [DatabaseColumn(3)]
        [TelteRex.LitJson.JsonAttrib(Name = "ProfileImgUrl")]
        public string ProfileImgUrl
        {
            set;
            get;
        }
        
        /// <summary>
        /// 국가.
        /// </summary>
        [DatabaseColumn(4)]
        [TelteRex.LitJson.JsonAttrib(Name = "Country")]
        public string Country
        {
            set;
            get;
        }
        
        /// <summary>
        /// 경험치.
        /// </summary>
        [DatabaseColumn(5)]
        [TelteRex.LitJson.JsonAttrib(Name = "PrivateExp")]
        public int PrivateExp
        {
            set;
            get;
        }
        
        /// <summary>
        /// 스코어 점수
        /// </summary>
        [DatabaseColumn(6)]
        [TelteRex.LitJson.JsonAttrib(Name = "Score")]
        public int Score
        {
            set;
            get;
        }
  }
}
