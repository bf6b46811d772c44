using Evdebex.GameItem;

namespace GloveDataExtension
{
    /// <summary>What a glove's data forbids: upgrades it may not take, uses as material it may not serve.</summary>
    public static class GearItemDataExtension
    {
        public static bool IsDisableUpgrade(this GearItemData data, DisableUpgrade flag)
        {
            return data != null && (data.disableUpgrade & flag) == flag;
        }

        public static bool IsDisableMaterial(this GearItemData data, DisableMaterial flag)
        {
            return data != null && (data.disableMaterial & flag) == flag;
        }
    }
}
