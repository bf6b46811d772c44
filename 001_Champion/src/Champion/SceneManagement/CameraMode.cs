/*
 * Holds one camera mode that is read from XML attributes: its name, how its camera is picked,
 * blur, show and hide tag lists, parent names for player, enemy and NPC, and enter and leave tween
 * ids. Most string setters keep a value only when XmlUtil.IsValidValue accepts it. The Shows and
 * Hides strings are split by XmlUtil.Split into arrays.
 */
using System.Xml.Serialization;

namespace Champion.SceneManagement
{
    public class CameraMode
    {
        [XmlAttribute("Name")]
        public string name;

        [XmlAttribute("Type")]
        public CameraSelectType type;

        private string _cameraName;

        [XmlAttribute("Blur")]
        public bool blur;

        [XmlAttribute("CameraName")]
        public string cameraName
        {
            // Unless the type is Manual, the stored name is hidden and an empty string comes back,
            // so a leftover name never affects other selection types.
            get { return (type == CameraSelectType.Manual) ? _cameraName : string.Empty; }
            set
            {
                // A value that XmlUtil.IsValidValue rejects is ignored and the earlier value
                // stays, which is null until one is accepted. The parent and tween setters below
                // follow the same rule.
                if (XmlUtil.IsValidValue(value)) { _cameraName = value; }
            }
        }

        [XmlAttribute("Shows")]
        public string _showTags
        {
            // Only the setter is usable, because reading this property throws. The split result is
            // read from showTags, and _hideTags works the same way.
            get { throw new System.AccessViolationException("Use showTags instead"); }
            set { showTags = XmlUtil.Split(value); }
        }
        [XmlIgnore]
        public string[] showTags { get; private set; }

        [XmlAttribute("Hides")]
        public string _hideTags
        {
            get { throw new System.AccessViolationException("Use hideTags instead"); }
            set { hideTags = XmlUtil.Split(value); }
        }
        [XmlIgnore]
        public string[] hideTags { get; private set; }

        private string _ParentPlayer;
        [XmlAttribute("ParentPlayer")]
        public string parentPlayer
        {
            get { return _ParentPlayer; }
            set { if (XmlUtil.IsValidValue(value)) { _ParentPlayer = value; } }
        }

        private string _ParentEnemy;
        [XmlAttribute("ParentEnemy")]
        public string parentEnemy
        {
            get { return _ParentEnemy; }
            set { if (XmlUtil.IsValidValue(value)) { _ParentEnemy = value; } }
        }

        private string _ParentNpc;
        [XmlAttribute("ParentNpc")]
        public string parentNpc
        {
            get { return _ParentNpc; }
            set { if (XmlUtil.IsValidValue(value)) { _ParentNpc = value; } }
        }
        
        private string _TweenIdEnter;
        [XmlAttribute("Enter")]
        public string tweenIdEnter
        {
            get { return _TweenIdEnter; }
            set { if (XmlUtil.IsValidValue(value)) { _TweenIdEnter = value; } }
        }

        private string _TweenIdLeave;
        [XmlAttribute("Leave")]
        public string tweenIdLeave
        {
            get { return _TweenIdLeave; }
            set { if (XmlUtil.IsValidValue(value)) { _TweenIdLeave = value; } }
        }
    }
}
