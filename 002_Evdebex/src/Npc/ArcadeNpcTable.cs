/*
 * Loads arcade NPC entries from an XML container into a lookup by NPC ID and checks each one
 * against the mission and costume preset tables. It then builds the navigation structures:
 * non-training groups are bucketed by difficulty and sorted by group ID, each NPC is mapped to its
 * group, and grouped NPCs are laid out as a flat opponent ladder for previous/next stepping. Bot
 * NPC ids are kept for random picks, and online NPC queries are handed to an OnlineNpcTable built
 * from the same container. Build must run before any query, and Release empties the tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evdebex;
using Evdebex.CostumeSet;
using Evdebex.NpcMission;
using Evdebex.Xml;

namespace Evdebex.Npc
{
    public class ArcadeNpcTable : BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>
    {
        public static readonly int InvalidNpcId = 0;
        /// <summary>
        /// GetOpponentIndex returns this for any NPC not on the opponent ladder, and the
        /// previous/next opponent lookups check for it.
        /// </summary>
        public static readonly int InvalidIndex = -1;

        /// <summary>
        /// Maps a difficulty to its groups. It is filled only through GetDifficultyData with
        /// addNew, which also widens difficultyMin and difficultyMax.
        /// </summary>
        private Dictionary<int, ArcadeDifficultyData> difficultyGroupTable = new Dictionary<int, ArcadeDifficultyData>();
        /// <summary>
        /// Maps an NPC id to the non-training group that lists it. It is filled with
        /// Dictionary.Add, so an NPC id that appears in two groups makes Build throw.
        /// </summary>
        private Dictionary<int, NpcGroupData> opponentGroupTable = new Dictionary<int, NpcGroupData>();

        /// <summary>
        /// Holds the opponent ladder: every grouped NPC found in items, ordered by difficulty, then
        /// group ID, then position in its group, with each NPC appearing once. opponentIndexTable
        /// maps an NPC id to its index in this list.
        /// </summary>
        private List<ArcadeNpcData> opponentList = new List<ArcadeNpcData>();
        private Dictionary<int, int> opponentIndexTable = new Dictionary<int, int>();

        /// <summary>
        /// 온라인 NPC
        /// </summary>
        private OnlineNpcTable onlineNpc = new OnlineNpcTable();

        /// <summary>
        /// Holds one difficulty's groups as a lookup by GroupID and as a list. Sort orders the list
        /// by GroupID and indexes it, so previous/next group navigation works only after Sort.
        /// </summary>
        private class ArcadeDifficultyData
        {
            private Dictionary<int, NpcGroupData> groupTable = new Dictionary<int, NpcGroupData>();
            private Dictionary<int, int> groupIndexTable = new Dictionary<int, int>();
            private List<NpcGroupData> groupList = new List<NpcGroupData>();

            public int difficulty { get; private set; }
            public int groupCount { get { return groupList.Count; } }

            public ArcadeDifficultyData(int aDifficulty)
            {
                difficulty = aDifficulty;
            }

            /// <summary>
            /// Ignores null groups, groups of another difficulty, and a repeated GroupID, keeping
            /// the first one added.
            /// </summary>
            public void Add(NpcGroupData group)
            {
                if (group == null || difficulty != group.Difficult)
                    return;

                if (groupTable.ContainsKey(group.GroupID))
                    return;

                groupTable.Add(group.GroupID, group);
                groupList.Add(group);
            }

            public void Sort()
            {
                // Rebuilds the index map after sorting. For GroupIDs 105, 101, 102 the list
                // becomes 101, 102, 105 with indexes 0, 1, 2.
                groupList.Sort(SortByChapter);
                groupIndexTable.Clear();
                for (int i = 0; i < groupList.Count; ++i)
                    groupIndexTable[groupList[i].GroupID] = i;
            }

            public void Clear()
            {
            }

            public NpcGroupData GetGroupData(int groupId)
            {
                NpcGroupData groupData = null;
                groupTable.TryGetValue(groupId, out groupData);
                return groupData;
            }

            public List<NpcGroupData> GetGroupDataList()
            {
                // Returns the internal list itself, so callers must not modify it.
                return groupList;
            }

            public NpcGroupData GetNextGroup(int groupId)
            {
                NpcGroupData groupData = null;
                int groupIndex = 0;
                // An unknown or not-yet-indexed groupId gives null. For the last group, index + 1
                // is past the end: with 101, 102, 105, the next group after 105 asks for index 3
                // and gets null.
                if (groupIndexTable.TryGetValue(groupId, out groupIndex))
                    groupData = GetGroupDataByIndex(groupIndex + 1);

                return groupData;
            }

            public NpcGroupData GetPrevGroup(int groupId)
            {
                NpcGroupData groupData = null;
                int groupIndex = 0;
                if (groupIndexTable.TryGetValue(groupId, out groupIndex))
                    groupData = GetGroupDataByIndex(groupIndex - 1);

                return groupData;
            }

            public NpcGroupData GetGroupDataByIndex(int groupIndex)
            {
                if (groupList == null || groupIndex < 0 || groupList.Count <= groupIndex)
                    return null;

                return groupList[groupIndex];
            }
        }

        private static int SortByDifficulty(NpcGroupData a, NpcGroupData b)
        {
            return a.Difficult.CompareTo(b.Difficult);
        }

        private static int SortByChapter(NpcGroupData a, NpcGroupData b)
        {
            return a.GroupID.CompareTo(b.GroupID);
        }

        public int difficultyMin { get; private set; }
        public int difficultyMax { get; private set; }
        public int opponentCount { get { return opponentList.Count; } }
        public NpcGroupData trainingGroup { get; private set; }

        /// <summary>
        /// Runs in a fixed order: validate and store each NPC, build the online NPC table, copy the
        /// bot ids, bucket the non-training groups by difficulty, then sort each bucket and lay out
        /// the opponent ladder. Any failure appends a reason to message and returns false.
        /// </summary>
        protected override bool Build(ref string message, ArcadeNpcContainer container, bool checkValidity)
        {
            foreach (var npc in container.NpcList)
            {
                // A duplicate NpcID fails the whole build.
                if (items.ContainsKey(npc.NpcID))
                {
                    message += $"Build Failed : {XmlFileName}\n";
                    message += $"  [Cause: Arcade Npc:{npc.NpcID} is Duplicate!]\n";
                    return false;
                }

                // Reading skills and stat here means an exception from either one is reported in
                // message and fails the build.
                try
                {
                    var skillList = npc.skills;
                    var statdata = npc.stat;
                }
                catch (Exception ex)
                {
                    message += $"Build Failed : {XmlFileName}\n";
                    message += $"  [Cause: {ex}]\n";
                    return false;
                }

                // Every NPC must reference a mission that NpcMissionTable already holds, so that
                // table has to be loaded before this one.
                if (!BaseTable<int, NpcMissionData, NpcMissionContainer, NpcMissionTable>.Items.ContainsKey(npc.NpcMissionID))
                {
                    message += $"Build Failed : {XmlFileName}\n";
                    message += $"  [Cause: Npc {npc.NpcID} is not have mission id : {npc.NpcMissionID}]\n";
                    return false;
                }

                CostumeSetInfoExt mainPositionCostumeSet = null;
                // A preset ID of zero or less means no main costume set, and null is passed to
                // InitCostumeSetInfo. A positive ID that the preset table lacks fails the build.
                if (0 < npc.CostumeSetPresetId)
                {
                    mainPositionCostumeSet = BaseTable<int, CostumeSetInfoExt, CostumeSetPresetContainer, CostumeSetPresetTable>.Instance.Get(npc.CostumeSetPresetId);
                    if (mainPositionCostumeSet == null)
                    {
                        message += $"Build Failed : {XmlFileName}\n";
                        message += $"  [Cause: Npc:{npc.NpcID} is Main CostumeSetPresetId is not exist!! {npc.CostumeSetPresetId}!]\n";
                        return false;
                    }
                }

                npc.InitCostumeSetInfo(mainPositionCostumeSet);

                items.Add(npc.NpcID, npc);
            }

            onlineNpc.Build(ref message, container, checkValidity);

            // Copies the bot ids in list order for GetRandomBotNpcId. An absent or empty list
            // leaves botNpc unchanged.
            if (container.BotList != null && container.BotList.Count > 0)
            {
                botNpc = new int[container.BotList.Count];
                for (var i = 0; i < container.BotList.Count; i++)
                {
                    botNpc[i] = container.BotList[i].NpcId;
                }
            }

            if (container.GroupList == null || container.GroupList.Count == 0)
            {
                message += $"Build Failed : {XmlFileName}, GroupList is null or empty \n";
                return false;
            }

            // Both bounds start inverted so the first difficulty seen by GetDifficultyData sets
            // them. If every group is a training group they stay inverted, and the ladder loop
            // below does not run.
            difficultyMin = int.MaxValue;
            difficultyMax = int.MinValue;

            // 난이도 별 리스트
            for (int i = 0; i < container.GroupList.Count; ++i)
            {
                var group = container.GroupList[i];
                // Training groups are kept apart. The last one in the list becomes trainingGroup,
                // and none of them joins the difficulty buckets or the NPC-to-group map.
                if (group.isTraining)
                {
                    trainingGroup = group;
                    continue;
                }

                AddOpponentGroup(group);

                var dgd = GetDifficultyData(group.Difficult, true);
                dgd.Add(group);
            }


            // With addNew true, every difficulty between the bounds gets a bucket, even one no
            // group used. For difficulties 1 and 3, an empty bucket for 2 is created and adds
            // nothing to the ladder.
            for (int difficulty = difficultyMin; difficulty <= difficultyMax; ++difficulty)
            {
                var dgd = GetDifficultyData(difficulty, true);
                if (dgd == null)
                    continue;

                dgd.Sort();

                for (int groupIndex = 0; groupIndex < dgd.groupCount; ++groupIndex)
                {
                    var group = dgd.GetGroupDataByIndex(groupIndex);
                    if (group == null)
                        continue;

                    for (int npcIndex = 0; npcIndex < group.npcCount; ++npcIndex)
                    {
                        // NPC ids missing from items are skipped, and AddOpponentList keeps only
                        // an NPC's first position. If group 101 lists 5, 6 and group 102 lists 6,
                        // 7, the ladder is 5, 6, 7 with indexes 0, 1, 2.
                        int npcId = group.NpcIdxList[npcIndex];
                        
                        var npc = GetNpcData(npcId);
                        if (npc == null)
                            continue;

                        AddOpponentList(npc);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Without addNew, an unknown difficulty gives null. With addNew, a new empty bucket is
        /// stored and the min/max bounds widen to include it.
        /// </summary>
        private ArcadeDifficultyData GetDifficultyData(int difficulty, bool addNew = false)
        {
            ArcadeDifficultyData dgd = null;
            difficultyGroupTable.TryGetValue(difficulty, out dgd);
            if (dgd == null && addNew)
            {
                dgd = new ArcadeDifficultyData(difficulty);

                difficultyGroupTable.Add(dgd.difficulty, dgd);

                difficultyMax = Math.Max(dgd.difficulty, difficultyMax);
                difficultyMin = Math.Min(dgd.difficulty, difficultyMin);
            }
            return dgd;
        }

        private void AddOpponentGroup(NpcGroupData group)
        {
            // A group with no NpcIdxList adds nothing to the map.
            if (group == null || group.NpcIdxList == null)
                return;

            for (int i = 0; i < group.NpcIdxList.Length; ++i)
            {
                int npcId = group.NpcIdxList[i];
                opponentGroupTable.Add(npcId, group);
            }
        }

        private void AddOpponentList(ArcadeNpcData npc)
        {
            if (npc == null)
                return;

            if (opponentIndexTable.ContainsKey(npc.NpcID))
                return;

            opponentIndexTable.Add(npc.NpcID, opponentList.Count);
            opponentList.Add(npc);
        }

        private int[] botNpc;
        /// <summary>
        /// Picks uniformly among the bot ids using the shared random instance from
        /// GameItemRandomChoice. Next's upper bound is exclusive, so the index stays inside the
        /// array. Returns false with npcId 0 when there are no bots.
        /// </summary>
        public bool GetRandomBotNpcId(out int npcId)
        {
            npcId = 0;

            if (botNpc == null || botNpc.Length == 0)
            {
                return false;
            }
            else
            {
                Random rand = GameItem.GameItemRandomChoice.randomSeed;
                var order = rand.Next(0, botNpc.Length);
                npcId = botNpc[order];
                return true;
            }
        }

        /// <summary>
        /// 온라인 NPC 조회
        /// </summary>
        public int GetOnlineNpc(NpcAiStyle style, int grade)
        {
            return onlineNpc.Get(style, grade);
        }

        /// <summary>
        /// 등급 조회
        /// </summary>
        public int GetOnlineNpcGrade(int stats)
        {
            return onlineNpc.GetGrade(stats);
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public ArcadeNpcData GetNpcData(int npc_id)
        {
            if (!items.ContainsKey(npc_id))
                return null;

            return items[npc_id];
        }

        /// <summary>
        /// Returns null for an NPC that is in no non-training group.
        /// </summary>
        public NpcGroupData GetOpponentGroup(int npcId)
        {
            NpcGroupData group = null;
            opponentGroupTable.TryGetValue(npcId, out group);
            return group;
        }

        public NpcGroupData GetPrevGroup(int difficulty, int groupId)
        {
            ArcadeDifficultyData dgd = null;
            difficultyGroupTable.TryGetValue(difficulty, out dgd);
            if (dgd != null)
                return dgd.GetPrevGroup(groupId);

            return null;
        }

        public NpcGroupData GetNextGroup(int difficulty, int groupId)
        {
            ArcadeDifficultyData dgd = null;
            difficultyGroupTable.TryGetValue(difficulty, out dgd);
            if (dgd != null)
                return dgd.GetNextGroup(groupId);

            return null;
        }

        /// <summary>
        /// Steps one place down the ladder. Both the first opponent and an unknown NPC give null.
        /// </summary>
        public ArcadeNpcData GetPrevOpponent(int npcId)
        {
            int index = GetOpponentIndex(npcId);
            if (index == InvalidIndex)
                return null;

            return GetOpponent(index - 1);
        }

        /// <summary>
        /// Steps one place up the ladder. Both the last opponent and an unknown NPC give null.
        /// </summary>
        public ArcadeNpcData GetNextOpponent(int npcId)
        {
            int index = GetOpponentIndex(npcId);
            if (index == InvalidIndex)
                return null;

            return GetOpponent(index + 1);
        }

        public int GetOpponentIndex(int npcId)
        {
            int index = InvalidIndex;
            if (!opponentIndexTable.TryGetValue(npcId, out index))
                return InvalidIndex;

            return index;
        }

        public ArcadeNpcData GetOpponent(int index)
        {
            if (index < 0 || opponentList.Count <= index)
                return null;

            return opponentList[index];
        }

        public int GetGroupCount(int difficulty)
        {
            var dgd = GetDifficultyData(difficulty);
            if (dgd == null)
                return 0;

            return dgd.groupCount;
        }

        public NpcGroupData GetGroupDataByIndex(int difficulty, int index)
        {
            var dgd = GetDifficultyData(difficulty);
            if (dgd == null)
                return null;

            return dgd.GetGroupDataByIndex(index);
        }

        public NpcGroupData GetGroupData(int difficulty, int groupID)
        {
            var dgd = GetDifficultyData(difficulty);
            if (dgd == null)
                return null;

            return dgd.GetGroupData(groupID);
        }

        /// <summary>
        /// Concatenates each bucket's sorted groups in dictionary enumeration order, which is not
        /// guaranteed to follow difficulty.
        /// </summary>
        public List<NpcGroupData> GetGroupDataList()
        {
            List<NpcGroupData> groupList = new List<NpcGroupData>();
            foreach (var kv in difficultyGroupTable)
            {
                var diffData = kv.Value;

                var dgd = GetDifficultyData(diffData.difficulty);
                if (dgd == null)
                    continue;

                groupList.AddRange(dgd.GetGroupDataList());
            }
            return groupList;
        }

        /// <summary>
        /// Returns true only for the lowest-ID group of the lowest difficulty.
        /// </summary>
        public bool IsFirstGroup(int difficulty, int groupID)
        {
            if (difficultyMin != difficulty)
                return false;

            var group = GetGroupDataByIndex(difficulty, 0);
            return (group != null && group.GroupID == groupID);
        }
        
        /// <summary>
        /// Builds a new list of the items whose Active flag is set, on each call.
        /// </summary>
        public List<ArcadeNpcData> GetActiveNPCData()
        {
            return items.Values.Where(row => row.Active).ToList();
        }        
        
        /// <summary>
        /// Empties the NPC lookup, the group buckets, the NPC-to-group map, the ladder and its
        /// index, and the online NPC table.
        /// </summary>
        public override void Release()
        {
            // 초기화 작업
            items.Clear();
            difficultyGroupTable.Clear();
            opponentGroupTable.Clear();
            opponentList.Clear();
            opponentIndexTable.Clear();
            onlineNpc.Clear();
        }
    }
}
