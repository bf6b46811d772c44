/*
 * Holds one candidate item with its probability value, brand, main option type and gear type.
 */
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    public class RandomItemData
    {
        public ulong Probability;
        public object Item;
        public GearBrandType Brand;
        public MainOptionType Mainoptiontype;
        public GearItemType gearType;
    }
}
