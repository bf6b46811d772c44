/*
 * Confirmation popup for a found game history: it wires the OK and cancel callbacks from the
 * intent and shows the level and user name the intent carries.
 */
using UnityEngine;

namespace Champion.UI
{
    public class UIGameHistoryFoundPopup : UIPopupActivity
    {
        [SerializeField] private UILabelHelper labelUserData;

        public override void OnCreate(Intent it)
        {
            SetOnOK(it);
            SetOnCancel(it);

            SetUserData(it);
        }

        public override void OnClose()
        {
        }

        /// <summary>
        /// Missing "LEVEL" or "USER_NAME" entries fall back to 0 and an empty name. With no intent
        /// or no label, the label is left unchanged.
        /// </summary>
        private void SetUserData(Intent it)
        {
            if (it == null || labelUserData == null)
                return;

            int level = 0;
            string userName = string.Empty;

            if (it.Contains("LEVEL"))
            {
                level = (int)it["LEVEL"];
            }

            if (it.Contains("USER_NAME"))
            {
                userName = (string)it["USER_NAME"];
            }

            labelUserData.DoRefresh(level, userName);
        }
    }
}
