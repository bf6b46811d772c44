/*
 * One row of the top-menu tooltip table, which MenuStyleTable indexes by Value. Each field maps to
 * the XML attribute of the same name.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Champion.UI
{
    public class TopmenuTooltipData
    {
        [XmlAttribute("Value")]
        public string Value;

        [XmlAttribute("TooltipStringID")]
        public string TooltipStringID;

        [XmlAttribute("ShortcutMode")]
        public string ShortcutMode;

        [XmlAttribute("shortcutLocal")]
        public string shortcutLocal;
    }
}
