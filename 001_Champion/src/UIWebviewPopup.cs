/*
 * Popup that loads the Intent's URL in a webview with the network timeout and retry settings, and
 * an optional back button that appears only after a load leaves history to go back to; the key
 * listener is attached on create and detached on close.
 */
using UnityEngine;
using Champion.Util;

public class UIWebviewPopup : UIPopupActivity
{
    [SerializeField]
    private UIWebviewWidget webview;

    [SerializeField]
    private GameObject backButton;

    private bool UseBackButton
    {
        get;
        set;
    }

    private bool ShowBackButton
    {
        set
        {
            if (backButton != null)
                backButton.SetActive(value);
        }
    }

    public override void OnCreate(Intent it)
    {
        string url = string.Empty;

        UseBackButton = false;
        ShowBackButton = false;

        if (it != null)
        {
            url = it["URL"] as string;
            UseBackButton = it.Contains("USE_BACK_BUTTON");
        }

        if (webview != null)
        {
            float timeout = Settings<NetworkSettings>.Instance.TimeoutSeconds;
            int retry = Settings<NetworkSettings>.Instance.RetryCountMax;
            
            webview.backButtonEnable = UseBackButton;
            webview.OnReceivedKey += OnWebviewReceivedKeyCode;
            webview.LoadPage(url, timeout, retry, OnLoadComplete);
        }
    }

    public void OnLoadComplete(UIWebviewWidget webview, bool success, string errorMessage)
    {
        // Ignores completions from any other widget and does nothing when the back button is off;
        // success is not checked, only whether history exists.
        if (!UseBackButton || this.webview != webview)
            return;

        ShowBackButton = webview.CanGoBack();
    }

    public override void OnClose()
    {
        if (webview != null)
        {
            webview.OnReceivedKey -= OnWebviewReceivedKeyCode;
        }
    }

    public void OnGoBackClick()
    {
        if (webview != null)
            webview.GoBack();
    }

    private void OnWebviewReceivedKeyCode(UIWebviewWidget webView, int keyCode)
    {
        // Either of these two key codes closes the popup through OnCancel, unless the back button
        // is in use and the webview can still go back.
        if (keyCode == 4 || keyCode == 111)
        {
            if (UseBackButton && webView.CanGoBack())
                return;

            OnCancel();
        }
    }
}
