using Evdebex.GameItem;
using Evdebex.GameDataTable;
using Evdebex.Xml;


namespace Evdebex.GameItem
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public class GearItemLogUtil
    {
        
    }
   
}
