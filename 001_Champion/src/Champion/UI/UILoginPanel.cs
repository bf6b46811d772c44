/*
 * Shows the login buttons and raises clickLogin with the chosen platform: the default platform,
 * the extra platform or guest (PlatformNone). Each button first calls CheckAccountLostWarning.
 * When the last login was a guest and another platform is picked, a warning popup is shown
 * instead, and its confirm callback raises the event later. On enable, the last login's user name
 * is moved under the matching platform button. Awake caches the platform items that both the name
 * placement and the lookup depend on.
 */
using System;
using Evdebex;
using Evdebex.Xml;
using Evdebex.GameAuth;
using UnityEngine;

namespace Champion.UI
{
    public class UILoginPanel : MonoBehaviour
    {
        public UILabel descLabel;

        [SerializeField] UIGrid gridPlatform;
        [SerializeField] UILabelHelper userName;
        [SerializeField] Vector3 offsetUserName;

        /// <summary>
        /// Filled once in Awake from the grid's children. It stays null when no grid is assigned,
        /// and GetPlatformItem then finds nothing.
        /// </summary>
        UIPlatformItem[] platforms;

        public event Action<PlatformType> clickLogin;

        void Awake()
        {
            if (gridPlatform != null)
            {
                platforms = gridPlatform.GetComponentsInChildren<UIPlatformItem>();
            }
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        bool CheckAccountLostWarning(PlatformType targetPlatform)
        {
            // True only when the last login was a guest (PlatformNone) and the target is some
            // other platform. A guest click never warns, because its target equals the last
            // platform only when that was PlatformNone.
            bool warning = GameService.LastLoginPlatform != targetPlatform &&
                           GameService.LastLoginPlatform == PlatformType.PlatformNone;
            if (warning)
            {
                string title = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_WarningGuestLogin_Title");
                string desc = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_WarningGuestLogin_Desc");
                // Execute runs only from the popup's confirm callback, so the caller has to return
                // right away when this method returns true, or the login would fire twice.
                UIPopupUtil.ShowCommonPopup(title, desc, false, () =>
                {
                    Execute(targetPlatform);
                });
            }

            return warning;
        }
 
        public void OnClickLoginDefault()
        {
            PlatformType targetPlatform = CustomSocial.DefaultPlatform;
            if (CheckAccountLostWarning(targetPlatform))
            {
                return;
            }

            Execute(targetPlatform);
        }

        public void OnClickLoginExtra()
        {
            PlatformType targetPlatform = CustomSocial.ExtraPlatform;
            if (CheckAccountLostWarning(targetPlatform))
            {
                return;
            }

            Execute(targetPlatform);
        }
        
        void Execute(PlatformType platform)
        {
            // The null check covers the case where nothing has subscribed to clickLogin.
            if (clickLogin != null)
            {
                clickLogin(platform);
            }
        }

        public void OnClickLoginGuest()
        {
            PlatformType targetPlatform = PlatformType.PlatformNone;
            if (CheckAccountLostWarning(targetPlatform))
            {
                return;
            }

            Execute(targetPlatform);
        }

        public void OnClickSupport()
        {
            // The support page URL is built from the last login's user id and name and opened in a
            // webview popup.
            string url = NorveVan.NorveVanClient.GetCsUrl(GameService.LastLoginUserId, GameService.LastLoginUserName);
            UIPopupUtil.ShowWebviewPopup(url);
        }

        void OnEnable()
        {
            if (gridPlatform != null)
            {
                // Asks the grid to lay its children out again each time the panel is shown.
                gridPlatform.repositionNow = true;
            }

            UpdateUserName();

        }

        void UpdateUserName()
        {
            if (userName == null)
            {
                return;
            }

            UIPlatformItem platformItem = GetPlatformItem(GameService.LastLoginPlatform);

            //소셜계정으로 로그인 되어 있으면,..닉네임 표시
            bool isActive = platformItem != null && !string.IsNullOrEmpty(GameService.LastLoginUserName);
            // The name label is hidden when the last platform has no button here or no user name
            // is stored.
            userName.gameObject.SetActive(isActive);
            if (isActive == false)
            {
                return;
            }

            userName.DoRefresh(GameService.LastLoginUserName);

            // The label is reparented under the matching platform button and placed at
            // offsetUserName relative to it, so it follows that button in the grid.
            userName.transform.SetParent(platformItem.transform);
            userName.transform.localPosition = offsetUserName;
        }

        UIPlatformItem GetPlatformItem(PlatformType platform)
        {
            if (platforms != null)
            {
                foreach (var item in platforms)
                {
                    if (item.platformType == platform)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
    }
}
