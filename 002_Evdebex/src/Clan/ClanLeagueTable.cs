/*
 * Builds clan league lookups from two container lists. Division grades are stored keyed by
 * DivisionGrade, and the same grades are also kept sorted by StartScore for score lookup. Division
 * rewards are nested by division, then reward cycle, then rank band. Build optionally validates,
 * fills and sorts these structures, and records the largest reward cycle. The score and reward
 * lookups depend on those sorts and on that cycle value. Reward queries wrap a running week index
 * into the cycle range and pick the first rank band whose RewardRange is at least the rank. They
 * then return either one inner band's rewards or the merged rewards of all inner bands.
 */
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evdebex.Clan
{
    /// <summary>
    /// 클랜리그 테이블 입니다
    /// [ClanLeagueTable, ClanLeagueGradeTable, ClanLeagueDivisionRewardTable]
    /// </summary>
    public class ClanLeagueTable : BaseTable<int, ClanLeagueGrade, ClanLeagueContainer, ClanLeagueTable>
    {
        /// <summary>
        /// A copy of the container's grade list sorted by StartScore ascending; GetDivisionGrade
        /// binary-searches it.
        /// </summary>
        private List<ClanLeagueGrade> sortedGrades;
        /// <summary>
        /// The largest RewardCycle seen in Build. It is the modulus that turns a running week index
        /// into a cycle, so it must be positive before either GetRewardItem overload runs.
        /// </summary>
        private int MAX_REWARD_CYCLE;

        static int SortByScoreAscending(ClanLeagueGrade a, ClanLeagueGrade b)
        {
            return a.StartScore.CompareTo(b.StartScore);
        }

        static int SortByRewardRangeAscending(ClanLeagueRewardData a, ClanLeagueRewardData b)
        {
            return a.RewardRange.CompareTo(b.RewardRange);
        }

        static int SortByInnerRewardRangeAscending(ClanLeagueReward a, ClanLeagueReward b)
        {
            return a.InnerRange.CompareTo(b.InnerRange);
        }

        //(보상 정보, 내부 순위 정보가 같은 보상 ClanLeagueReward, division grade, cycle week 이 같음 => { ClanLeagueReward, ...}) 
        private Dictionary<int, Dictionary<int, List<ClanLeagueRewardData>>> rewardTable = new Dictionary<int, Dictionary<int, List<ClanLeagueRewardData>>>();


        /// <summary>
        /// 테이블 로드 후 호출
        /// container에 있는 데이터들 Build
        /// </summary>
        /// <param name="message"></param>
        /// <param name="container"></param>
        /// <param name="checkValidity">중복된 아이템 검사</param>
        protected override bool Build(ref string message, ClanLeagueContainer container, bool checkValidity)
        {
            // ClanLeagueDivisionRewardTable 보상 아이템 검사
            if (checkValidity)
            {
                // Collects every problem before deciding, so one failed build reports all bad rows
                // at once.
                string itemCheckMsg = string.Empty;

                // Records the grades seen so far, both to flag repeated DivisionGrade values and
                // to check that each reward row names a known division.
                HashSet<int> divisionTable = new HashSet<int>();

                //ClanLeagueGradeTable 디비전 중복 검사
                foreach (ClanLeagueGrade divisionData in container.DivisionGrade)
                {
                    if (divisionTable.Contains(divisionData.DivisionGrade))
                    {
                        itemCheckMsg += string.Format("  [Cause: DivisionGrade:{0} is Duplicate!]\n", divisionData.DivisionGrade);
                        continue;
                    }

                    divisionTable.Add(divisionData.DivisionGrade);
                }


                foreach (ClanLeagueReward reward in container.DivisionReward)
                {
                    if (!divisionTable.Contains(reward.DivisionGrade)) message += string.Format("  [Cause: (ClanLeagueReward) DivisionGrade:{0} is not exists ClanLeagueTable!]\n", reward.DivisionGrade);

                    foreach (Rewards.RewardItem item in reward.REWARDS)
                    {
                        // Only types I, S and H are checked, against GameItemTable, SkillTable and
                        // CoachTable. Any other TYPE passes unchecked. The result depends on what
                        // those tables hold at the moment Build runs.
                        if (item.TYPE == "I")    //아이템 검사
                        {
                            GameItemData itemData = GameItemTable.Instance.GetItemData(Convert.ToInt32(item.ID));
                            if (itemData == null)
                                itemCheckMsg += string.Format("  [Cause: (ClanLeagueReward) DivisionGrade:{0} Reward_Type:{1} RewardId:{2} is not exists GameItemTable!]\n", reward.DivisionGrade, item.TYPE, item.ID);
                        }
                        else if (item.TYPE == "S")    //스킬 검사
                        {
                            Skill.SkillItemData skillItemData = Skill.SkillTable.Instance.GetSkillItemData(Convert.ToInt32(item.ID));
                            if (skillItemData == null)
                                itemCheckMsg += string.Format("  [Cause: (ClanLeagueReward) DivisionGrade:{0} Reward_Type:{1} RewardId:{2} is not exists SkillTable!]\n", reward.DivisionGrade, item.TYPE, item.ID);
                        }
                        else if (item.TYPE == "H")    //코치 검사
                        {
                            Coach.CoachItemData coachItemData = Coach.CoachTable.Instance.GetCoach(Convert.ToInt32(item.ID));
                            if (coachItemData == null)
                                itemCheckMsg += string.Format("  [Cause: (ClanLeagueReward) DivisionGrade:{0} Reward_Type:{1} RewardId:{2} is not exists CoachTable!]\n", reward.DivisionGrade, item.TYPE, item.ID);
                        }
                    }

                }

                // Any collected cause fails the build before anything is added to Items or the
                // reward map.
                if (!string.IsNullOrEmpty(itemCheckMsg))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += itemCheckMsg;
                    return false;
                }
            }

            // With checkValidity off, a repeated DivisionGrade keeps the first row in Items and
            // skips the later ones.
            foreach (ClanLeagueGrade divisionData in container.DivisionGrade)
            {
                if (Items.ContainsKey(divisionData.DivisionGrade))
                    continue;
                Items.Add(divisionData.DivisionGrade, divisionData);
            }

            // GetRewards creates missing division and cycle entries, so this loop both builds and
            // fills the nesting. Rows of one division and cycle with equal RewardRange share one
            // ClanLeagueRewardData. For example, two rows with RewardRange 10 and InnerRange 1 and
            // 2 end up in one entry whose RewardList has two items.
            foreach (ClanLeagueReward reward in container.DivisionReward)
            {
                List<ClanLeagueRewardData> cycleList = GetRewards(reward.DivisionGrade, reward.RewardCycle); //디비전주차 당 보상

                int rangeInfoIndex = cycleList.FindIndex(elem => elem.RewardRange == reward.RewardRange);   //디비전 주차 당 보상 순위별 클레스

                if (0 <= rangeInfoIndex)
                {
                    cycleList[rangeInfoIndex].Add(reward); //클판리그보상 : 보상 클레스
                }
                else
                {
                    cycleList.Add(new ClanLeagueRewardData(reward));
                }

            }

            //Binary Search를 위해서 Sorting을 걸어준다.
            foreach (var divisionElem in rewardTable.Values)
            {
                // Both levels must be sorted before any lookup, because the BinarySearch calls in
                // GetRewardItem assume ascending RewardRange and InnerRange. The sort runs after
                // all rows are added, since later rows can land anywhere.
                foreach (var cycleElem in divisionElem.Values)
                {
                    cycleElem.Sort(SortByRewardRangeAscending);//보상랭크

                    foreach (var rewardElem in cycleElem)
                    {
                        rewardElem.RewardList.Sort(SortByInnerRewardRangeAscending); //보상인내부 번호 !!! 정렬 상태에 따라 아이템 선택이 잘못될 수 있음.
                    }
                }
            }

            //달성점수 오름차순으로 정렬
            sortedGrades = new List<ClanLeagueGrade>(container.DivisionGrade);
            // Sorting the copy leaves container.DivisionGrade in file order.
            sortedGrades.Sort(SortByScoreAscending);

            //아이템 지급시 데이터를 위한 보정 주차 계산
            MAX_REWARD_CYCLE = GetMaxRewardCycle(container.DivisionReward);

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, Items.Count);
            return true;
        }


        /// <summary>
        /// Returns 0 for an empty list, or when no cycle is above 0; in that state GetRewardItem's
        /// modulo throws DivideByZeroException.
        /// </summary>
        int GetMaxRewardCycle(List<ClanLeagueReward> rewards)
        {
            int maxRewardCycle = 0;
            for (int i = 0; i < rewards.Count; i++)
            {
                if (rewards[i].RewardCycle > maxRewardCycle)
                    maxRewardCycle = rewards[i].RewardCycle;
            }

            return maxRewardCycle;
        }

        //binary 비교자
        private class ClanBinarySearchComparer : IComparer<ClanLeagueGrade>
        {
            int IComparer<ClanLeagueGrade>.Compare(ClanLeagueGrade x, ClanLeagueGrade y)
            {
                return (x.StartScore).CompareTo(y.StartScore);
            }
        }

        /// <summary>
        /// A StartScore-only comparer, so a probe grade that has nothing but StartScore set can be
        /// searched for.
        /// </summary>
        private static ClanBinarySearchComparer divisionComparer = new ClanBinarySearchComparer();
        
        /// <summary>
        /// 점수 바탕 ClanLeagueGrade 데이터 테이블 클레스 반환
        /// </summary>
        /// <param name="score"></param>
        /// <returns></returns>
        public ClanLeagueGrade GetDivisionGrade(int score)
        {
            // Returns null before Build or when the table has no grades.
            if (sortedGrades == null || sortedGrades.Count == 0)
                return null;

            ClanLeagueGrade data = new ClanLeagueGrade();
            data.StartScore = score;
            // A miss returns the bitwise complement of the first larger element's index. Taking
            // that index minus 1 picks the highest grade whose StartScore does not exceed the
            // score. With StartScores [0, 100, 300], score 150 gives ~2, and 2-1 = 1, so the grade
            // at 100. Score 300 matches index 2 exactly.
            int index = sortedGrades.BinarySearch(data, divisionComparer);

            if (index < 0)
                index = ~index - 1;

            // The clamp covers scores below the first StartScore. Score -5 gives ~0-1 = -1, which
            // becomes 0, the lowest grade. Equal StartScores let BinarySearch return any one of
            // them.
            index = Math.Max(0, Math.Min(index, sortedGrades.Count - 1));
            return sortedGrades[index];
        }

        /// <summary>
        /// 리그, 랭킹 주차에 따라 클랜리그보상 전체리스트 반환
        /// </summary>
        /// <param name="division"></param>   //리그 레벨
        /// <param name="cycle"></param>      //랭킹 주차
        /// <returns></returns>
        public List<ClanLeagueRewardData> GetRewards(int division, int cycle)
        {
            // Missing division and cycle entries are created and stored, so even a read for an
            // unknown pair leaves an empty list in rewardTable. A caller adding to the returned
            // list changes the table.
            Dictionary<int, List<ClanLeagueRewardData>> divisionTable = null;
            rewardTable.TryGetValue(division, out divisionTable);

            if (divisionTable == null)
            {
                divisionTable = new Dictionary<int, List<ClanLeagueRewardData>>();
                rewardTable.Add(division, divisionTable);
            }


            List<ClanLeagueRewardData> rankInfoTable = null;
            divisionTable.TryGetValue(cycle, out rankInfoTable);

            if (rankInfoTable == null)
            {
                rankInfoTable = new List<ClanLeagueRewardData>();
                divisionTable.Add(cycle, rankInfoTable);
            }

            return rankInfoTable;
        }

        private class RewardBinarySearchComparer : IComparer<ClanLeagueRewardData>
        {
            int IComparer<ClanLeagueRewardData>.Compare(ClanLeagueRewardData x, ClanLeagueRewardData y)
            {
                return (x.RewardRange).CompareTo(y.RewardRange);
            }
        }

        private class InnerRewardBinarySearchComparer : IComparer<ClanLeagueReward>
        {
            int IComparer<ClanLeagueReward>.Compare(ClanLeagueReward x, ClanLeagueReward y)
            {
                return (x.InnerRange).CompareTo(y.InnerRange);
            }
        }

        private static RewardBinarySearchComparer rewardComparer = new RewardBinarySearchComparer();
        private static InnerRewardBinarySearchComparer innerRewardComparer = new InnerRewardBinarySearchComparer();



        /// <summary>
        /// 랭킹보상 인덱스
        /// </summary>
        /// <param name="week_idx">total idx 이고 MAX_REWARD_CYCLE 에 의해 idx = 이번주의 idx</param>
        /// <param name="division"></param>   //리그 레벨
        /// <param name="rank"></param>       //랭킹 순위
        /// <param name="innerRank"></param>  //디비전 내부 순위
        /// <returns></returns>
        public List<Rewards.RewardItem> GetRewardItem(int week_idx, int division, int rank, int innerRank)
        {
            // Wraps the running week into 1..MAX_REWARD_CYCLE. With a maximum of 4, weeks 1, 4, 5
            // and 9 map to cycles 1, 4, 1 and 1. A week_idx below 1 gives cycle 0 or less, which
            // has no rows, so the result is an empty list.
            int cycle = ((week_idx - 1) % MAX_REWARD_CYCLE) + 1;
            List<ClanLeagueRewardData> rewardDataTable = GetRewards(division, cycle); //주별 디비전 랭킹보상 리스트(랭킹 보상 구간별 클레스)

            ClanLeagueRewardData rewardDummy = new ClanLeagueRewardData();
            rewardDummy.RewardRange = rank;
            // RewardRange acts as the upper bound of a rank band. A miss becomes the index of the
            // first band with a larger RewardRange, so rank 5 with ranges [1, 3, 10] lands on 10.
            // A rank past the last range gives an index equal to Count, which returns an empty
            // list.
            int rewardIndex = rewardDataTable.BinarySearch(rewardDummy, rewardComparer);


            if (rewardIndex < 0)     //이진 검색으로 인해 인덱스 순서착오로 인해 배열 인덱스 조건 적절하게 편성
                rewardIndex = ~rewardIndex;


            if (rewardIndex < 0 || rewardIndex >= rewardDataTable.Count)
                return new List<Rewards.RewardItem>(); //설정 오류일 경우 빈 리스트 반환

            ClanLeagueReward innerRewardDummy = new ClanLeagueReward();
            innerRewardDummy.InnerRange = innerRank;

            ClanLeagueRewardData targetData = rewardDataTable[rewardIndex];
            // InnerRange inside the chosen band works the same way. innerRank 2 with InnerRanges
            // [1, 3] picks the entry with InnerRange 3.
            int innerRewardIndex = targetData.RewardList.BinarySearch(innerRewardDummy, innerRewardComparer);

            if (innerRewardIndex < 0)     //이진 검색으로 인해 인덱스 순서착오로 인해 배열 인덱스 조건 적절하게 편성
                innerRewardIndex = ~innerRewardIndex;

            if (innerRewardIndex < 0 || innerRewardIndex >= targetData.RewardList.Count)
                return new List<Rewards.RewardItem>(); //설정 오류일 경우 빈 리스트 반환

            return targetData.RewardList[innerRewardIndex].REWARDS;
        }
        /// <summary>
        /// 랭킹보상 인덱스
        /// </summary>
        /// <param name="week_idx">total idx 이고 MAX_REWARD_CYCLE 에 의해 idx = 이번주의 idx</param>
        /// <param name="division"></param>   //리그 레벨
        /// <param name="rank"></param>       //랭킹 순위
        /// <returns></returns>
        public Dictionary<KeyValuePair<string, int>, Rewards.RewardItem> GetRewardItem(int week_idx, int division, int rank)
        {
            // Same wrapping of week into cycle and the same band search as the overload above. The
            // difference is that every inner band's rewards are merged instead of one being
            // chosen.
            int cycle = ((week_idx - 1) % MAX_REWARD_CYCLE) + 1;
            List<ClanLeagueRewardData> rewardDataTable = GetRewards(division, cycle); //주별 디비전 랭킹보상 리스트(랭킹 보상 구간별 클레스)

            ClanLeagueRewardData rewardDummy = new ClanLeagueRewardData();
            rewardDummy.RewardRange = rank;
            int rewardIndex = rewardDataTable.BinarySearch(rewardDummy, rewardComparer);


            if (rewardIndex < 0)     //이진 검색으로 인해 인덱스 순서착오로 인해 배열 인덱스 조건 적절하게 편성
                rewardIndex = ~rewardIndex;


            if (rewardIndex < 0 || rewardIndex >= rewardDataTable.Count)
                return new Dictionary<KeyValuePair<string, int>, Rewards.RewardItem>(); //설정 오류일 경우 빈 리스트 반환

            ClanLeagueRewardData targetData = rewardDataTable[rewardIndex];

            Rewards.RewardItem addItem = null;
            #region 보상 목록 합치기.
            // Keys are (TYPE, ID) pairs, and the first occurrence is copied into a new RewardItem
            // so the table's own items are not changed when VALUE is added. Inner rewards
            // (I,100,5), (I,100,3) and (S,7,1) give (I,100) with 8 and (S,7) with 1.
            Dictionary<KeyValuePair<string, int>, Rewards.RewardItem> rewardItem = new Dictionary<KeyValuePair<string, int>, Rewards.RewardItem>();
            for (int i = 0; i < targetData.RewardList.Count; i++)
            {
                for(int j = 0; j < targetData.RewardList[i].REWARDS.Count; j++)
                {
                    Rewards.RewardItem tempItem = targetData.RewardList[i].REWARDS[j];
                    KeyValuePair<string,int> key = new KeyValuePair<string, int>(tempItem.TYPE,tempItem.ID);
                    if(rewardItem.TryGetValue(key , out addItem)==false)
                        rewardItem.Add(key, new Rewards.RewardItem(tempItem.TYPE, tempItem.ID, tempItem.VALUE));
                    else
                        addItem.VALUE += tempItem.VALUE;

                }
            }
            #endregion

            return rewardItem;
        }

		/// <summary>
		/// With divisionResetCycle 4, weeks 1, 5 and 9 return true and weeks 2 to 4 return false.
		/// </summary>
		public bool isRankingReset(int week_idx)
		{
            int divisionResetCycle = (int)Constants.ConstantTable.Instance[ConstantsType.divisionResetCycle];
            return week_idx % divisionResetCycle == 1;
		}


        /// <summary>
        /// 릴리즈에서 테이블 데이터 정리
        /// </summary>
        public override void Release()
        {
            // MAX_REWARD_CYCLE returns to 0 here, so a new Build must run before GetRewardItem can
            // compute a cycle.
            Items.Clear();
            if (sortedGrades != null)
                sortedGrades.Clear();

            if (rewardTable != null)
                rewardTable.Clear();

            MAX_REWARD_CYCLE = 0;
        }

    }


}
