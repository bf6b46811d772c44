/*
 * Declares an empty class with no fields or methods in this namespace.
 */
using Evdebex.GameItem;
using Evdebex.Xml;


namespace Evdebex.GameItem
{
    public class GearItemLogUtil
    {
        
    }
   
}
