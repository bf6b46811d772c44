/*
 * Turns the LevelData list stored in an Intent under LEVEL_TABLE into a table sorted by level,
 * read through the indexer or the static GetItem. Init must run first; lookups of absent levels
 * yield null.
 */
using System;
using System.Collections.Generic;
using Evdebex.Level;
using UnityEngine;

namespace TelteRex
{
    public class MaldivesLevelTable : MaldivesBase<MaldivesLevelTable>
    {
        private SortedDictionary<int, LevelData> _levelTable;

        public LevelData this[int level] {
            get {
                // A missing level raises KeyNotFoundException, which is caught here so callers get
                // null instead.
                try {
                    return _levelTable[level];
                }
                catch (Exception) {
                    return null;
                }
            }
        }

        public SortedDictionary<int, LevelData> LevelTable {
            get { return _levelTable; }
        }

        public override void Init(Intent it)
        {
            List<LevelData> _levelList = it["LEVEL_TABLE"] as List<LevelData>;

            _levelTable = new SortedDictionary<int, LevelData>();

            for (int i = 0; i < _levelList.Count; i++) {
                // Add throws on a repeated level, so every level in the list must be unique.
                _levelTable.Add((int)_levelList[i].level, _levelList[i]);
            }

            base.Init(it);
        }

        public static LevelData GetItem(int level) {
            if (!MaldivesLevelTable.Available) return null;

            return MaldivesLevelTable.Instance[level];
        }
    }
}
