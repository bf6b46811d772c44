/*
 * Creates and fills a tutorial tooltip. OnCreate instantiates the prefab under TutorialUI, and
 * InitTooltip sets the panel depth, picks the fixed-width or fixed-height layout, sizes its sprite
 * and writes the localized text. When the string table returns the "[ERROR]" marker, the raw
 * string id is shown instead.
 */
using Evdebex.Xml;
using Evdebex.StringTable;
using UnityEngine;
using Evdebex.Constants;

    public class UITutorialToolTip : MonoBehaviour
    {
        const string ERROR_TEXT = "[ERROR]";

        [SerializeField]
        private GameObject fixedWidthObject;

        [SerializeField]
        private GameObject fixedHeightObject;

        [SerializeField]
        private UILabel fixedWidthLabel;

        [SerializeField]
        private UILabel fixedHeightLabel;

        [SerializeField]
        private UISprite fixedWidthSprite;

        [SerializeField]
        private UISprite fixedHeightSprite;

        [SerializeField]
        private UIPanel panel;

        public static UITutorialToolTip OnCreate(string stringID, bool isFixedWidth, int depth, int fixedSize)
        {
            string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "TutorialToolTip");
            UITutorialToolTip TootlTip = TutorialUI.instance.transform.AttatchObject<UITutorialToolTip>(path);

            TootlTip.InitTooltip(stringID, isFixedWidth, depth, fixedSize);

            return TootlTip;
        }


        void InitTooltip(string stringID, bool isFixedWidth, int depth, int fixedSize)
        {
            
            if (panel == null)
            {
                // A UIPanel is added when none is assigned, so the depth can always be set to
                // order the tooltip against other panels.
                panel = gameObject.AddComponent<UIPanel>();
            }
            panel.depth = depth;

            // Exactly one of the two layouts is active, and only that layout's sprite and label
            // are used below.
            fixedWidthObject.SetActive(isFixedWidth);
            fixedHeightObject.SetActive(!isFixedWidth);
            
            // 고정값 2가지의 경우 중 부모(포인터 머리)의 고정된 크기를 설정 함
            if (isFixedWidth)
            {
                fixedWidthSprite.width = fixedSize;
            }
            else
            {
                fixedHeightSprite.height = fixedSize;
            }

            UpDateInfo(isFixedWidth ? fixedWidthLabel : fixedHeightLabel, stringID);
        }

        void UpDateInfo(UILabel label, string stringID)
        {
            string resultText = Evdebex.StringTable.StringTable.Instance.GetItem(stringID);

            // Falls back to showing the id itself when the lookup returns the error marker.
            label.text = resultText.Equals(ERROR_TEXT) ? stringID : resultText;
        }
    }
