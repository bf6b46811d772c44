/*
 * Two lookup tables built from XML containers. SuperRichMissionTable keys SuperRichMissionData by
 * Id, and it also indexes SuperRichMission entries both by their own Id and grouped under
 * ParentID. SuperRichTable keys SuperRichData by Id and groups the entries by Category, sorting
 * each group by Order once at build time. Both fail the build on a duplicate Id in their main
 * list, and both append a success line with the item count.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    public class SuperRichMissionTable : BaseTable<int, SuperRichMissionData, SuperRichMissionContainer, SuperRichMissionTable>
    {
        /// <summary>
        /// Maps a mission Id to its first SuperRichMission; later entries with the same Id are not
        /// stored here.
        /// </summary>
        private Dictionary<int, SuperRichMission> _superrichmissio0nlist = new Dictionary<int, SuperRichMission>();
        /// <summary>
        /// Maps a ParentID to every SuperRichMission under it, in file order, duplicates included.
        /// </summary>
        private Dictionary<int, List<SuperRichMission>> _superrichmission = new Dictionary<int, List<SuperRichMission>>();

        protected override bool Build(ref string message, SuperRichMissionContainer container, bool checkValidity)
        {
            foreach (SuperRichMissionData item in container.items)
            {
                // A duplicate Id stops the build. Rows added before it stay in items.
                if (items.ContainsKey(item.Id))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: id:{0} is Duplicate!]\n", item.Id);
                    return false;
                }

                try
                {
                    items.Add(item.Id, item);
                }
                catch (Exception e)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", e);
                    return false;
                }
            }

            // Missions get no duplicate check. Example: two missions with Id 5 under ParentID 2
            // both appear in the list for 2, while GetSuperRichMissionData(5) returns the first of
            // them.
            foreach (SuperRichMission item in container.mitems)
            {
                List<SuperRichMission> misionList = null;
                if (!_superrichmission.TryGetValue(item.ParentID, out misionList))
                {
                    misionList = new List<SuperRichMission>();
                    misionList.Add(item);
                    _superrichmission.Add(item.ParentID, misionList);
                }
                else
                {
                    misionList.Add(item);
                }

                if (!_superrichmissio0nlist.ContainsKey(item.Id))
                {
                    _superrichmissio0nlist.Add(item.Id, item);
                }

            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// Copies the values into a new list in dictionary order, so callers cannot change the
        /// table through it.
        /// </summary>
        public List<SuperRichMissionData> GetSuperRichMissionData()
        {
            List<SuperRichMissionData> missennList = new List<SuperRichMissionData>();
            foreach (KeyValuePair<int, SuperRichMissionData> item in items)
            {
                missennList.Add(item.Value);
            }
            return missennList;
        }

        /// <summary>
        /// Returns null when the Id is unknown.
        /// </summary>
        public SuperRichMission GetSuperRichMissionData(int id)
        {
            SuperRichMission missiondata = null;
            if (_superrichmissio0nlist != null)
            {
                _superrichmissio0nlist.TryGetValue(id, out missiondata);
            }
            return missiondata;
        }

        public SuperRichMissionData GetSuperRichStaffData(int id)
        {
            SuperRichMissionData missiondata = null;
            if (items != null)
            {
                items.TryGetValue(id, out missiondata);
            }
            return missiondata;
        }

        public List<SuperRichMission> GetSuperRichMissionList(int ParentID)
        {
            List<SuperRichMission> missiondata = new List<SuperRichMission>();
            if (_superrichmission != null)
            {
                // On a miss, TryGetValue sets missiondata to null, which the check below replaces
                // with a new empty list. On a hit, the table's own list is returned.
                _superrichmission.TryGetValue(ParentID, out missiondata);
            }

            if (missiondata == null)
            {
                missiondata = new List<SuperRichMission>();
            }

            return missiondata;
        }

        public override void Release()
        {
            items.Clear();

            if (_superrichmission != null)
            {
                _superrichmission.Clear();
            }

            if( _superrichmissio0nlist != null)
            {
                _superrichmissio0nlist.Clear();
            }
        }
    }

    public class SuperRichTable : BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>
    {
        /// <summary>
        /// Sorts ascending by Order and treats a null entry as equal to anything. Example: Order 3
        /// against Order 1 compares as positive, so the entry with Order 1 sorts first.
        /// </summary>
        public static int SortOrder(SuperRichData a, SuperRichData b)
        {
            if (a == null || b == null)
            {
                return 0;
            }

            return a.Order.CompareTo(b.Order);
        }

        /// <summary>
        /// Maps each category to its entries. The lists are sorted once, after all rows are in.
        /// </summary>
        private Dictionary<eSuperRichType, List<SuperRichData>> categoryTable = new Dictionary<eSuperRichType, List<SuperRichData>>();

        protected override bool Build(ref string message, SuperRichContainer container, bool checkValidity)
        {
            foreach (SuperRichData item in container.items)
            {
                if (items.ContainsKey(item.Id))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: id:{0} is Duplicate!]\n", item.Id);
                    return false;
                }

                try
                {
                    items.Add(item.Id, item);
                }
                catch (Exception e)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", e);
                    return false;
                }

                List<SuperRichData> data;
                // The first row of a category creates the list for it.
                if (!categoryTable.TryGetValue(item.Category, out data))
                {
                    data = new List<SuperRichData>();
                    categoryTable[item.Category] = data;
                }

                data.Add(item);
            }
            
            // Sorting runs after all rows are added, so each list is ordered once. List.Sort is
            // not stable, so entries with equal Order may swap places.
            foreach (var data in categoryTable.Values)
            {
                data.Sort(SortOrder);
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public SuperRichData GetSuperRichData(int id)
        {
            SuperRichData data = null;
            if (items != null)
            {
                items.TryGetValue(id, out data);
            }
            return data;
        }

        /// <summary>
        /// Returns the stored sorted list itself, or null for a category that has no rows.
        /// </summary>
        public List<SuperRichData> GetSuperRichData(eSuperRichType type)
        {
            List<SuperRichData> data = null;
            if (categoryTable != null)
            {
                categoryTable.TryGetValue(type, out data);
            }
            
            return data;
        }

        /// <summary>
        /// Clears the category lists along with items, so both stay in step before the next Build.
        /// </summary>
        public override void Release()
        {
            items.Clear();
            categoryTable.Clear();
        }
    }
}
