/*
 * Base for button styles that each carry a key and a description; subclasses apply themselves to a
 * UICustomButton or test whether a button matches them. Static and instance helpers recolor a
 * button's normal color and its child widgets.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex;

namespace Champion.UI
{
    public abstract class ButtonStyle : IButtonStyle
    {
        [SerializeField]
        protected string key;

        [SerializeField]
        protected string desc = string.Empty;

        public abstract void Apply(UICustomButton button);
        public abstract bool IsEquals(UICustomButton button);

        public string Desc
        {
            get { return desc;  }
        }

        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// The color is written first and UpdateColor(true) is called after it, so the button's
        /// refresh uses the new value.
        /// </summary>
        public static void SetNormalColor(UICustomButton button, Color normal)
        {
            button.defaultColor = normal;
            button.UpdateColor(true);
        }

        public static Color GetNormalColor(UICustomButton button)
        {
            Color color = button.defaultColor;
            return color;
        }

        /// <summary>
        /// Paints every widget in the list with one color; a null or empty list does nothing.
        /// </summary>
        public void ChangeChildrenOfDisableTarget(List<UIWidget> widgetList, Color color)
        {
            if (widgetList == null || widgetList.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < widgetList.Count; ++i)
            {
                widgetList[i].color = color;
            }

        }
        /// <summary>
        /// Recolors only widgets that have an entry in colorDic and leaves the others as they are:
        /// list {A, B} with dictionary {A: red} sets only A to red. A null or empty list or
        /// dictionary does nothing.
        /// </summary>
        public void ChangeChildWidgets(List<UIWidget> widgetList, Dictionary<UIWidget, Color> colorDic)
        {
            if (widgetList == null || widgetList.Count <= 0 || colorDic == null || colorDic.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < widgetList.Count; ++i)
            {
                if (colorDic.ContainsKey(widgetList[i]))
                {
                    widgetList[i].color = colorDic[widgetList[i]];
                }
            }
        }


    }
}
