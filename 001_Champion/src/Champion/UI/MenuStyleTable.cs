/*
 * Loads menu style definitions and top-menu tooltip rows from one XML table and indexes both by
 * key. Instance loads one shared table on first access. Load builds a name-to-MenuStyleData
 * dictionary and a Value-to-TopmenuTooltipData dictionary. MenuStyleData collects its five AssetN
 * attributes into one assets list through write-only setters that parse each name into an
 * AssetType.
 */
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Evdebex;

namespace Champion.UI
{
    [XmlRoot("MenuStyleTable")]
    public class MenuStyleTable
        : XmlContainer<MenuStyleTable>
    {
        [XmlIgnore]
        public static readonly string XmlFileName = "MenuStyleTable";

        /// <summary>
        /// Set only by Instance. Calling Load directly returns a separate table that is not stored
        /// here.
        /// </summary>
        private static MenuStyleTable _instance;
        public static MenuStyleTable Instance
        {
            get
            {
                // Only the first access loads; later accesses return the cached table.
                if (_instance == null)
                {
                    _instance = Load();
                }

                return _instance;
            }
        }

        private Dictionary<string, MenuStyleData> table;
        private Dictionary<string, TopmenuTooltipData> topmenuTooltupTable;

        [XmlArray("MenuStyles")]
        [XmlArrayItem("Data", typeof(MenuStyleData))]
        public List<MenuStyleData> items {get; set;}

        [XmlArray("TopmenuTooltipTable")]
        [XmlArrayItem("Data", typeof(TopmenuTooltipData))]
        public List<TopmenuTooltipData> topmenuTooltipItems {get; set;}


        public static MenuStyleTable Load()
        {
            MenuStyleTable table = XmlContainer<MenuStyleTable>.Load(XmlFileName, !Application.isPlaying || ContainerLoader.isLocalBuild);
            table.table = new Dictionary<string, MenuStyleData>();

            // Expects both lists to be present after deserialization. Unlike the other tables, no
            // exception is caught here.
            for (int i = 0; i < table.items.Count; i++)
            {
                MenuStyleData data = table.items[i];
                // The indexer overwrites on a repeated name, so the last row with that name wins
                // instead of throwing.
                table.table[data.name] = data;
            }

            table.topmenuTooltupTable = new Dictionary<string, TopmenuTooltipData>();

            for (int i = 0; i < table.topmenuTooltipItems.Count; i++)
            {
                TopmenuTooltipData data = table.topmenuTooltipItems[i];
                // Keyed by Value, with the same last-row-wins rule for repeats.
                table.topmenuTooltupTable[data.Value] = data;
            }


            return table;
        }

        public MenuStyleData Get(string styleName)
        {
            MenuStyleData data = null;

            if (!string.IsNullOrEmpty(styleName))
            {
                table.TryGetValue(styleName, out data);
            }

            return data;
        }

        public TopmenuTooltipData GetTopmenuTooltipData(string valueName)
        {
            TopmenuTooltipData data = null;

            if (!string.IsNullOrEmpty(valueName))
            {
                topmenuTooltupTable.TryGetValue(valueName, out data);
            }

            return data;
        }
    }

    public class MenuStyleData
    {
        [XmlAttribute("Name")]
        public string name;

        [XmlAttribute("Asset1")]
        public string asset1
        {
            get { throw new System.AccessViolationException("Use assets instead"); }
            // Each AssetN setter appends to assets, so any Asset1 to Asset5 attributes that parse
            // to a valid type all end up in the one list.
            set { AddAsset(value); }
        }

        [XmlAttribute("Asset2")]
        public string asset2
        {
            get { throw new System.AccessViolationException("Use assets instead"); }
            set { AddAsset(value); }
        }

        [XmlAttribute("Asset3")]
        public string asset3
        {
            get { throw new System.AccessViolationException("Use assets instead"); }
            set { AddAsset(value); }
        }

        [XmlAttribute("Asset4")]
        public string asset4
        {
            get { throw new System.AccessViolationException("Use assets instead"); }
            set { AddAsset(value); }
        }

        [XmlAttribute("Asset5")]
        public string asset5
        {
            get { throw new System.AccessViolationException("Use assets instead"); }
            set { AddAsset(value); }
        }

        [XmlIgnore]
        public List<AssetType> assets { get; private set; }

        [XmlAttribute("Show")]
        public bool show;

        [XmlAttribute("CommonMenu")]
        public bool enableCommonMenu;

        [XmlAttribute("Overlay")]
        public bool overlay;

        private void AddAsset(string typeName)
        {
            EnumUtil<AssetType> enumUtil = EnumUtil<AssetType>.Instance;

            AssetType type = AssetType.Invalid;
            // Names that fail to parse, or that parse to Invalid, are ignored. Repeats are kept,
            // so the same type in Asset1 and Asset3 appears twice.
            if (!enumUtil.TryParse(typeName, out type) || type == AssetType.Invalid)
            {
                return;
            }

            if (assets == null)
            {
                assets = new List<AssetType>();
            }

            assets.Add(type);
        }
    }
}
