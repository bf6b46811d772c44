/*
 * Shows an event page in a web view inside a tab. It loads the URL from the event passed in the
 * parcel on setup, reloads the page each time the panel is entered and unloads it on leave. When
 * the parcel enables back handling, a back button appears while the page has history. The Android
 * back or escape key closes the popup unless back handling is on and there is history to go back
 * through.
 */
using System; 
using UnityEngine; 
using Champion.UI;
using Champion.Util;

public class UIWebEvent : UITabActivity 
{ 
	private Evdebex.Event.GameEventWeb eventWebView = null;
	[SerializeField]
	private UIWebviewWidget webview = null;
	[SerializeField]
	private GameObject backButton = null;

	private string cachedURL = null;

	public override void OnClose()
	{
		if (this.webview != null) {
			this.webview.OnReceivedKey -= OnWebviewReceivedKeyCode;
		}
	} 

	public override void OnEnterPanel()
	{
		if (this.webview != null) 
		{ 
            this.webview.ReLoad();

			float timeOut = Settings<NetworkSettings>.Instance.TimeoutSeconds;
			int retryCount = Settings<NetworkSettings>.Instance.RetryCountMax;

			this.webview.backButtonEnable = this.UseBackButton;
			// Removes any existing subscription first so key events reach OnWebviewReceivedKeyCode
			// only once.
			this.webview.OnReceivedKey -= OnWebviewReceivedKeyCode;
			this.webview.OnReceivedKey += OnWebviewReceivedKeyCode;
  
			// 이하 메소드는 일정 시간 기다리다가 Timeout시 LoadPageFail 콜 유발, 실패횟슈만큼 retry(내부 처리) 
			this.webview.LoadPage(cachedURL, timeOut, retryCount, OnLoadComplete);
		} 
	}

	public override void OnLeavePanel()
	{
		if (this.webview != null) 
		{
            this.webview.UnLoad();
		} 
	}

	public override void init()
	{
		base.init();
 
		this.UseBackButton = true;
		// Hidden until a load completes and reports history.
		this.ShowBackButton = false;

        this.eventWebView = Parcel["EVENT_WEBWIEW"] as Evdebex.Event.GameEventWeb;
        // The URL is the event's image_url, and it is reused on every panel entry.
        this.cachedURL = this.eventWebView.image_url;

        // Overrides the true set above: back handling is on only if the parcel has a
        // USE_BACK_BUTTON key.
        this.UseBackButton = this.Parcel.Contains("USE_BACK_BUTTON");

		if (this.webview != null) 
		{
			float timeOut = Settings<NetworkSettings>.Instance.TimeoutSeconds;
			int retryCount = Settings<NetworkSettings>.Instance.RetryCountMax;

			this.webview.backButtonEnable = this.UseBackButton;
			this.webview.OnReceivedKey += OnWebviewReceivedKeyCode;
 
			// 이하 메소드는 일정 시간 기다리다가 Timeout시 LoadPageFail 콜 유발, 실패횟슈만큼 retry(내부 처리) 
			this.webview.LoadPage(cachedURL, timeOut, retryCount, OnLoadComplete);
		}
	}


	// Webview UI
    private bool UseBackButton { get; set; }

    #region Back Handling

    public void OnLoadComplete(UIWebviewWidget webview, bool success, string errorMessage)
    {
        // Ignores results from other widgets and, with back handling off, leaves the back button
        // hidden.
        if (!this.UseBackButton || this.webview != webview)
        {
            return;
        }
        this.ShowBackButton = webview.CanGoBack();
    }

    public void OnGoBackClick()
    {
        if (this.webview != null)
        {
            this.webview.GoBack();
        }
    }

    private void OnWebviewReceivedKeyCode(UIWebviewWidget webView, int keyCode)
    {
        // Android KEYCODE_BACK(4), KEYCODE_ESCAPE(111)
        if (keyCode == 4 || keyCode == 111)
        {
            // With back handling on and history available, the key does not close anything, so the
            // popup stays open.
            if (this.UseBackButton && webView.CanGoBack())
            {
                return;
            }
           
		
		// OnClose unsubscribes this handler before the popup is closed.
		OnClose();
		MonoSingleton<UIPopupManager>.instance.ClosePopup();

        }
    }

    private bool ShowBackButton
	{ 
		set
		{
			if (this.backButton != null)
			{
				this.backButton.SetActive(value);
			} 
		} 
	}
    #endregion

} 
