/*
 * Maps one gear set row from XML and answers lookups over it. On the first query, the three
 * comma-separated target strings (Jab, Hook, Uppercut) are parsed into per-category lists sorted
 * by rarity, together with a reverse map from item ID to category. The dirty flag starts true and
 * Validate clears it, so these tables are built once. Validate looks up every ID in GearItemTable,
 * so that table must be loaded before the first query. GearSetTable.Build feeds option rows in
 * through Set, which groups them by rarity. GetOptions falls back to the nearest lower rarity that
 * has options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evdebex.GameItem;
using Evdebex.Xml;

namespace Evdebex.GearSet
{
    /// <summary>
    /// ギアセットテーブルのデータ
    /// </summary>
    public class GearSetData
    {
        /// <summary>
        /// ID
        /// </summary>
        [XmlAttribute("ID")]
        public int ID;

        /// <summary>
        /// 名前
        /// </summary>
        [XmlAttribute("Name")]
        public string NameId;

        /// <summary>
        /// 説明
        /// </summary>
        [XmlAttribute("Desc")]
        public string DescId;

        /// <summary>
        /// 構成部品
        /// </summary>
        [XmlAttribute("Parts")]
        public string PartsName;

        /// <summary>
        /// エフェクト
        /// </summary>
        [XmlAttribute("Effect")]
        public string EffectName;

        /// <summary>
        /// シーズン説明
        /// </summary>
        [XmlAttribute("Season")]
        public string SeasonDescId;

        /// <summary>
        /// ジャブアイテム情報(ID:グレードor「，」区切り)
        /// </summary>
        [XmlAttribute("Target_Jab")]
        public string Target_Jab;

        /// <summary>
        /// フックアイテム情報(ID:グレードor「，」区切り)
        /// </summary>
        [XmlAttribute("Target_Hook")]
        public string Target_Hook;

        /// <summary>
        /// アッパーアイテム情報(ID:グレードor「，」区切り)
        /// </summary>
        [XmlAttribute("Target_Uppercut")]
        public string Target_Uppercut;

        /// <summary>
        /// ジャブ効果説明
        /// </summary>
        [XmlAttribute("Target_Desc_Jab")]
        public string TargetDescJab;

        /// <summary>
        /// フック効果説明
        /// </summary>
        [XmlAttribute("Target_Desc_Hook")]
        public string TargetDescHook;

        /// <summary>
        /// アッパー効果説明
        /// </summary>
        [XmlAttribute("Target_Desc_Uppercut")]
        public string TargetDescUppercut;

        /// <summary>
        /// 演出
        /// </summary>
        [XmlAttribute("CutScene")]
        public string CutScene;

        /// <summary>
        /// シーケンス名
        /// </summary>
        [XmlAttribute("SequenceName")]
        public string SequenceName;

        /// <summary>
        /// List of SequenceName
        /// </summary>
        private List<string> _sequences;

        /// <summary>
        /// List of SequenceName
        /// </summary>
        public List<string> Sequences { 
            // The getter splits SequenceName on commas and trims each piece only on first read,
            // then caches the result. For example, "A, B" becomes ["A","B"], and "A,,B" keeps an
            // empty middle entry. Changing SequenceName after the first read has no effect on the
            // cached list.
            get
            {
                if (_sequences == null)
                {
                    if(string.IsNullOrEmpty(SequenceName))
                    {
                        _sequences = new List<string>();
                    }
                    else
                    {
                        _sequences = new List<string>(SequenceName.Split(','));
                        for (int i = 0; i < _sequences.Count; i++)
                        {
                            _sequences[i] = _sequences[i].Trim();
                        }    
                    }
                }
                return _sequences;
            }
        }

        /// <summary>
        /// ターゲットアイテムリスト
        /// </summary>
        private Dictionary<TargetCategory, SortedList<int, int>> TargetItems
        {
            // Every read goes through here so that the tables are built before they are used.
            get
            {
                if (dirty)
                {
                    Validate();
                }

                return targetItems;
            }
        }

        /// <summary>
        /// 情報の検証、装備品リストの作成を行います
        /// </summary>
        private void Validate()
        {
            // Both tables are cleared first so that a rerun cannot leave stale entries behind.
            targetItems.Clear();
            categoryTable.Clear();

            // Walks the enum values from Jab up to Uppercut. GetTargetParam returns null for any
            // value in that range other than the three named ones.
            for(var i = TargetCategory.Jab; i <= TargetCategory.Uppercut; i++)
            {
                var param = GetTargetParam(i);

                int[] values;
                GameItemData.ParseParam(param, out values);

                // When parsing yields null, the category gets no list at all.
                // GetTargetItems(category) then returns null instead of an empty array.
                if (values != null)
                {
                    SortedList<int, int> list;

                    if (!targetItems.TryGetValue(i, out list))
                    {
                        list = new SortedList<int, int>();
                        targetItems[i] = list;
                    }

                    foreach(var id in values)
                    {
                        // IDs missing from GearItemTable are skipped silently. Because dirty stays
                        // false after this method, an ID missing at the first build stays missing.
                        var gearItem = GearItemTable.Instance.Get(id);

                        if (gearItem != null)
                        {
                            // The list is keyed by rarity, so two IDs with the same rarity in one
                            // category keep only the later one. For example, ID 10 and ID 11, both
                            // rarity 2, leave {2: 11}, yet both IDs still map to the category. If
                            // one ID appears in several categories, the last category wins,
                            // because the loop runs Jab, then Hook, then Uppercut.
                            list[gearItem.rarity] = id;
                            categoryTable[id] = i;
                        }
                    }
                }
            }

            // Nothing in this class sets dirty back to true.
            dirty = false;
        }

        /// <summary>
        /// 検索キーに対応する装備アイテム群のパラメータを返します
        /// </summary>
        /// <param name="category">検索キー</param>
        /// <returns></returns>
        private string GetTargetParam(TargetCategory category)
        {
            switch (category)
            {
                case TargetCategory.Jab:
                    return Target_Jab;
                case TargetCategory.Hook:
                    return Target_Hook;
                case TargetCategory.Uppercut:
                    return Target_Uppercut;
            }

            return null;
        }

        /// <summary>
        /// 検索キーに対応する説明文を返します
        /// </summary>
        /// <param name="category">検索キー</param>
        /// <returns></returns>
        public string GetTargetDesc(TargetCategory category)
        {
            switch (category)
            {
                case TargetCategory.Jab:
                    return TargetDescJab;
                case TargetCategory.Hook:
                    return TargetDescHook;
                case TargetCategory.Uppercut:
                    return TargetDescUppercut;
            }

            return null;
        }

        /// <summary>
        /// 引数に対応する検索キー(TargetCategory)を返します
        /// </summary>
        /// <param name="itemId">装備アイテム</param>
        /// <returns></returns>
        public TargetCategory GetTargetCategory(int itemId)
        {
            TargetCategory category = TargetCategory.Invalid;

            // Builds the tables on first use, just as the TargetItems property does.
            if (dirty)
            {
                Validate();
            }

            categoryTable.TryGetValue(itemId, out category);

            return category;
        }

        /// <summary>
        /// 進捗度を算出します（マキワラ・ニーハイ・ヘッド集まった数/3）
        /// </summary>
        /// <param name="equips">装備アイテム一覧</param>
        /// <returns></returns>
        public float GetProgress(List<GearItem> equips)
        {
            // Collects each matched category once, however many equipped gears fall in it.
            HashSet<TargetCategory> targetItems = new HashSet<TargetCategory>();
            if (equips != null)
            {
                foreach (var gear in equips)
                {
                    if (gear != null)
                    {
                        var category = GetTargetCategory(gear.id);
                        if (category != TargetCategory.Invalid)
                        {
                            if (!targetItems.Contains(category))
                            {
                                targetItems.Add(category);
                            }
                        }
                    }
                }
            }

            // The denominator is the number of TargetCategory members minus one. With Invalid plus
            // three categories, that is 3, so two distinct categories equipped give 2 / 3 ≈ 0.667.
            var maxItem = Enum.GetValues(typeof(TargetCategory)).Length - 1.0f;
            return targetItems.Count / maxItem;
        }

        /// <summary>
        /// 検索キーに対応する装備アイテムのうち最高レアリティのものを返します
        /// </summary>
        /// <param name="category">検索キー</param>
        /// <returns></returns>
        public int GetTargetItem(TargetCategory category)
        {
            SortedList<int, int> list = null;
            // Reads through the property, which builds the tables on first use.
            TargetItems.TryGetValue(category, out list);

            if(list != null && list.Count > 0)
            {
                // SortedList keeps keys in ascending rarity, so the last value is the
                // highest-rarity item. For example, {1: 100, 3: 300} returns 300. A missing or
                // empty list returns 0.
                return list.Values[list.Count - 1];
            }

            return 0;
        }

        /// <summary>
        /// 検索キーに対応する装備アイテムのうち最低レアリティのものを返します
        /// </summary>
        /// <param name="category">検索キー</param>
        /// <returns></returns>
        public int GetTargetMinItem(TargetCategory category)
        {
            SortedList<int, int> list = null;
            TargetItems.TryGetValue(category, out list);

            if (list != null && list.Count > 0)
            {
                // The first value is the lowest-rarity item. For {1: 100, 3: 300}, that is 100.
                return list.Values[0];
            }

            return 0;
        }
        /// <summary>
        /// 検索キーに対応する装備アイテム群を返します
        /// </summary>
        /// <param name="category">検索キー</param>
        /// <returns></returns>
        public int[] GetTargetItems(TargetCategory category)
        {
            if(dirty)
            {
                Validate();
            }

            SortedList<int, int> list = null;
            targetItems.TryGetValue(category, out list);

            if(list != null)
            {
                // The values come back ordered by ascending rarity.
                return list.Values.ToArray();
            }

            return null;
        }

        /// <summary>
        /// ギアセットオプションの設定
        /// </summary>
        /// <param name="optionData">オプションデータ</param>
        public void Set(GearSetOptionData optionData)
        {
            // Rows that belong to another set ID, and null rows, are ignored. This lets a caller
            // pass rows without pre-filtering them.
            if (optionData == null || ID != optionData.SetId)
            {
                return;
            }

            HashSet<int> optionTable = null;

            if (!this.optionTable.TryGetValue(optionData.Rarity, out optionTable))
            {
                optionTable = new HashSet<int>();
                this.optionTable[optionData.Rarity] = optionTable;

            }

            // The HashSet drops duplicate option IDs, so a repeated XML row adds nothing.
            if(!optionTable.Contains(optionData.OptionId))
            {
                optionTable.Add(optionData.OptionId);
            }
        }

        /// <summary>
        /// ギアセットオプションの取得
        /// </summary>
        /// <param name="rarity">レアリティ</param>
        /// <returns>オプションID一覧</returns>
        public int[] GetOptions(int rarity)
        {
            HashSet<int> optionTable = null;

            // 取得できない場合は一個若いものから取得
            if (!this.optionTable.TryGetValue(rarity, out optionTable) && this.optionTable.Count > 0)
            {
                // The keys are already sorted ascending, which BinarySearch needs. On a miss,
                // ~index is the insertion point, and ~index - 1 is the largest rarity below the
                // requested one. The clamp sends a rarity below every key to the smallest key.
                // With keys {1, 3, 5}, rarity 4 gives ~2 - 1 = 1, which is key 3. Rarity 0 gives
                // -1, clamped to key 1. Rarity 9 gives 2, which is key 5.
                var rarityList = this.optionTable.Keys.ToList();
                var index = rarityList.BinarySearch(rarity);
                if (index < 0)
                {
                    index = ~index - 1;
                }

                index = Math.Max(0, Math.Min(index, rarityList.Count - 1));

                var rarityKey = this.optionTable.Keys[index];
                this.optionTable.TryGetValue(rarityKey, out optionTable);
            }

            // Null is returned only when no option rows were ever set for this gear set.
            if (optionTable == null)
            {
                return null;
            }
            return optionTable.ToArray();
        }

        /// <summary>
        /// 全ターゲットアイテムリストを返す
        /// </summary>
        /// <returns>ターゲットアイテムIDリスト</returns>
        public int[] GetTargetItems()
        {
            if (dirty)
            {
                Validate();
            }

            if (categoryTable == null || categoryTable.Count == 0)
            {
                return null;
            }

            // Returns every target ID that resolved in GearItemTable, across all categories. The
            // order follows dictionary enumeration, not rarity.
            return categoryTable.Keys.ToArray();
        }

        /// <summary>
        /// ダーティフラグ
        /// </summary>
        private bool dirty = true;

        /// <summary>
        /// オプションテーブル
        /// </summary>
        private SortedList<int, HashSet<int>> optionTable = new SortedList<int, HashSet<int>>();

        /// <summary>
        /// ターゲットアイテムテーブル
        /// </summary>
        private Dictionary<TargetCategory, SortedList<int, int>> targetItems = new Dictionary<TargetCategory, SortedList<int, int>>();

        /// <summary>
        /// カテゴリテーブル
        /// </summary>
        private Dictionary<int, TargetCategory> categoryTable = new Dictionary<int, TargetCategory>();
    }
}
