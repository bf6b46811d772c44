/*
 * Groups selectable gear IDs by group ID from flat select-product rows. The first row of a group
 * creates the group, and later rows append to it, so each group keeps its IDs in file order. Each
 * ID is checked with GearItemTable.Instance.Exists, which ties this build to that table's
 * contents.
 */
using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    public class GearSelectGroupData
    {     
        public int GroupID { get; set; }
        public List<int> GearsIDList { get; set; }

        public GearSelectGroupData(int groupID, int GearID)
        {
            GroupID = groupID;
            GearsIDList = new List<int>();
            GearsIDList.Add(GearID);
        }
                        
        /// <summary>
        /// A repeated ID within a group is appended again, not merged.
        /// </summary>
        public void Add(int GlovesID)
        {
            GearsIDList.Add(GlovesID);
        }
    }

    public class GearSelectGroupTable : BaseTable<int, GearSelectGroupData, GearSelectGroupContainer, GearSelectGroupTable>
    {
        protected override bool Build(ref string message, GearSelectGroupContainer container, bool checkValidity)
        {
            for (int i = 0; i < container.items.Count; i++)
            {
                GearSelectData selectData = container.items[i];
                if (selectData == null)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: GloveSelectData is Null]\n");
                    return false;
                }               

                // A gear ID that fails the check stops the whole build, and the message names its
                // group and ID.
                if(!GearItemTable.Instance.Exists(selectData.GlovesID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: GroupID:{0} GlovesID:{1} is Not Exists]\n", selectData.GroupID, selectData.GlovesID);
                    return false;
                }

                GearSelectGroupData groupData = null;
                // Rows (1,100), (1,101) and (2,100) yield group 1 with [100, 101] and group 2 with
                // [100].
                if (items.TryGetValue(selectData.GroupID,out groupData))
                {
                    groupData.Add(selectData.GlovesID);
                }
                else
                {
                    groupData = new GearSelectGroupData(selectData.GroupID, selectData.GlovesID);
                    items.Add(selectData.GroupID, groupData);
                }                
            }

            return true;
        }

        public override void Release()
        {
            if (items != null)
            {
                items.Clear();
            }
        }
    }
}
