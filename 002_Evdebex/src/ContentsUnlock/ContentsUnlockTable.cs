/*
 * Deserializes a ContentsUnlockTable XML document into ContentsUnlockData records and indexes them
 * by their ID string. Build rejects duplicate IDs, and lookups go either straight by ID or by a
 * linear scan matching an NPC ID.
 */
using System;
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.ContentsUnlock
{
    [System.Xml.Serialization.XmlRoot("ContentsUnlockTable")]
    [XmlOption(UsingFlags.Server | UsingFlags.Client)]
    public class ContentsUnlockContainer
    {
        [System.Xml.Serialization.XmlArray("Contents")]
        [System.Xml.Serialization.XmlArrayItem("Data", typeof(ContentsUnlockData))]
        public System.Collections.Generic.List<ContentsUnlockData> dataList { get; set; }
    }

    /// <summary>
    /// Each record's AchvId holds a comma-separated list of integer IDs, parsed on demand by
    /// AchvIdList.
    /// </summary>
    public class ContentsUnlockData
    {
        [System.Xml.Serialization.XmlAttribute("ID")]
        public string Id;
        [System.Xml.Serialization.XmlAttribute("NpcID")]
        public int NpcID = 0;
        [System.Xml.Serialization.XmlAttribute("Achv_ID")]
        public string AchvId;  
        [System.Xml.Serialization.XmlAttribute("Notify")]
        public bool Notify = false;

        [System.Xml.Serialization.XmlIgnore]
        public List<int> AchvIdList
        {
            get
            {
                // The parsed list is cached on first read, so later changes to AchvId are not seen
                // once the cache is filled.
                if (_achvIdList == null)
                {
                    // A null AchvId returns a fresh empty list without caching, so a later
                    // non-null AchvId is still parsed.
                    if (AchvId == null)
                    {
                        return new List<int>();
                    }
                    // For "101,205" this yields [101, 205]; an empty string or a piece that is not
                    // an integer makes int.Parse throw FormatException.
                    string[] strAchvIdList = AchvId.Split(',');
                    _achvIdList = new List<int>();
                    foreach (string achvId in strAchvIdList)
                    {
                        _achvIdList.Add(int.Parse(achvId));
                    }
                }
                return _achvIdList;
            }
        }

        private List<int> _achvIdList = null;

        [System.Xml.Serialization.XmlAttribute("StringID")]
        public string StringID;
    }

    public class ContentsUnlockTable : BaseTable<string, ContentsUnlockData, ContentsUnlockContainer, ContentsUnlockTable>
    {
        protected override bool Build(ref string message, ContentsUnlockContainer container, bool checkValidity)
        {
            foreach (ContentsUnlockData data in container.dataList)
            {
                // A repeated ID stops the build with false; records added before it remain in
                // items.
                if (items.ContainsKey(data.Id))
                {
                    message += string.Format("Build Failed : {0} \n", XmlFileName);
                    message += string.Format("  [Cause : Duplicated Key : {0}]\n", data.Id);
                    return false;
                }

                // Any exception from Add is turned into a build failure message instead of
                // propagating.
                try
                {
                    items.Add(data.Id, data);
                }
                catch (Exception e)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", e.ToString());
                    return false;
                }
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public override void Release()
        {
            items.Clear();
        }

        public ContentsUnlockData GetUnlockData( string contentsID )
        {
            ContentsUnlockData data = null;
            // Returns null when the ID is absent or items is null.
            if( items != null )
                items.TryGetValue(contentsID, out data);

            return data;
        }

        /// <summary>
        /// Scans every entry and returns the first whose NpcID matches; since NpcID defaults to 0,
        /// passing 0 can match any record without an NpcID attribute.
        /// </summary>
        public ContentsUnlockData GetUnlockData( int npcId )
        {
            foreach (KeyValuePair<string, ContentsUnlockData> pair in items)
            {
                if (pair.Value.NpcID == npcId)
                {
                    return pair.Value;
                }
            }
            return null;
        }
    }
}
