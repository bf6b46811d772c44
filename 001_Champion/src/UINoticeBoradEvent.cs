/*
 * Notice tab that shows a web page in a webview. init builds the notice URL from the player's
 * platform, UID and member index, caches it, and loads it with the network timeout and retry
 * limits. Each later entry reloads the cached URL, and leaving the tab unloads the page. After
 * each load, the back button is shown only when the webview can go back. A Back or Escape key is
 * ignored here while the webview can go back; otherwise the tab unsubscribes and closes the popup.
 */
using NorveVan;
using Evdebex.Event;
using Champion.Util;

using UnityEngine;

public class UINoticeBoradEvent : UITabActivity
{
    [SerializeField]
    private UIWebviewWidget webview;
    [SerializeField]
    private GameObject backButton;

    GameEventWeb eventWebView;

    /// <summary>
    /// Set once in ShowWebeiew and reused by OnEnterPanel, so re-entry does not rebuild the URL.
    /// </summary>
    string cachedURL;

    private bool UseBackButton
    {
        get; set;
    }

    /// <summary>
    /// Write-only; it does nothing when no back button object is assigned.
    /// </summary>
    private bool ShowBackButton
    {
        set
        {
            if (backButton != null)
            {
                backButton.SetActive(value);
            }
        }
    }

    public override void OnClose()
    {
        if (webview != null)
        {
            webview.OnReceivedKey -= OnWebviewReceivedKeyCode;
        }
    }

    public override void OnEnterPanel()
    {
        if (webview != null) {
            webview.ReLoad();
        
            float timeout = Settings<NetworkSettings>.Instance.TimeoutSeconds;
            int retryCount = Settings<NetworkSettings>.Instance.RetryCountMax;

            webview.backButtonEnable = UseBackButton;
            // Entry and init each remove any earlier key handler before adding one, so only one stays
            // registered until OnClose removes it.
            webview.OnReceivedKey -= OnWebviewReceivedKeyCode;
            webview.OnReceivedKey += OnWebviewReceivedKeyCode;

            webview.LoadPage(cachedURL, timeout, retryCount, OnLoadComplete);
        }
    }

    public override void OnLeavePanel()
    {
        if (webview != null)
        {
            webview.UnLoad();
        }
    }

    public override void init()
    {
        base.init();

        UseBackButton = true;
        // Hidden until the first load completes and reports whether the webview can go back.
        ShowBackButton = false;
        ShowWebeiew();
    }

    private void ShowWebeiew() {
        Evdebex.GameAuth.PlatformType platformType = MonoSingleton<PCDataManager>.instance.platform;
        string sUID = MonoSingleton<PCDataManager>.instance.UID;
        long nMember_idx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
        cachedURL = NorveVanHelper.GetNoticeViewUrl(platformType, sUID, nMember_idx, false);

        if(webview != null)
        {
            float timeout = Settings<NetworkSettings>.Instance.TimeoutSeconds;
            int retryCount = Settings<NetworkSettings>.Instance.RetryCountMax;

            webview.backButtonEnable = UseBackButton;
            webview.OnReceivedKey -= OnWebviewReceivedKeyCode;
            webview.OnReceivedKey += OnWebviewReceivedKeyCode;
            webview.LoadPage(cachedURL, timeout, retryCount, OnLoadComplete);
        }

        NorveVanHelper.OnOpenNoticeList();
    }

    public void OnLoadComplete(UIWebviewWidget webview, bool success, string errorMessage) {
        // Callbacks from any other webview instance, or any callback while UseBackButton is false,
        // leave the button as it is.
        if (!UseBackButton || this.webview != webview) {
            return;
        }

        ShowBackButton = webview.CanGoBack();
    }

    public void OnGoBackClick() {
        if (webview != null) {
            webview.GoBack();
        }
    }

    private void OnWebviewReceivedKeyCode(UIWebviewWidget webView, int keyCode) {
        // Android key codes: 4 = Back, 111 = Escape
        if (keyCode == 4 || keyCode == 111) {
            if (UseBackButton && webView.CanGoBack()) {
                return;
            }

            // OnClose removes this handler before the popup closes.
            OnClose();
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
        }
    }
}
