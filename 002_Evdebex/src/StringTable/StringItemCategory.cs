/*
 * Categories for string table items; Invalid is 0 and so is the default value.
 */
namespace Evdebex.StringTable
{
    public enum StringItemCategory
    {
        Invalid,
        System,
        Common,
        Audio,
        GameItem,
        bgmTitle,
    }
}
