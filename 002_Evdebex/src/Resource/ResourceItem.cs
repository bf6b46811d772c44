/*
 * Holds one pair of key and value strings, each marked with a database column position and a JSON
 * name.
 */
using Evdebex.Database;
using Evdebex.Resource;

using Evdebex;

namespace Evdebex.Resource
{
    [DatabaseResult]
    public class ResourceItem
    {
        [DatabaseColumn(1)]
        [TelteRex.LitJson.JsonAttrib(Name = "ITEM_KEY")]
        public string ItemKey;

        [DatabaseColumn(2)]
        [TelteRex.LitJson.JsonAttrib(Name = "ITEM_VALUE")]
        public string ItemValue;
    }
}
