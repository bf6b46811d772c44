/*
 * Drives a quality dropdown. OnEnable shows the current quality's localized name, and OnClickList
 * opens the list through toggleShow, building it the first time with one row per Unity quality
 * level. Each row gets its row index as its quality value. A row click runs
 * QualityListItem.OnItemClick, which stores the new Options.quality before it calls
 * OnSelectQuality. Because of that order, the label refresh there reads the new value, and then
 * the list closes.
 */
using UnityEngine;


namespace Champion.UI
{
    public class QualitySelector : MonoBehaviour
    {
        [SerializeField] private UILabelHelper labelQuality;
        [SerializeField] private UIToggle toggleShow;
        [SerializeField] private ListItemHelper listQualities;

        private bool mListInit = false;

        void OnEnable()
        {
            UpdateQualityName();
        }

        void InitListItems()
        {
            // mListInit limits the callback wiring and SetCount to the first open; later opens
            // reuse the rows already built.
            if (mListInit) return;

            if (listQualities != null)
            {
                listQualities.onInit = InitializeListItem;
                // The row count follows the quality levels configured in Unity's QualitySettings,
                // so six levels give six rows.
                listQualities.SetCount(QualitySettings.names.Length);
            }

            mListInit = true;
        }

        void UpdateQualityName()
        {
            if (labelQuality != null)
                labelQuality.DoRefresh(QualityListItem.GetQualityName(Options.quality));
        }

        public void OnClickList()
        {
            if (toggleShow != null)
            {
                toggleShow.value = true;
                InitListItems();
            }
        }

        public void OnClickCancel()
        {
            if (toggleShow != null)
            {
                toggleShow.value = false;
            }
        }

        private void InitializeListItem(GameObject go, int index)
        {
            QualityListItem listItem = go.GetComponent<QualityListItem>();
            if (listItem == null) return;

            listItem.Set(index, OnSelectQuality);
        }

        void OnSelectQuality(QualityListItem selected)
        {
            if (selected == null) return;

            UpdateQualityName();

            if (toggleShow != null)
            {
                toggleShow.value = false;
            }
        }
    }
}
