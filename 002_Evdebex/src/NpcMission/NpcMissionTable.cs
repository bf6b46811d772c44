/*
 * Loads NPC mission definitions from XML into a table keyed by NpcMissionID, one per Data element,
 * each with its level, mission type and target value, reward fields and string IDs. Callers fetch
 * a definition by that ID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Database;
using Evdebex.Rewards;
using Evdebex.Xml;

namespace Evdebex.NpcMission
{
    [XmlRoot("NpcMissionTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class NpcMissionContainer
    {
        [XmlArray("NpcMission")]
        [XmlArrayItem("Data", typeof(NpcMissionData))]
        public List<NpcMissionData> items;
    }

    public class NpcMissionData
    {
        [XmlAttribute("NpcMission_Idx")] public int NpcMissionID;
        [XmlAttribute("Mission_Level")] public int MissionLevel;
        [XmlAttribute("Mission_Type")] public Npc.NpcMissionType MissionType;
        [XmlAttribute("Mission_TypeValue")] public int MissionValue;
        [XmlAttribute("Reward_Type")] public string RewardType;
        [XmlAttribute("Reward_Id")] public int RewardID;
        [XmlAttribute("Reward_Value")] public int RewardValue;
        [XmlAttribute("Mission_String_Desc")] public string DescStringID;
        [XmlAttribute("Mission_String_Summary")] public string SummaryStringID;
        [XmlAttribute("Mission_String_InGame")] public string MissionInGameStringID;

        /// <summary>
        /// Builds a new RewardItem from the three reward fields on every read, and XmlIgnore keeps
        /// it out of serialization.
        /// </summary>
        [XmlIgnore] public RewardItem MissionReward => new RewardItem()
        {
            ID = RewardID,
            TYPE = RewardType,
            VALUE = RewardValue
        };
    }

    public class NpcMissionTable : BaseTable<int, NpcMissionData, NpcMissionContainer, NpcMissionTable>
    {
        protected override bool Build(ref string message, NpcMissionContainer container, bool checkValidity)
        {
            // An absent or empty NpcMission list fails the build, with the reason appended to
            // message.
            if (container.items == null || container.items.Count == 0)
            {
                message += $"Build Failed : {XmlFileName}\n";
                message += $"  [Cause: Mission Data is empty ]\n";
                return false;
            }

            foreach (var data in container.items)
            {
                // Dictionary.Add throws on a repeated NpcMissionID, so mission IDs must be unique
                // in the file.
                items.Add(data.NpcMissionID, data);
            }

            return true;
        }

        /// <summary>
        /// Returns null for an unknown ID.
        /// </summary>
        public NpcMissionData GetMissionData(int npcMission_id)
        {
            NpcMissionData data = null;
            if (items != null)
                items.TryGetValue(npcMission_id, out data);

            return data;
        }

        public override void Release()
        {
            // 초기화 작업
            items.Clear();
        }
    }
}
