/*
 * Loads the terms and privacy pages for the user's language into two webviews. The accept button
 * stays disabled until every started load has reported back. The loadings set tracks webviews
 * still pending, and loadingSuccess ANDs together every reported result. Accepting shows an
 * Android alert stamped with today's local date only when all loads succeeded. It then passes the
 * flag to onDone and closes. A back key inside a webview closes the popup without calling onDone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Champion.UI;
using Champion.Util;

using TelteRex;
using TelteRex.Util;
using Evdebex.StringTable;
using Evdebex.Xml;

using NorveVan;


public class UITermsPopup : UIPopupActivity
{
    //모두 동의 했을 경우 액션 콜백
    public Action<bool> onDone;

    [SerializeField]
    private UIButton buttonAccept;

    [SerializeField] private UIWebviewWidget webviewTerms;
    [SerializeField] private UIWebviewWidget webviewPrivacy;

    /// <summary>
    /// True only while every completed load has succeeded; it is reset to true before loading
    /// starts.
    /// </summary>
    private bool loadingSuccess;

    /// <summary>
    /// Webviews whose load has not reported back; accept is enabled once this empties.
    /// </summary>
    private HashSet<UIWebviewWidget> loadings = new HashSet<UIWebviewWidget>();

    public override void OnCreate(Intent it)
    {
        var terms = Settings<Configuration>.Instance.norveVanConfig.GetTerms(MaldivesLocale.userLanguage);
        SetTermUrl(terms);
    }

    public override void OnClose()
    {
    }

    private void SetTermUrl(NorveVanConfig.Terms terms)
    {
        float timeout = Settings<NetworkSettings>.Instance.TimeoutSeconds;
        int retryCountMax = Settings<NetworkSettings>.Instance.RetryCountMax;

        UIWebviewWidget[] webviews = new UIWebviewWidget[2];
        webviews[0] = this.webviewTerms;
        webviews[1] = this.webviewPrivacy;

        string[] terms_url = new string[2];
        terms_url[0] = terms.policy;
        terms_url[1] = terms.privacy;

        // Pairs each webview with its URL by index; both arrays hold two entries.
        int length = Mathf.Min(webviews.Length, terms_url.Length);

        this.loadingSuccess = true;
        this.loadings.Clear();
        for (int i = 0; i < length; i++)
        {
            UIWebviewWidget webview = webviews[i];

            // A missing webview is not added to the set, so it never blocks the accept button. If
            // both are missing, no callback arrives and accept stays disabled.
            if (webview == null)
            {
                continue;
            }

            webview.backButtonEnable = false;
            this.loadings.Add(webview);
            webview.LoadPage(terms_url[i], timeout, retryCountMax, this.OnLoadComplete);
            webview.OnReceivedKey += this.OnWebviewReceivedKeyCode;
        }

        if (buttonAccept != null)
            buttonAccept.isEnabled = false;
    }

    private void OnLoadComplete(UIWebviewWidget webview, bool success, string message)
    {
        this.loadings.Remove(webview);

        // A single failure makes the result false for good; true then false gives false.
        this.loadingSuccess &= success;
        bool isComplete = (this.loadings.Count == 0);

        if (isComplete && buttonAccept != null)
            this.buttonAccept.isEnabled = true;
    }

    private void OnWebviewReceivedKeyCode(UIWebviewWidget webView, int keyCode)
    {
        const int kKeyCodeAndroidBack = 4;
        const int kKeyCodeIphoneSwipeBack = 111;

        // Codes 4 and 111 are both treated as back and cancel the popup.
        if ((keyCode == kKeyCodeAndroidBack) || (keyCode == kKeyCodeIphoneSwipeBack))
        {
            this.OnCancel();
        }
    }

    //Terms Buttons
    public void OnAllowTerms()
    {
        // The alert appears only on success. onDone still receives false after a failed load.
        if (this.loadingSuccess)
        {
            var terms = BaseStringTable.Instance;

            var title = String.Empty;
            var context = String.Empty;
            var confirm = terms.GetItem("Common_Confirmation");
            var now = CommonUtil.GetLocalTimeFromUtc(CommonUtil.UTCNow);

            title = terms.GetItem("Common_Terms_Allow_SubTitle_Android");
            context = terms.Format("Common_Terms_Allow_Context_Android", now.ToString("yyyy-MM-dd"));

            EtceteraAndroid.showAlert(title, context, confirm);
        }

        if (this.onDone != null)
            this.onDone(this.loadingSuccess);

        this.OnCancel();
    }
}
