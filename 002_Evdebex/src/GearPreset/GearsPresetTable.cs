/*
 * Loads gear presets keyed by PresetID and checks each row against other tables before storing it.
 * Build walks the container in order and stops at the first bad row. At that point it appends a
 * failure reason to message and returns false, and rows accepted before it stay in items. The
 * glove check reads GameItemTable and the option checks read GearOptionTable, so those tables need
 * their data loaded before this one builds.
 */
namespace Evdebex.GearPreset
{
    using Evdebex.GameItem;
    using Evdebex.Xml;
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    public class GearsPresetTable : BaseTable<int, GearsPresetData, GearsPresetContainer, GearsPresetTable>
    {
        protected override bool Build(ref string message, GearsPresetContainer container, bool checkValidity)
        {
            foreach (GearsPresetData data in container.itemList)
            {
                // A duplicate preset ID fails the build rather than overwriting the first row.
                if (items.ContainsKey(data.PresetID))
                {
                    message = message + string.Format("Build Failed : {0} \n", base.XmlFileName);
                    message = message + string.Format("  [Cause : Duplicated Key : {0}]\n", data.PresetID);
                    return false;
                }
                if (GameItemTable.Instance.GetGear(data.GloveItemID) == null)
                {
                    message = message + string.Format("Build Failed : {0} \n", base.XmlFileName);
                    message = message + string.Format("  [Cause : Does not Exist GloveID : {0}]\n", data.GloveItemID);
                    return false;
                }
                
                
                if (BaseTable<int, GearOption, GearOptionContainer, GearOptionTable>.Instance.GetOption(data.MainOption_GroupID, data.MainOption_ID) == null)
                {
                    message = message + string.Format("Build Failed : {0} \n", base.XmlFileName);
                    message = message + string.Format("  [Cause : Does not Exist MainGroupID : {0} or OptionID : {1}]\n", data.MainOption_GroupID, data.MainOption_ID);
                    return false;
                }
                // Extra options are checked only when all three lists are non-null; if any of the
                // three attributes is empty, the row passes without the count or existence checks.
                if ((data.OptionGroupIds != null) && (data.OptionIds != null) && (data.OptionLevels != null))
                {
                    // For example, "10,20" for group IDs with "1" for option IDs fails here,
                    // because 2 group IDs are matched against 1 option ID.
                    if ((data.OptionGroupIds.Count != data.OptionIds.Count) || (data.OptionIds.Count != data.OptionLevels.Count))
                    {
                        message = message + string.Format("Build Failed : {0} \n", base.XmlFileName);
                        message = message + string.Format("  [Cause : The Option number is incorrect, PresetID : {0}]\n", data.PresetID);
                        return false;
                    }
                    for (int index = 0; index < data.OptionGroupIds.Count; index++)
                    {
                        // Each extra option is looked up by the group and option ID found at the
                        // same position.
                        if (BaseTable<int, GearOption, GearOptionContainer, GearOptionTable>.Instance.GetOption(data.OptionGroupIds[index], data.OptionIds[index]) == null)
                        {
                            message = message + string.Format("Build Failed : {0} \n", base.XmlFileName);
                            message = message + string.Format("  [Cause : sub Does not Exist MainGroupID : {0} or OptionID : {1}]\n", data.OptionGroupIds[index], data.OptionIds[index]);
                            return false;
                        }
                    }
                }
                items.Add(data.PresetID, data);
            }
            message = message + string.Format("Build Success : {0}, {1} items\n", base.XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// Clears the loaded presets so that a later Build starts with no keys.
        /// </summary>
        public override void Release()
        {
            items.Clear();
        }
    }
}
