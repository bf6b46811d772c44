/*
 * Shows the terms of use and privacy policy in two webviews for the user's language, and keeps the
 * accept button disabled until every started page load has reported back. Accepting after
 * successful loads enables notifications, including night ones, and shows an Android alert with
 * today's local date. Either way the object then hides itself, and onDone receives whether all
 * loads succeeded.
 */
using Champion.Util;
using NorveVan;
using Evdebex.StringTable;
using TelteRex.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITerms : MonoBehaviour
{
    /// <summary>
    /// Receives loadingSuccess when the user accepts.
    /// </summary>
    public Action<bool> onDone;

    [SerializeField]
    private UIButton buttonAccept;
    [SerializeField]
    private UIWebviewWidget webviewTerms;
    [SerializeField]
    private UIWebviewWidget webviewPrivacy;

    /// <summary>
    /// Starts true and is ANDed with each load result, so a single failure keeps it false.
    /// </summary>
    private bool loadingSuccess = true;

    void Start()
    {
        NorveVanConfig.Terms terms = Champion.Util.Settings<Configuration>.Instance.norveVanConfig.GetTerms(MaldivesLocale.userLanguage);

        // webview load
        SetTermUrl(terms);
    }

    // 이용약관, 개인정보 보호방침 각 url이 등록되는 패치시점에 중첩될 수 있음을 감안
    HashSet<UIWebviewWidget> loadings = new HashSet<UIWebviewWidget>();

    private void SetTermUrl(NorveVanConfig.Terms terms)
    {
        float timeout = Settings<Configuration>.Instance.timeoutSeconds;
        int retry = Settings<Configuration>.Instance.retryCount;

        UIWebviewWidget[] webviews = { webviewTerms, webviewPrivacy };
        // Pairs by position: the policy URL goes to webviewTerms and the privacy URL to
        // webviewPrivacy. A null webview is skipped and not waited for.
        string[] urls = { terms.policy, terms.privacy };
        int length = Mathf.Min(webviews.Length, urls.Length);

        loadings.Clear();

        for (int i = 0; i < length; ++i)
        {
            UIWebviewWidget webview = webviews[i];
            if (webview == null)
                continue;
            
            webview.backButtonEnable = false;
            loadings.Add(webview);
            webview.LoadPage(urls[i], timeout, retry, OnLoadComplete);
        }
        if (buttonAccept != null)
            buttonAccept.isEnabled = false;
    }

    private void OnLoadComplete(UIWebviewWidget webview, bool success, string message)
    {
        loadings.Remove(webview);
        loadingSuccess &= success;

        // The button is enabled once all loads have reported back, whether or not they succeeded.
        bool allLoadFinish = loadings.Count == 0;

        if (allLoadFinish && buttonAccept != null)
            buttonAccept.isEnabled = true;
    }

    public void OnAllowTerms()
    {
        if (loadingSuccess)
        {
            NotificationHelper.Allow(true);
            NotificationHelper.AllowNight(true);

            string title = string.Empty;
            string desc = string.Empty;

            // 기본팝업. 
            string ok = StringTable.Instance.GetItem("Common_Confirmation");

            // Local date of acceptance, formatted yyyy-MM-dd into the message.
            DateTime before = CommonUtil.GetLocalTimeFromUtc(CommonUtil.UTCNow);
            title = StringTable.Instance.GetItem("Common_Terms_Allow_SubTitle_Android");
            // 동의완료
            desc = StringTable.Instance.Format("Common_Terms_Allow_Context_Android", before.ToString("yyyy-MM-dd"));

            EtceteraAndroid.showAlert(title, desc, ok);
        }
        gameObject.SetActive(false);
        if (onDone != null)
            onDone(loadingSuccess);
    }
}
