/*
 * Loads gear set data and answers which set a gear belongs to and whether an equipped list
 * completes one. Build registers each set by ID, maps every target item ID to its set, then passes
 * option rows to their sets, then records the current season. Registering sets calls
 * GearSetData.GetTargetItems, which builds that set's lookups from GearItemTable, so GearItemTable
 * must be built first. GetGearSet groups gears by set and category, picks a weakest representative
 * per set, and returns a GearSetItem for a set whose three categories are all filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evdebex.Xml;
using Evdebex.GameItem;

namespace Evdebex.GearSet
{
    /// <summary>
    /// GearSetTable 
    /// </summary>
    public class GearSetTable : BaseTable<int, GearSetData, GearSetContainer, GearSetTable>
    {
        #region Public Property
        /// <summary>
        /// 現在のシーズン
        /// </summary>
        public SeasonData CurrentSeason { get; private set; }
        #endregion

        #region Public Method
        /// <summary>
        /// ビルドする 
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="container">コンテナ</param>
        /// <param name="checkValidity">チェックするかどうか</param>
        /// <returns>ビルドに成功したかどうか</returns>
        protected override bool Build(ref string message, GearSetContainer container, bool checkValidity)
        {
            // データ校正
            if (checkValidity)
            {
                string errorMessage;
                if (!CheckValid(container, out errorMessage))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += errorMessage;
                    return false;
                }
            }

            // アイテムの振り分け
            foreach (var data in container.Sets)
            {
                // The indexer overwrites an entry, so when checkValidity is false a duplicate ID
                // silently replaces the earlier set.
                items[data.ID] = data;

                // This call builds the set's item tables now, reading GearItemTable.
                var targetItems = data.GetTargetItems();
                if (targetItems != null)
                {
                    foreach (var item in targetItems)
                    {
                        // An item listed in two sets maps to whichever set comes later in the XML.
                        gearTable[item] = data;
                    }
                }
            }

            // オプションの設定
            foreach (var data in container.Options)
            {
                // Option rows run after every set is registered, so any row order in the XML
                // works. Rows for unknown set IDs are dropped.
                var gearSet = Get(data.SetId);
                if (gearSet != null)
                {
                    gearSet.Set(data);
                }
            }

            // シーズンの設定
            CurrentSeason = container.Season;

            // The count reflects distinct IDs after any overwrites, not the number of XML rows.
            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// データを検証する
        /// </summary>
        /// <param name="container">コンテナ</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>検証に成功したかどうか</returns>
        protected bool CheckValid(GearSetContainer container, out string errorMessage)
        {
            bool valid = true;
            errorMessage = null;

            HashSet<int> spot = new HashSet<int>();

            foreach (var data in container.Sets)
            {
                // ID
                if (spot.Contains(data.ID))
                {
                    // Appending to a null string works in C#. Every repeat after the first adds a
                    // line, so IDs 1, 2, 1, 1 give two Conflict lines for ID 1.
                    errorMessage += string.Format(" * Conflict: ID = {0}\n", data.ID);
                    valid = false;
                }
                else
                {
                    spot.Add(data.ID);
                }
            }

            return valid;
        }

        /// <summary>
        /// テーブルを空にする
        /// </summary>
        public override void Release()
        {
            items.Clear();
            gearTable.Clear();
            // GetSeasonSet returns null until the next Build sets a season again.
            CurrentSeason = null;
        }

        /// <summary>
        /// セットで揃うたギアのリストから成立しているギアセットデータを返す
        /// </summary>
        /// <param name="gears">ギアリスト</param>
        /// <returns>ギアセットデータ</returns>
        public GearSetItem GetGearSet(List<GearItem> gears)
        {
            // 装備リストチェック
            if (gears == null || gears.Count == 0)
            {
                return null;
            }

            // ギアセット別最高ギアリスト
            Dictionary<int, GearItem> represents = new Dictionary<int, GearItem>();
            // ギアセット別ギアセットターゲットギアリスト
            Dictionary<int, Dictionary<TargetCategory, GearItem>> targetGears = new Dictionary<int, Dictionary<TargetCategory, GearItem>>();

            foreach (var gear in gears)
            {
                if (gear == null)
                {
                    continue;
                }

                var gearId = gear.id;

                // ギアセットを保有しているかチェック
                var setData = Find(gearId);
                if (setData == null)
                {
                    continue;
                }

                // ギアセットの対象装備カテゴリーかチェック
                var category = setData.GetTargetCategory(gearId);
                if (category == TargetCategory.Invalid)
                {
                    continue;
                }

                // ターゲットギアリストに追加
                Dictionary<TargetCategory, GearItem> _targetGears;
                if (!targetGears.TryGetValue(setData.ID, out _targetGears))
                {
                    _targetGears = new Dictionary<TargetCategory, GearItem>();
                    targetGears[setData.ID] = _targetGears;
                }

                // A second gear in the same category of the same set replaces the first.
                _targetGears[category] = gear;

                // 代表のギアに設定するか
                GearItem represent = null;
                represents.TryGetValue(setData.ID, out represent);

                // The representative is the lowest-rarity gear, with ties broken by the lower
                // level. For example, from (rarity 3, level 5), (rarity 2, level 9) and (rarity 2,
                // level 4), it picks rarity 2, level 4.
                if (represent == null || gear.Rarity < represent.Rarity || (gear.Rarity == represent.Rarity && gear.level < represent.level))
                {
                    represents[setData.ID] = gear;
                }
            }

            GearSetItem gearSet = null;
            // 全部そろっている場合
            foreach (var pairs in targetGears)
            {
                var setId = pairs.Key;

                var targetGearPair = pairs.Value;
                // 3つ揃っているかチェック
                if (targetGearPair != null && targetGearPair.Count == 3)
                {
                    GearItem represent = null;
                    represents.TryGetValue(setId, out represent);

                    // represent is non-null here, because every gear that enters targetGears also
                    // sets a representative for its set.
                    gearSet = new GearSetItem(setId, represent, targetGearPair);

                    break;
                }
            }

            return gearSet;
        }

        /// <summary>
        /// セットの構成に入っているかどうか
        /// </summary>
        /// <param name="itemId">装備アイテムID</param>
        /// <returns>true: 入っている</returns>
        public bool IsSetTarget(int itemId)
        {
            // This is true only for item IDs that Build mapped through a set's target strings.
            return Find(itemId) != null;
        }

        /// <summary>
        /// 装備アイテムIDからギアセットを検索する
        /// </summary>
        /// <param name="itemId">検索アイテム</param>
        /// <returns>該当ギアセット</returns>
        public GearSetData Find(int itemId)
        {
            GearSetData data = null;
            // Null means the item belongs to no set.
            gearTable.TryGetValue(itemId, out data);
            return data;
        }

        /// <summary>
        /// 現在のシーズンのデータを返します
        /// </summary>
        /// <returns>シーズンデータ</returns>
        public GearSetData GetSeasonSet()
        {
            if (CurrentSeason != null)
            {
                // Looks up the season's set through the base table by ID. This can still be null
                // if no set has that ID.
                return Get(CurrentSeason.SetID);
            }

            return null;
        }

        /// <summary>
        /// IDでソートされたギアセットデータのリストを返します
        /// </summary>
        /// <returns></returns>
        public List<GearSetData> GetSortedGearSetDatas()
        {
            // Returns a new list sorted by ascending ID, so the caller can reorder it without
            // touching the table.
            var datas = new List<GearSetData>(Items.Values);
            datas.Sort((GearSetData data1, GearSetData data2) =>
            {
                return data1.ID.CompareTo(data2.ID);
            });

            return datas;
        }
        #endregion

        #region Private Variable
        /// <summary>
        /// ギアテーブル
        /// </summary>
        private Dictionary<int, GearSetData> gearTable = new Dictionary<int, GearSetData>();
        #endregion
    }
}
