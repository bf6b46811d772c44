/*
 * Holds a minimum and maximum float, read from the XML attributes Min and Max.
 */
using Evdebex.Xml;

namespace Evdebex.Common
{
    public class FloatRangeData
    {
        [System.Xml.Serialization.XmlAttribute("Min")]
        public float min;

        [System.Xml.Serialization.XmlAttribute("Max")]
        public float max;
    }
}
