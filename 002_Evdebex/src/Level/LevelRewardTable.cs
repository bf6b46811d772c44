/*
 * Builds the level reward table keyed by level and fails on the first repeated level. The
 * checkValidity flag is not read, and entries added before a failure stay in the shared
 * dictionary.
 */
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Xml;
using System;
using System.Xml.Serialization;

namespace Evdebex.Level
{
    public class LevelRewardTable : BaseTable<int, LevelRewardData, LevelRewardContainer, LevelRewardTable>
    {
        protected override bool Build(ref string message, LevelRewardContainer container, bool checkValidity)
        {
            foreach (LevelRewardData item in container.items)
            {
                // The check runs against the shared dictionary, so a level loaded by an earlier
                // Build and not released also counts as a duplicate.
                if (items.ContainsKey(item.Level))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: level:{0} is Duplicate!]\n", item.Level);
                    return false;
                }

                try
                {
                    items.Add(item.Level, item);
                }
                catch (Exception ex)
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: {0}]\n", ex);
                    return false;
                }
            }

            // The count covers the whole dictionary, not just this container.
            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public override void Release()
        {
            items.Clear();
        }
    }
}
