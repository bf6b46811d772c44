/*
 * Shows a sharing overlay that captures a watermarked screenshot to a temp file and then passes
 * it, with text and a link from the game settings, to the native share sheet. Show creates the
 * single instance from a prefab on first use, activates it and hides the main UI. While enabled,
 * the popup is registered with UIManager. Closing deactivates it: OnDisable unregisters it, shows
 * the main UI again and destroys the object, and OnDestroy clears the singleton, so the next Show
 * loads the prefab again. Share disables the buttons, requests the shot, and on completion
 * restarts the blink effect and re-enables them. OnBlinkFinished rebuilds the share content from
 * the same temp path.
 */
using Evdebex;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Champion.UI
{
    public class UISharing : MonoBehaviour, IBackable
    {
        private static readonly string PrefabName = "prefabs/ui/common/sharing";

        #region private static method
        // singleton
        private static UISharing instance = null;
        #endregion // private static method

        #region private inspector field
        [SerializeField]
        private UIButton[] buttons = null;
        [SerializeField]
        private GameObject blinkEffect = null;
        [SerializeField] private Texture watermark;
        #endregion // private inspector field

        // local value
        private UIPanel mPanel = null;
        /// <summary>
        /// Reading gives false when no blink effect is assigned, and writing then does nothing, so
        /// callers need no null check.
        /// </summary>
        private bool showBlink
        {
            get
            {
                return blinkEffect != null ? blinkEffect.activeSelf : false;
            }
            set
            {
                if (blinkEffect != null)
                    blinkEffect.SetActive(value);
            }
        }

        #region public static method
        /// <summary>
        /// Returns without hiding the main UI if the prefab fails to load or attach. An instance
        /// that already exists is only re-activated.
        /// </summary>
        static public void Show()
        {
            if (instance == null)
            {
                GameObject loadObject = ResourceManager.Load<GameObject>(PrefabName);
                if (loadObject == null)
                    return;

                instance = GameObjectUtils.AttatchObject<UISharing>(UIManager.instance.Root, loadObject);
                if (instance == null)
                    return;
            }

            instance.gameObject.SetActive(true);
            // Runs after activation, so the popup is already registered with UIManager through
            // OnEnable when the main UI is hidden.
            UIManager.instance.Hide();
        }
        #endregion // public static method

        #region protected, override method
        private void Awake()
        {
            this.mPanel = GetComponent<UIPanel>();
            // Starts with the blink off, so the first completed shot switches it on rather than
            // finding it already active.
            this.showBlink = false;
        }

        private void OnEnable()
        {
            // Registration is skipped when UIManager.available is false, and OnDisable skips the
            // matching Remove and Show the same way.
            if (UIManager.available == true)
                UIManager.instance.Add(this);
        }

        private void OnDisable()
        {
            if (UIManager.available == true)
            {
                UIManager.instance.Remove(this);
                UIManager.instance.Show();
            }

            // The popup is destroyed on every close instead of being cached; OnDestroy then resets
            // instance so Show builds a new one.
            GameObjectUtils.SafeDestroy(this.gameObject);
        }

        private void OnDestroy()
        {
            // Without this, Show would test a destroyed object and try to reactivate it.
            instance = null;
        }
        #endregion // protected, override method

        #region public method
        public void OnClickExit()
        {
            // Deactivation is the whole close path: OnDisable handles unregistering, restoring the
            // main UI and destruction.
            this.gameObject.SetActive(false);
        }

        public void OnClickShare()
        {
            // check permission
            if (AndroidPermissionsManager.IsPermissionGranted(AndroidPermissionsManager.STORAGE_PERMISSION) == false)
            {
                // Only a granted callback is supplied, so sharing continues only after the
                // permission is granted; otherwise the tap has no further effect.
                AndroidPermissionsManager.RequestPermission(new string[] { AndroidPermissionsManager.STORAGE_PERMISSION },
                    new AndroidPermissionCallback(
                        // Granted
                        (string permission) =>
                        {
                            // 다른 앱 다녀오고 돌아온뒤로 가능
                            StartCoroutine(DelayedShare());
                        }));
                // Returns here so nothing is captured before the permission result arrives.
                return;
            }

            Share();
        }

        private IEnumerator DelayedShare()
        {
            // Waits until the app has focus again after the permission dialog, and then until the
            // end of the frame, before capturing.
            yield return new WaitUntil(() => Application.isFocused);
            yield return YieldInstructionCache.WaitForEndOfFrame;
            Share();
        }

        private string GetScreenShotFilePath()
        {
            // A fixed file name means each shot overwrites the last one, and OnBlinkFinished finds
            // the same file by calling this method again.
            var path = System.IO.Path.Combine(Application.temporaryCachePath, "temp.png");
            return path;
        }



        private void Share()
        {
            var screenFile = GetScreenShotFilePath();

            // Buttons stay disabled while the capture is pending so shares cannot overlap. The
            // callback re-enables them whatever success reports.
            SetButtonEnable(false);

            ScreenShotManager.instance.ShotForSharing(screenFile,watermark,success => {
                // Switching off and then on restarts the blink effect even if it is still active
                // from an earlier shot.
                showBlink = false;
                showBlink = true;
                SetButtonEnable(true);
            });

        }

        public void OnBlinkFinished()
        {
            GameCustomTable gameSettingTable = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance;
            string messageText = null;
            string titleText = null;
            string descriptionText = null;
            string urlText = gameSettingTable.GetStringValue("SHARE_URL_INVITE");

            var screenFile = GetScreenShotFilePath();

            var fileMimeType = "image/png";

            if (string.IsNullOrEmpty(urlText) == false && File.Exists(screenFile))
                fileMimeType = "*/*";

            if (File.Exists(screenFile) == false)
            {
                screenFile = null;
                fileMimeType = "text/html";
            }

            

            //share title
            var titleId = gameSettingTable.GetStringValue("SHARE_TITLE_ID");
            // Title, message and description each stay null when their string id is not in the
            // string table.
            if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(titleId) == true)
            {
                titleText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(titleId);
            }

            // share message
            var messageId = gameSettingTable.GetStringValue("SHARE_MESSAGE_ID");

            if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(messageId) == true)
            {
                messageText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(messageId);
            }

            //share description
            var descId = gameSettingTable.GetStringValue("SHARE_DESC_ID");
            if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(descId) == true)
            {
                descriptionText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(descId);
            }

            // Any exception from the native share is swallowed, so a failed share leaves the popup
            // open and shows no message.
            try
            {
               NativeShare.Share(messageText, screenFile, urlText, titleText, fileMimeType, true, descriptionText);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Skips null entries, and does nothing when no buttons array is assigned.
        /// </summary>
        private void SetButtonEnable(bool enable)
        {
            if (buttons != null)
            {
                foreach (UIButton button in buttons)
                {
                    if (button != null)
                        button.isEnabled = enable;
                }
            }
        }
        #endregion // public method

        /// <summary>
        /// Closes the popup and returns true to report that the back action was handled.
        /// </summary>
        public bool Back()
        {
            OnClickExit();

            return true;
        }
    }
}
