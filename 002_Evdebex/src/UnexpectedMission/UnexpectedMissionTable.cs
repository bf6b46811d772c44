/*
 * Indexes unexpected-mission rows by the pair of difficulty group and NPC mission ID, and fails
 * the build when a pair repeats. It serves exact lookups and weighted random picks within one
 * difficulty group. A random pick gathers the group's rows with a positive AppearRate and selects
 * one by cumulative weight, using the shared GameItemRandomChoice generator.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.UnexpectedMission
{
    public class UnexpectedMissionTable : BaseTable<KeyValuePair<byte, int>, UnexpectedMissionData, UnexpectedMissionContainer, UnexpectedMissionTable>
    {
        /// <summary>
        /// 데이터 BUILD
        /// </summary>
        protected override bool Build(ref string message, UnexpectedMissionContainer container, bool checkValidity)
        {
            foreach (UnexpectedMissionData item in container.items)
            {
                KeyValuePair<byte, int> key = new KeyValuePair<byte, int>(item.DifficultGroup, item.NpcMissionID);

                // A repeated pair stops the build at once and reports that pair; rows added before
                // it stay in items.
                if (items.ContainsKey(key))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: UnexpectedMission DifficultGroup:{0}, NpcMission_Id:{1} is Duplicate!]\n", key.Key, key.Value);
                    return false;
                }

                items.Add(key, item);
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// 리소스 해제
        /// </summary>
        public override void Release()
        {
            // Empties the key map, so the table holds no rows until it is built again.
            items.Clear();
        }

        public UnexpectedMissionData GetUnexpectedMissionData(byte difficultGroup, int npcMission_id)
        {
            KeyValuePair<byte, int> key = new KeyValuePair<byte, int>(difficultGroup, npcMission_id);

            // Returns null instead of throwing when the pair is absent.
            if (items.ContainsKey(key) == false)
                return null;

            return items[key];
        }

        public UnexpectedMissionData GetRandomUnexpectedMission(byte difficultGroup)
        {
            List<UnexpectedMissionData> unexpectedMissionList = GetAppearUnexpectedMissionDataList(difficultGroup);

            if (unexpectedMissionList.Count < 0)
                return null;

            int totalWeight = 0;
            for (int i = 0; i < unexpectedMissionList.Count; ++i)
            {
                totalWeight += unexpectedMissionList[i].AppearRate;
            }

            System.Random random = GameItem.GameItemRandomChoice.randomSeed;
            // Draws from 1 to totalWeight inclusive. With rates 10, 30 and 60 the bands are 1-10,
            // 11-40 and 41-100, so a draw of 25 returns the second row.
            int randomIdx = random.Next(1, totalWeight + 1);

            int startWeight = 0;
            int endWeight = 0;

            for (int i = 0; i < unexpectedMissionList.Count; ++i)
            {
                endWeight += unexpectedMissionList[i].AppearRate;

                if (startWeight < randomIdx && randomIdx <= endWeight)
                    return unexpectedMissionList[i];

                startWeight += unexpectedMissionList[i].AppearRate;
            }

            return null;
        }

        /// <summary>
        /// Rows with an AppearRate of zero or less are left out, so they can never be picked and
        /// add nothing to the total weight.
        /// </summary>
        private List<UnexpectedMissionData> GetAppearUnexpectedMissionDataList(byte difficultGroup)
        {
            List<UnexpectedMissionData> appearItems = new List<UnexpectedMissionData>();
            foreach (var item in items)
            {
                if (item.Key.Key == difficultGroup && item.Value.AppearRate > 0)
                {
                    appearItems.Add(item.Value);
                }
            }

            return appearItems;
        }
    }
}
