/*
 * Holds one completed gear set as found by GearSetTable.GetGearSet. It stores the set ID, the
 * per-category gears, and the rarity, level and max level of the representative gear. The
 * constructor resolves the set's options for that rarity: it asks GearSetData.GetOptions, which
 * may fall back to a lower rarity, and then looks each option up in GearOptionTable.
 */
using System.Collections.Generic;
using System.Linq;
using Evdebex.Xml;
using Evdebex.GameItem;

namespace Evdebex.GearSet
{
    /// <summary>
    /// ギアセットアイテム
    /// </summary>
    public class GearSetItem
    {
        #region セット情報
        /// <summary>
        /// セットIDを返します
        /// </summary>
        public int SetId { get; private set; }

        /// <summary>
        /// レアリティを返します
        /// </summary>
        public int Rarity { get; private set; }

        /// <summary>
        /// 現在のセットのレベルを返します
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// 最大レベルを返します
        /// </summary>
        public int MaxLevel { get; private set; }

        /// <summary>
        /// セットデータを返します
        /// </summary>
        public GearSetData SetData { get; private set; }

        /// <summary>
        /// オプションを返します
        /// </summary>
        public List<GearOption> Options { get; private set; }

        /// <summary>
        /// 装備リストを返します
        /// </summary>
        public List<GearItem> Gears { 
            // Builds a new list on every read, in dictionary order. Callers that hold the list do
            // not see later changes to the dictionary.
            get { return targetGears == null ? null : targetGears.Values.ToList() ; } 
        }
        #endregion

        /// <summary>
        /// ターゲットギア
        /// </summary>
        private Dictionary<TargetCategory, GearItem> targetGears;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="setId">ギアセットID</param>
        /// <param name="represent">データベースの中から指定したレアリティと一致した装備を代表者として設定します</param>
        /// <param name="gears">装備リスト</param>
        public GearSetItem(int setId, GearItem represent, Dictionary<TargetCategory, GearItem> gears)
        {
            SetId = setId;

            // Requires setId to exist in GearSetTable and represent to be non-null; otherwise the
            // dereferences below throw.
            SetData = GearSetTable.Instance.Get(setId);

            // The set's level and rarity come from the representative gear, which GetGearSet picks
            // as the weakest piece.
            this.Level = represent.level;
            MaxLevel = represent.MaxLevel;

            Rarity = represent.Rarity;
            this.targetGears = gears;

            // オプションの作成
            Options = new List<GearOption>();
            var optionIds = SetData.GetOptions(Rarity);
            if (optionIds != null)
            {
                foreach (var optionId in optionIds)
                {
                    // Option IDs that GearOptionTable does not know are skipped, so Options can be
                    // shorter than the ID list.
                    var data = Evdebex.GameItem.GearOptionTable.Instance.Get(optionId);
                    if (data != null)
                    {
                        Options.Add(data);
                    }
                }
            }
        }

        /// <summary>
        /// 指定したギアが含まれているか調べます
        /// </summary>
        /// <param name="gear">検索ギア</param>
        /// <returns>true:含まれている</returns>
        public bool Contains(GearItem gear)
        {
            // Each use of Gears rebuilds the list from the dictionary, so this check and the loop
            // each work on a fresh copy.
            if (gear == null || Gears == null || Gears.Count == 0)
            {
                return false;
            }

            foreach(var g in Gears)
            {
                // A gear matches only if both its serial (sn) and its item ID match.
                if (g.sn == gear.sn && g.id == gear.id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定したターゲットのギアを返します
        /// </summary>
        /// <param name="target">ターゲット</param>
        /// <returns>NULLの場合がある</returns>
        public GearItem GetTargetItem(TargetCategory target)
        {
            GearItem gear = null;

            if (targetGears != null)
            {
                targetGears.TryGetValue(target, out gear);
            }

            return gear;
        }

        /// <summary>
        /// 文字列を返します
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // For example, this yields "[GearSet] SetID = 5 / Rarity = 2 / Level = 10".
            return string.Format("[GearSet] SetID = {0} / Rarity = {1} / Level = {2}", SetId, Rarity, Level);
        }
    }
}
