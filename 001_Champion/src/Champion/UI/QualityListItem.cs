/*
 * Shows one graphics-quality choice in a list. Set stores the quality index and the click
 * callback, fills the label with a localized name, and ticks the toggle when that index equals the
 * current Options.quality. A click writes the index to Options.quality, logs a user action only
 * when the value actually changes, and then passes the item to the stored callback.
 */
using System.Collections.Generic;

using UnityEngine;

using Evdebex.StringTable;
using Evdebex.Xml;


namespace Champion.UI
{
    public class QualityListItem : MonoBehaviour
    {
        public delegate void EventDelegate(QualityListItem item);

        [SerializeField] private UILabelHelper labelName;
        [SerializeField] private UIToggle toggleSelected;
        
        EventDelegate onClick;

        public int Quality { get; private set; }        

        public static string GetQualityName(int quality)
        {
            // The key is the prefix plus the decimal index, so quality 2 gives
            // "OptionPopup_QualityName_2".
            var nameKey = string.Format("OptionPopup_QualityName_{0}", quality);
            return BaseTable<LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(nameKey);
        }

        public void Set(int quality, EventDelegate click = null)
        {
            Quality = quality;
            onClick = click;

            if(labelName != null)
                labelName.DoRefresh(GetQualityName(quality));

            if (toggleSelected != null)
                toggleSelected.value = Options.quality == Quality;
        }

        public void OnItemClick()
        {
            // This check runs before the assignment below, so clicking the quality that is already
            // current logs nothing.
            if (Options.quality != Quality)
            {
                LogManager.instance.UserAction(LogBase.ActionName.OPTION_QUALITY_CHANGE);
            }

            if (toggleSelected != null)
                toggleSelected.value = true;

            Options.quality = Quality;
            if (onClick != null)
                onClick(this);
        }
    }
}
