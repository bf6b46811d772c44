/*
 * Defines reusable button color styles and a single project-wide asset that stores them. A style
 * sets a UICustomButton's normal, pressed, hover and disabled colors, and it can tell whether a
 * button already carries its normal and pressed colors. ButtonStyleController is a
 * ScriptableObject loaded from Resources on first use. It holds an editable list of basic styles
 * plus one disabled style. Every index it hands out is shifted by one, because slot 0 is reserved
 * for "Custom", meaning a button whose colors match no listed style.
 */
namespace Champion.UI {
    using System.Collections.Generic;
    using System.Linq;
    using TelteRex;
    using UnityEngine;
    using Champion;

    [System.Serializable]
    public class BasicButtonStyle : ButtonStyle {
        [SerializeField]
        private Color normalColor = new Color32(54, 81, 114, 255);

        [SerializeField]
        private Color pressedColor = new Color32(99, 135, 185, 255);

        public BasicButtonStyle(string key) {
            this.key = key;
        }

        public BasicButtonStyle(Color normalColor, Color pressedColor) {
            this.key = null;
            this.normalColor = normalColor;
            this.pressedColor = pressedColor;
        }

        /// <summary>
        /// Hover and disabled both get the normal color, so the only visible change on the button
        /// comes from pressing it.
        /// </summary>
        public override void Apply(UICustomButton button) {
            ButtonStyle.SetNormalColor(button, normalColor);
            button.pressed = pressedColor;
            button.hover = normalColor;
            button.disabledColor = normalColor;
        }

        /// <summary>
        /// Only the normal and pressed colors are compared, so hover and disabled colors set by
        /// other code do not affect the match.
        /// </summary>
        public override bool IsEquals(UICustomButton button) {
            bool isSame = true;

            isSame &= ButtonStyle.GetNormalColor(button) == normalColor;
            isSame &= button.pressed == pressedColor;

            return isSame;
        }
    }

    public class ButtonStyleController : ScriptableObject {
        [SerializeField]
        [HideInInspector]//because of custom editor
        DisableButtonStyle disableStyle;

        [SerializeField]
        [HideInInspector]//because of custom editor
        List<BasicButtonStyle> basicStyleList = new List<BasicButtonStyle>();

        /// <summary>
        /// Cached after the first successful load, and shared by every caller of Instance.
        /// </summary>
        static ButtonStyleController instance = null;
        static readonly string pathInResource = "Styles/ButtonStyle";
        /// <summary>
        /// Editor-side asset path built from the same Resources path, giving
        /// "Assets/Resources/Styles/ButtonStyle.asset".
        /// </summary>
        static readonly string dataRoot = "Assets/Resources/" + pathInResource + ".asset";

        /// <summary>
        /// Resources.Load returns null when no asset exists at the path, so a missing asset leaves
        /// instance null and the load is tried again on the next access.
        /// </summary>
        public static ButtonStyleController Instance {
            get {
                if (instance == null) {
                    instance = Resources.Load<ButtonStyleController>(pathInResource);
                }

                return instance;
            }
        }

        /// <summary>
        /// The key is numbered from the current count: with two styles the new one is "Basic3".
        /// After a removal the number can repeat an existing key, and Get(string) then returns the
        /// earlier entry.
        /// </summary>
        public void AddNewBasicStyle() {
            basicStyleList.Add(new BasicButtonStyle("Basic" + (basicStyleList.Count + 1)));
        }

        /// <summary>
        /// An index at or beyond Count is ignored rather than removed.
        /// </summary>
        public void RemoveBasicStyle(int idx) {
            if (basicStyleList != null && basicStyleList.Count > idx) {
                basicStyleList.RemoveAt(idx);
            }
        }

        /// <summary>
        /// Entry 0 is always "Custom", so array position i+1 names basicStyleList[i]. For example,
        /// two styles give ["Custom", "Basic1", "Basic2"], which lines up with Get(int) and
        /// GetIndex.
        /// </summary>
        public string[] GetKeyArray() {
            List<string> array = new List<string>();
            array.Add("Custom");
            for (int i = 0; i < basicStyleList.Count; i++) {
                array.Add(basicStyleList[i].Key);
            }
            return array.ToArray();
        }

        public ButtonStyle Get(string key) {
            if (string.IsNullOrEmpty(key)) { return null; }

            for (int i = 0; i < basicStyleList.Count; i++) {
                if (key == basicStyleList[i].Key) { return basicStyleList[i]; }
            }

            return null;
        }

        /// <summary>
        /// Takes the same shifted index as GetKeyArray. 0 or below means Custom and returns null,
        /// and 2 returns basicStyleList[1].
        /// </summary>
        public ButtonStyle Get(int keyIdx) {
            if (keyIdx <= 0) { return null; }
            keyIdx--;
            if (basicStyleList.Count > keyIdx) { return basicStyleList[keyIdx]; }

            return null;
        }

        /// <summary>
        /// Each entry is checked first by key and then by colors before moving to the next. So an
        /// earlier style whose colors match wins over a later style whose key matches.
        /// </summary>
        public ButtonStyle Get(UICustomButton button) {
            for (int i = 0; i < basicStyleList.Count; i++) {
                if (basicStyleList[i].Key.Equals(button.Key)) {
                    return basicStyleList[i];
                } else if (basicStyleList[i].IsEquals(button)) {
                    return basicStyleList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a keyless style from the button's current colors without adding it to the list,
        /// so GetIndex reports it as 0.
        /// </summary>
        public ButtonStyle GetCustomStyle(UICustomButton button) {
            var custom = new BasicButtonStyle(ButtonStyle.GetNormalColor(button), button.pressed);
            return custom;
        }

        public ButtonStyle GetDisableButtonStyle() {
            return disableStyle;
        }

        public int GetIndex(UICustomButton button) {
            return GetIndex(Get(button));
        }

        /// <summary>
        /// Returns the 1-based list position. Null, and any style not found in the list (such as
        /// the disabled or custom style), give 0, the Custom slot.
        /// </summary>
        public int GetIndex(ButtonStyle style) {
            if (style == null) {
                return 0;
            }
            if (basicStyleList.Contains(style as BasicButtonStyle)) {
                return basicStyleList.IndexOf(style as BasicButtonStyle) + 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Same color handling as BasicButtonStyle with its own defaults. FontColor and AudioClick are
    /// exposed for callers but are not used by Apply.
    /// </summary>
    [System.Serializable]
    public class DisableButtonStyle : ButtonStyle {
        [SerializeField]
        private Color normalColor = new Color32(62, 65, 72, 255);

        [SerializeField]
        private Color pressedColor = new Color32(76, 80, 89, 255);

        [SerializeField]
        private Color fontColor = new Color32(92, 94, 99, 255);

        [SerializeField]
        private string audioClick = "Global_UI_Button_Press_Disable";

        public Color FontColor {
            get {
                return fontColor;
            }
        }

        public string AudioClick {
            get {
                return audioClick;
            }
        }

        public override void Apply(UICustomButton button) {
            ButtonStyle.SetNormalColor(button, normalColor);
            button.pressed = pressedColor;
            button.hover = normalColor;
            button.disabledColor = normalColor;
        }

        public override bool IsEquals(UICustomButton button) {
            bool isSame = true;

            isSame &= ButtonStyle.GetNormalColor(button) == normalColor;
            isSame &= button.pressed == pressedColor;

            return isSame;
        }
    }
}
