/*
 * Builds a lookup of NPC ids by AI style and grade from XML rows that each give a style, a grade
 * and a comma-separated id list, and picks one id at random. OnlineNpcTable.Build fills one
 * OnlineNpcGroup per style. Each group holds one OnlineNpcList per grade, and its Get falls back
 * to the nearest higher grade when the exact one is missing. Separately, GetGrade turns a stat
 * value into a grade using the sorted threshold list taken from the container.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Stat;

namespace Evdebex.Npc
{
#region OnlineNpcData
    public class OnlineNpcData
    {
        [XmlAttribute("Style")]
		public NpcAiStyle style;

        [XmlAttribute("Grade")]
		public int grade;

        [XmlAttribute("Values")]
		public String Values;
    }

    /// <summary>
    /// 특정 온라인에 설정된 모든 NPC 데이터
    /// </summary>
    public class OnlineNpcList
    {
        /// <summary>
        /// Shared by every OnlineNpcList and seeded from the clock's ticks truncated to int.
        /// </summary>
        private static System.Random randomSeed = new Random((int)DateTime.UtcNow.Ticks);
		private List<int> npcs = new List<int>();

        public int grade { get; private set; }
		public int count { get { return npcs.Count; } }

		public void Init(int gradeValue)
		{
			grade = gradeValue;
		}

        public void Add(int npcId)
        {
			npcs.Add(npcId);
        }

        public void Set(int[] npcList)
        {
            npcs = new List<int>(npcList);
        }

        public int GetRandomly()
        {
            if (count == 0)
            {
                // An empty list yields ArcadeNpcTable.InvalidNpcId instead of indexing into no
                // elements.
                return ArcadeNpcTable.InvalidNpcId;
            }

			int index = randomSeed.Next(0, count);
            return npcs[index];
        }
    }

    public class OnlineNpcGroup
    {
        /// <summary>
        /// Set when a new grade is appended, so grades is sorted only when the next fallback search
        /// needs it.
        /// </summary>
        private bool dirty = false;

        private Dictionary<int, OnlineNpcList> groupTable = new Dictionary<int, OnlineNpcList>();
        private List<int> grades = new List<int>();

        public void Add(int grade, int npcId)
        {
            OnlineNpcList list = null;
            groupTable.TryGetValue(grade, out list);
            if (list == null)
            {
                list = new OnlineNpcList();
                groupTable.Add(grade, list);
                grades.Add(grade);
                dirty = true;
            }

            list.Add(npcId);
        }

        public int Get(int grade)
        {
            OnlineNpcList list = null;
            if (!groupTable.ContainsKey(grade))
            {
                if (grades.Count == 0)
                {
                    return ArcadeNpcTable.InvalidNpcId;
                }

                if (dirty)
                {
                    grades.Sort();
                    dirty = false;
                }

                // Fallback for a grade with no list: the complement of a negative BinarySearch
                // result is the index of the next higher grade. With grades 2, 5, 8: request 6
                // gives index 2 and grade 8, request 1 gives grade 2, and request 10 gives index
                // 3, clamped to 2, so grade 8.
                int idx = grades.BinarySearch(grade);

                if (idx < 0)
                {
                    idx = ~idx;
                }

                int adjust_idx = Math.Max(0, Math.Min(idx, grades.Count - 1));
                grade = grades[adjust_idx];
            }

            groupTable.TryGetValue(grade, out list);
            if (list == null)
            {
                return ArcadeNpcTable.InvalidNpcId;
            }

            return list.GetRandomly();
        }
    }

    public class OnlineNpcTable
    {
        private Dictionary<NpcAiStyle, OnlineNpcGroup> npcTable = new Dictionary<NpcAiStyle, OnlineNpcGroup>();
		private List<int> gradeList;

		public int GradeMax { get { return GradeMin + GradeCount; } }
		public int GradeMin { get { return 1; } }
        public int GradeCount { get { return gradeList == null ? 1 : gradeList.Count + 1; } }  // 계산값.

		/// <summary>
		/// Adds to existing groups without clearing them, so Clear must run before building again
		/// or ids are added twice. Rows whose Values fail XmlUtil.IsValidString are skipped, as are
		/// empty or non-numeric entries in the list. It returns true in every case.
		/// </summary>
		public bool Build(ref string message, ArcadeNpcContainer container, bool checkValidity)
        {
            foreach (OnlineNpcData source in container.OnlineList)
            {
                if (!XmlUtil.IsValidString(source.Values))
                    continue;

                OnlineNpcGroup group = null;
                npcTable.TryGetValue(source.style, out group);
                if (group == null)
                {
                    group = new OnlineNpcGroup();
                    npcTable.Add(source.style, group);
                }

                var stringList = source.Values.Split(new char[] { ',' });

                for (int i = 0; i < stringList.Length; ++i)
                {
                    int id = 0;
                    if (stringList[i] != "" && int.TryParse(stringList[i], out id) == true)
                    {
                        group.Add(source.grade, id);
                    }
                }
            }

			// build grade list.
			gradeList = container.OnlineGradeList;
			// GetGrade's binary search relies on this ascending order.
			gradeList.Sort();
			return true;
        }

        public void Clear()
        {
			if (npcTable != null)
			{
				npcTable.Clear();
			}

            if (gradeList != null)
            {
                gradeList.Clear();
            }
        }

		public int Get(NpcAiStyle style, int grade)
        {
			OnlineNpcGroup group = null;
            npcTable.TryGetValue(style, out group);
            if (group == null)
                return ArcadeNpcTable.InvalidNpcId;

            return group.Get(grade);
        }

		/// <summary>
		/// 스탯값으로 등급을 계산한다. (gradeList는 오름차순으로 정렬되어 있으므로 등급은 역순으로 계산)
		/// </summary>
		public int GetGrade(int stats)
		{
			// gradeList holds ascending stat thresholds and must have been set by Build. The
			// insertion index counts the thresholds below the stats, so higher stats give a lower
			// grade. With thresholds 100, 200, 300 and GradeCount 4: stats 250 gives index 2 and
			// grade 2, stats 50 gives grade 4, stats 350 gives grade 1, and exactly 200 gives
			// index 1 and grade 3.
			int idx = gradeList.BinarySearch(stats);
			if (idx < 0)
			{
				idx = ~idx;
			}

			int grade = GradeCount - idx;
			return Math.Min(GradeMax, Math.Max(GradeMin, grade));   // 적용가능한 범위로 끊어 준다.
		}
    }
    #endregion // OnlineNpcData

#region StatHandlerData
    /// <summary>
    /// 스탯 핸들링 정보를 가져오기 위한, 데이터 정보
    /// </summary>
    public class StatHandlerData
    {
        [XmlAttribute("Stat")]
        public StatType Stat;

        [XmlAttribute("Handler")]
        public float Handler;
    }
#endregion // StatHandlerData
}
