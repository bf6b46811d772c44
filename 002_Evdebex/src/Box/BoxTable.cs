/*
 * Indexes boxes by BoxID and groups the box item rows by GroupID. It then answers box lookups,
 * item listings, drop percentages and random draws. Build must run before GetBoxItems,
 * GettableRate and GetRewardItem, because those read the BoxDataGroup dictionary that Build
 * creates. A box's GroupID selects its pool, and a rate_id narrows the pool to rows whose
 * RateGroup matches. Each row's Rate is the weight for the displayed percentage, and it is also
 * passed as the Probability of that row for GameItemRandomChoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.Rewards;

namespace Evdebex.Box
{
    public class BoxTable : BaseTable<int, BoxData, BoxContainer, BoxTable>
    {
        /// <summary>
        /// 상자 아이템 목록
        /// </summary>
        public Dictionary<int, List<BoxDataGroup>> BoxDataGroup { get; private set; }

        /// <summary>
        /// 테이블 로드 후 호출
        /// container에 있는 데이터들 Build
        /// </summary>
        /// <param name="message"></param>
        /// <param name="container"></param>
        /// <param name="checkValidity"></param>
        protected override bool Build(ref string message, BoxContainer container, bool checkValidity)
        {
            // A fresh dictionary on every Build, so group rows from an earlier build do not carry
            // over.
            BoxDataGroup = new Dictionary<int, List<BoxDataGroup>>();
            foreach (BoxData data in container.boxs)
            {
                // A duplicate BoxID stops the build at once. Boxes added to Items before the
                // duplicate stay there, and the group rows are not indexed.
                if (Items.ContainsKey(data.BoxID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: RewardGroupID : {0} is Duplicate!]\n", data.BoxID);
                    return false;
                }

                Items.Add(data.BoxID, data);
            }

            // Rows keep their file order inside each group list. Several rows with the same ItemID
            // are all kept.
            for (int i = 0; i < container.groups.Count; ++i)
            {
                BoxDataGroup group = container.groups[i];
                
                if (!BoxDataGroup.ContainsKey(group.GroupID))
                {
                    BoxDataGroup.Add(group.GroupID, new List<BoxDataGroup>());
                }

                BoxDataGroup[group.GroupID].Add(group);
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, Items.Count);
            return true;
        }

        /// <summary>
        /// 상자 데이터 가져오기
        /// </summary>
        /// <param name="boxID"></param>
        /// <returns></returns>
        public BoxData GetBoxData(int boxID)
        {
            BoxData boxData = null;
            // TryGetValue leaves boxData null when the id is unknown, so a miss returns null
            // rather than throwing.
            Items.TryGetValue(boxID, out boxData);

            return boxData;
        }

        /// <summary>
        /// 상자 정보 자세히 보기
        /// </summary>
        /// <param name="boxId"></param>
        /// <returns></returns>
        public List<int> GetBoxItems(int boxId)
        {
            // Returns null when the box is unknown or its GroupID has no rows. Otherwise it
            // returns the ItemIDs of every row in the group, across all rate groups and including
            // repeats.
            BoxData boxData = GetBoxData(boxId);
            
            if (boxData != null)
            {
                List<BoxDataGroup> boxgroup = null;
                BoxDataGroup.TryGetValue(boxData.GroupID, out boxgroup);
                if (boxgroup != null)
                {
                    return boxgroup.Select(p => p.ItemID).ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// 박스 아이템 가질 확률
        /// </summary>
        /// <param name="group_id"></param>
        /// <param name="rate_id"></param>
        /// <param name="itemid"></param>
        /// <returns></returns>
        public float GettableRate(int group_id, int rate_id, int itemid)
        {
            // An unknown group gives a rate of 0 instead of throwing.
            if (!BoxDataGroup.ContainsKey(group_id))
            {
                return 0;
            }

            //풀
            List<Box.BoxDataGroup> source = BoxDataGroup[group_id];
            // First pass: the total weight of the chosen rate group. Example: rows (RateGroup 1,
            // Rate 30, item 10), (1, 70, item 11) and (2, 50, item 12) give a sum of 100 for
            // rate_id 1. If every matching Rate is 0, the division below is 0/0 and returns NaN.
            int sum = 0;
            foreach (Box.BoxDataGroup kv in source)
            {
                if (rate_id == kv.RateGroup)
                {
                    sum += kv.Rate;
                }
            }
            

            // Second pass: the first row matching both rate group and item sets the result. In the
            // example, item 11 gives 70/100*100 = 70. A later row for the same item in the same
            // rate group is not counted.
            foreach (Box.BoxDataGroup kv in source)
            {
                if (rate_id == kv.RateGroup && itemid == kv.ItemID)
                {
                    return ((float)(kv.Rate) / (float)sum) * 100f;
                }
            }

            return 0;
        }

        /// <summary>
        /// 랜덤 박스 상품 뽑기
        /// </summary>
        /// <param name="group_id"></param>
        /// <param name="rate_id"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<RewardItem> GetRewardItem(int group_id, int rate_id, int count)
        {
            // An unknown group returns null, not an empty list, so callers must check for null.
            if (!BoxDataGroup.ContainsKey(group_id))
            {
                return null;
            }

            //풀
            List<Box.BoxDataGroup> source = BoxDataGroup[group_id];

            // The pool holds only the rows of the requested rate group, with Rate widened to ulong
            // as the Probability weight.
            List<RandomItemData> selectablePool = new List<RandomItemData>();
            foreach (Box.BoxDataGroup kv in source)
            {
                if (rate_id == kv.RateGroup)
                {
                    selectablePool.Add(new RandomItemData() { Probability = (ulong)kv.Rate, Item = kv });
                }
            }

            List<RewardItem> reward = new List<RewardItem>();
            // Draws count times from the same pool, so the same item can come back more than once.
            // A count of 0 or less returns an empty list.
            for (int i = 0; i < count; i++)
            {
                Box.BoxDataGroup random = GameItemRandomChoice.ChoiceOne(selectablePool).Item as Box.BoxDataGroup;
                reward.Add(new RewardItem() { ID = random.ItemID, TYPE = random.ItemKind, VALUE = random.Value });
            }

            return reward;
        }

        /// <summary>
        /// 릴리즈에서 items와 상자 그룹 정리
        /// </summary>
        public override void Release()
        {
            Items.Clear();
            // Release can run before any Build, when the dictionary is still null.
            if (BoxDataGroup != null)
            {
                BoxDataGroup.Clear();
            }
        }
    }
}
