/*
 * Maps a grade key to a configured style and applies that style's sprite name, tint colour and
 * label string id to whichever of the three optional widgets are assigned. Set resolves the style
 * through Get, which builds a case-insensitive lookup from the serialized styles on first use and
 * falls back to defaultStyle when the key is unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Champion.UI
{
    public class UIGrade : MonoBehaviour
    {
        [SerializeField]
        private string defaultStyle;

        [SerializeField]
        private GradeStyle[] styles;

        [SerializeField]
        private UISprite spriteGrade;

        [SerializeField]
        private UIWidget colorGrade;

        [SerializeField]
        private UILabelHelper textGrade;

        private Dictionary<string, GradeStyle> styleTable;

        [System.Serializable]
        private class GradeStyle
        {
            public string GradeName;
            public string SpriteName;
            public Color GradeColor;
            public string LabelStringId;
        }

        public void Set(string keyName, string displayName)
        {
            GradeStyle style = Get(keyName);
            // With no match and no default style, every widget is left unchanged.
            if (style == null)
                return;

            if(spriteGrade != null)
            {
                spriteGrade.spriteName = style.SpriteName;
            }

            if(colorGrade != null)
            {
                colorGrade.color = style.GradeColor;
            }

            if (textGrade != null)
            {
                textGrade.StringId = style.LabelStringId;
                textGrade.DoRefresh(displayName);
            }
        }

        private GradeStyle Get(string gradeName)
        {
            if(styleTable == null)
            {
                // Built only once, so later edits to styles are not picked up; duplicate GradeName
                // values make ToDictionary throw. Because of OrdinalIgnoreCase, a key "gold" finds
                // a style named "Gold".
                styleTable = styles.ToDictionary(p => p.GradeName, p => p, System.StringComparer.OrdinalIgnoreCase);
            }

            GradeStyle v = null;
            if (!styleTable.TryGetValue(gradeName, out v))
            {
                styleTable.TryGetValue(defaultStyle, out v);
            }

            return v;
        }
    }
}
