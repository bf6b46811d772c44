using Evdebex.Database;
using System.Xml.Serialization;

namespace Evdebex.Clan
{
    /// <summary>
    /// 클랜리그 일일 보상 데이터
    /// ex) 디비전 3 에 속한 클랜은 packageId ID 를 일일 보상으로 받을 수 있다.
    /// </summary>
    public class DailyClanRewardData
    {
        /// <summary>
        /// League is compared with a division grade, and PackageID is the daily reward given to
        /// that league.
        /// </summary>
        [XmlAttribute("League")]
        [DatabaseUsing]
        public int League { get; set; }

        [XmlAttribute("PackageID")]
        [DatabaseUsing]
        public int PackageID { get; set; }
    }
}
