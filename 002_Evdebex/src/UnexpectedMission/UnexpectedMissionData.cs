using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.UnexpectedMission
{
    /// <summary>
    /// Root of the mission table file, loaded by both server and client; each Data entry is one
    /// mission allowed at one difficulty group.
    /// </summary>
    [XmlRoot("UnexpectedMissionTable")]
    [XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class UnexpectedMissionContainer
    {
        /// <summary>
        /// Entries are keyed by difficulty group plus mission ID when the table is built, so the
        /// same pair may appear only once.
        /// </summary>
        [XmlArray("UnexpectedMissions")]
        [XmlArrayItem("Data", typeof(UnexpectedMissionData))]
        public System.Collections.Generic.List<UnexpectedMissionData> items { get; set; }
    }

    /// <summary>
    /// 이변 미션 Data
    /// </summary>
    [XmlRoot("UnexpectedMissionData")]
    public class UnexpectedMissionData
    {
        /// <summary>
        /// 난이도
        /// </summary>
        [XmlAttribute("DifficultGroup")]
        public byte DifficultGroup { get; set; }

        /// <summary>
        /// 적성 미션 ID
        /// </summary>
        [XmlAttribute("NpcMission_Idx")]
        public int NpcMissionID { get; set; }

        /// <summary>
        /// 출현 확률
        /// </summary>
        [XmlAttribute("AppearRate")]
        public int AppearRate { get; set; }

        /// <summary>
        /// 보상噭이템 추가획득률[0~100 => 1.0~2.0]
        /// </summary>
        [XmlAttribute("RewardLootRate")]
        public float RewardLootRate { get; set; }

        /// <summary>
        /// 보상噭트로피 추가획득률[0~100 => 0.0~1.0]
        /// </summary>
        [XmlAttribute("RewardTrophyRate")]
        public float RewardTrophyRate { get; set; }
    }

    /// <summary>
    /// Serialized through LitJson with the same field names as the XML attributes, so a status
    /// round-trips to a table key.
    /// </summary>
    public class UnexpectedMissionStatus
    {
        /// <summary>
        /// 난이도 그룹
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "DifficultGroup")]
        public byte DifficultGroup;

        /// <summary>
        /// 이변 미션 테이블 번호
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "NpcMission_Idx")]
        public int NpcMission_Idx;
    }
}
