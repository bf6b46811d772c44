/*
 * Popup offering a plain OK action and an ad-based alternative. Create packs both callbacks into
 * an Intent, and OnCreate reads them back. The ad toggle is switched on only when the
 * "LeagueSearch" ad reports ready.
 */
using Evdebex.Advertisement;
using UnityEngine;
using Champion.Advertisement;

namespace Champion.UI
{
    public class UIBlindMatchPopup : UIPopupActivity
    {
        [SerializeField] private UIToggle toggleAd;
        [SerializeField] private UIGrid gridButtons;

        private OnClickAction onAd;

        /// <summary>
        /// Null callbacks are left out of the intent, so the popup finds them absent.
        /// </summary>
        public static Intent Create(OnClickAction onOK, OnClickAction onAd)
        {
            var intent = new Intent();

            if (onOK != null)
            {
                intent.AddIntentData("ON_OK", onOK);
            }

            if (onAd != null)
            {
                intent.AddIntentData("ON_AD", onAd);
            }

            return intent;
        }

        public override void OnCreate(Intent it)
        {
            SetOnOK(it);

            onAd = it.GetValue<OnClickAction>("ON_AD");

            if (toggleAd != null)
            {
                bool isReady = false;
                var data = AdTable.Instance.Get("LeagueSearch");
                if (data != null)
                {
                    isReady = AdManager.instance.IsReady(data.ID);
                }

                // The ad show is logged and its name recorded on AdManager only when the ad can
                // actually be shown.
                if (isReady)
                {
                    LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "LeagueSearch");

                    AdManager.instance.curAdName = "LeagueSearch";
                }

                toggleAd.value = isReady;
            }
        }

        /// <summary>
        /// Asks the grid to lay out its buttons again after the ad toggle changes.
        /// </summary>
        public void OnToogleAdChange()
        {
            if(gridButtons != null)
            {
                gridButtons.repositionNow = true;
            }
        }

        public override void OnClose()
        {
        }

        /// <summary>
        /// Closes the popup before running the ad callback.
        /// </summary>
        public void OnClickAd()
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            if(onAd != null)
            {
                onAd();
            }
        }
    }
}
