/*
 * Loads attendance rewards from XML and groups them by clan level, keeping each level's rows in
 * file order. With validation on, Build checks each row's reward id against the item, skill or
 * coach table chosen by its type code, using those tables as they stand at the time, and fails
 * with every problem listed. One GetRewardItems overload returns the rewards of the highest
 * attendance threshold reached. The other returns all of a level's rewards keyed by threshold.
 */
using System;
using System.Collections.Generic;
using Evdebex.Rewards;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.Coach;
using Evdebex.Xml;

namespace Evdebex.Clan
{
    /// <summary>
    /// 부족출석보상테이블
    /// </summary>
    public class ClanAttendRewardTable : BaseTable<int, ClanAttendReward, ClanAttendRewardContainer, ClanAttendRewardTable>
    {
        /// <summary>
        /// Maps each clan level to its reward rows. Build only appends to these lists, so building
        /// again without Release would double the rows.
        /// </summary>
        private SortedList<int, List<ClanAttendReward>> _rewardTable = new SortedList<int, List<ClanAttendReward>>();

        protected override bool Build(ref string message, ClanAttendRewardContainer container, bool checkValidity)
        {
            if (checkValidity == true)
            {
                string invalid = string.Empty;

                // Only the type codes I, S and H are checked. Rows with any other code pass
                // validation unchecked.
                foreach (ClanAttendReward item in container.RewardList)
                {
                    if (item.RewardType == "I")
                    {
                        if (Evdebex.GameItem.GameItemTable.Instance.GetItemData(item.RewardID) == null)
                        {
                            invalid += string.Format("  [Cause: (ClanAttendRewardTable) ClanLevel:{0} Reward_Type:{1} RewardId:{2} is not exists GameItemTable!]\n",
                                item.ClanLevel, item.RewardType, item.RewardID);
                        }
                    }
                    else if (item.RewardType == "S")
                    {
                        if (Evdebex.Skill.SkillTable.Instance.GetSkillItemData(item.RewardID) == null)
                        {
                            invalid += string.Format("  [Cause: (ClanAttendRewardTable) ClanLevel:{0} Reward_Type:{1} RewardId:{2} is not exists SkillTable!]\n",
                                item.ClanLevel, item.RewardType, item.RewardID);
                        }
                    }
                    else if (item.RewardType == "H")
                    {
                        if (Evdebex.Coach.CoachTable.Instance.GetCoach(item.RewardID) == null)
                        {
                            invalid += string.Format("  [Cause: (ClanAttendRewardTable) ClanLevel:{0} Reward_Type:{1} RewardId:{2} is not exists CoachTable!]\n",
                                item.ClanLevel, item.RewardType, item.RewardID);
                        }
                    }
                }

                if (string.IsNullOrEmpty(invalid) == false)
                {
                    message += string.Format("Build Failed : {0}\n", base.XmlFileName);
                    message += invalid;
                    return false;
                }
            }

            foreach (ClanAttendReward item in container.RewardList)
            {
                List<ClanAttendReward> list = new List<ClanAttendReward>();
                // The first row of a level starts that level's list, and later rows for the same
                // level are appended to it.
                if (_rewardTable.ContainsKey(item.ClanLevel) == false)
                {
                    list.Add(item);
                    _rewardTable.Add(item.ClanLevel, list);
                }
                else
                {
                    _rewardTable[item.ClanLevel].Add(item);
                }
            }

            message += string.Format("Build Success : {0}, {1} items\n", base.XmlFileName, container.RewardList.Count);
            return true;
        }

        /// <summary>
        /// Gets the reward items.
        /// </summary>
        /// <returns>The reward items.</returns>
        /// <param name="clanLevel">Clan level.</param>
        /// <param name="attendCount">Attend count.</param>
        public List<RewardItem> GetRewardItems(int clanLevel, int attendCount)
        {
            List<RewardItem> rewardList = new List<RewardItem>();

            List<ClanAttendReward>rewardData;
            if (_rewardTable.TryGetValue(clanLevel, out rewardData) == false)
                return rewardList;

            rewardData = rewardData.FindAll(delegate (ClanAttendReward obj) { return obj.Person <= attendCount; });
            if (rewardData.Count == 0)
                return rewardList;
            int maxPerson = System.Linq.Enumerable.Max(rewardData, delegate (ClanAttendReward obj) { return obj.Person; });

            for (int i = 0; i < rewardData.Count; i++)
            {
                // Every remaining row is at or below maxPerson, so this test selects exactly the
                // rows equal to it.
                if (rewardData[i].Person >= maxPerson)
                {
                    rewardList.Add(new RewardItem(rewardData[i].RewardType, rewardData[i].RewardID, rewardData[i].RewardValue));
                }
            }

            return rewardList;
        }

        /// <summary>
        /// Gets the reward items.
        /// </summary>
        /// <returns>The reward items.</returns>
        /// <param name="clanLevel">Clan level.</param>
        public SortedList<int, List<RewardItem>> GetRewardItems(int clanLevel)
        {
            SortedList<int, List<RewardItem>> rewardList = new SortedList<int, List<RewardItem>>();
            List<ClanAttendReward> rewardData;
            if (_rewardTable.TryGetValue(clanLevel, out rewardData) == false)
                return rewardList;

            for (int i = 0; i < rewardData.Count; i++)
            {
                if (rewardList.ContainsKey(rewardData[i].Person) == false)
                {
                    List<RewardItem> rewardItemList = new List<RewardItem>();
                    rewardItemList.Add(new RewardItem(rewardData[i].RewardType, rewardData[i].RewardID, rewardData[i].RewardValue));
                    rewardList.Add(rewardData[i].Person, rewardItemList);
                }
                else
                {
                    rewardList[rewardData[i].Person].Add(new RewardItem(rewardData[i].RewardType, rewardData[i].RewardID, rewardData[i].RewardValue));
                }
            }

            return rewardList;
        }

        public override void Release()
        {
            items.Clear();
            // The field is always initialized, so this check only matters if it is ever set to
            // null elsewhere.
            if (_rewardTable != null)
                _rewardTable.Clear();
        }
    }
}
