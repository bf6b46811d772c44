/*
 * Describes a group of NPCs read from XML attributes, keeping the NPC list as a comma-separated
 * string and turning it into integers on first use. Membership tests, counts and the 1-based stage
 * position of an NPC all go through the cached NpcIdxList, so they share the same parsing.
 */
using System;
using System.Xml.Serialization;

namespace Evdebex.Npc
{
    #region NpcGroupData
    public class NpcGroupData
    {
        public static readonly int TraningGroupId;

        [XmlAttribute("Chapter")]
        public int GroupID;

        [XmlAttribute("Difficult")]
        public int Difficult;

        [XmlAttribute("Npc_Idx")]
        public string _npcIds;

        [XmlAttribute("String_PlaceTitle")]
        public string GroupNameID;

        [XmlAttribute("Stadium")]
        public string StadiumName;

        [XmlIgnore]
        private int[] _npcIdxList;
        [XmlIgnore]
        public int[] NpcIdxList
        {
            get
            {
                // Parsed once and cached, so later changes to _npcIds are not seen. _npcIds must
                // be set, and every comma-separated entry must parse as an int, or int.Parse
                // throws.
                if (_npcIdxList == null)
                {
                    string[] texts = _npcIds.Split(new char[] { ',' });
                    _npcIdxList = new int[texts.Length];

                    for (int i = 0; i < texts.Length; ++i)
                        _npcIdxList[i] = int.Parse(texts[i]);
                }

                return _npcIdxList;
            }
        }

        public int npcCount
        {
            get
            {
                if (NpcIdxList == null)
                {
                    return 0;
                }
                return NpcIdxList.Length;
            }
        }

        public bool hasNpc(int npcId)
        {
            foreach (int id in NpcIdxList)
            {
                if (id == npcId)
                    return true;
            }

            return false;
        }

        public bool GetStageNumber(int npcId, out int number)
        {
            number = 0;

            if (NpcIdxList != null)
            {
                for (int i = 0; i < NpcIdxList.Length; ++i)
                {
                    if (NpcIdxList[i] == npcId)
                    {
                        // Stage numbers are 1-based positions in the list: for "7,3,9", npcId 3
                        // gives 2.
                        number = i + 1;
                        return true;
                    }
                }
            }

            // number stays 0 when the NPC is not in the group.
            return false;
        }

        public bool isTraining
        {
            get
            {
                return GroupID == TraningGroupId;
            }
        }
    }


    #endregion // NpcGroupData
}
