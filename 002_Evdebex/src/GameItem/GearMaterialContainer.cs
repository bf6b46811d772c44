/*
 * Maps the MaterialItemTable XML root, whose MaterialItem array holds Material elements, onto a
 * list of gear material data flagged for both client and server.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    [XmlRoot("MaterialItemTable")]
    public class GearMaterialContainer
    {
        [XmlArray("MaterialItem"), XmlArrayItem("Material", typeof(GearMaterialData))]
        public List<GearMaterialData> items { get; set; }

    }
}
