/*
 * Holds an inspector-edited list of button styles, each tying a price type and icon to four state
 * colors, and looks one up by price type.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPreset : MonoSingleton<UIPreset>
{
    [System.Serializable]
    public class ButtonStyle
    {
        public string priceIcon;
        public string priceType;
        public Color defaultColor = new Color(0f, 0.5f, 1f, 1f);
        public Color hover = new Color(1f, 1f, 1f, 1f);
        public Color pressed = new Color(1f, 1f, 1f, 1f);
        public Color disabledColor = new Color(1f, 1f, 1f, 1f);
    }

    public List<ButtonStyle> buttonStyles;

    public ButtonStyle GetStyle(string priceType)
    {
        // Returns the first style whose priceType matches exactly, or null when none matches.
        return buttonStyles.Find(t => t.priceType == priceType);
    }

    public override void OnReset()
    {
    }
}
