/*
 * Wraps a UniWebView component inside a UI widget so that the native web view follows the widget's
 * on-screen rectangle and visibility. Awake or ReLoad finds or adds the UniWebView and marks the
 * widget initialized. A LoadPage call made earlier is deferred to the next frame by DelayLoad.
 * Each load stops the previous request and starts a timeout. A failure is retried while retries
 * remain, and the final result is reported through the caller's delegate. Widgets are tracked in a
 * static set, so showWebview, HideAll and ShowAll act on all of them at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIWebviewWidget : UIWidget
{
    /// <summary>
    /// 표시 중인 웹뷰가 있는지 반환합니다. 
    /// </summary>
    public static bool showWebview
    {
        get
        {
            // True while the shared set holds any widget. OnEnable and ReLoad add to it, and
            // OnDisable and OnDestroy remove from it.
            return showings.Count > 0;
        }
    }

    public delegate void LoadCompleteDelegate(UIWebviewWidget webview, bool success, string errorMessage);

    public delegate void ReceivedKeyCodeDelegate(UIWebviewWidget webView, int keyCode);
    public event ReceivedKeyCodeDelegate OnReceivedKey;

    public bool backButtonEnable
    {
        get{
            return _BackButtonEnable;
        }
        set{
            // The value is stored even when there is no web view yet, so Awake or ReLoad can apply
            // it later.
            _BackButtonEnable = value;
            if(this.webview != null){
                this.webview.backButtonEnable = value;
            }
        }
    }
    
    /// <summary>
    /// Shared by all instances and read by showWebview, HideAll and ShowAll.
    /// </summary>
    private static HashSet<UIWebviewWidget> showings = new HashSet<UIWebviewWidget>();
    
    private UniWebView webview;
    private string url;
    /// <summary>
    /// Remaining retries. Retry lowers it by one per failed attempt, so a value of 2 allows at most
    /// three loads.
    /// </summary>
    private int retryCount;
    
    private bool _BackButtonEnable;
    private bool _UseWideViewport;
    private LoadCompleteDelegate onLoadComplete;
    
    private bool initialized;
    /// <summary>
    /// Set when LoadPage runs before initialization, so that Awake or ReLoad starts DelayLoad.
    /// </summary>
    private bool loadOnAwake;
    /// <summary>
    /// Timeout for each attempt. A value of zero or less means no timeout coroutine is started.
    /// </summary>
    private float timeoutSeconds = DefaultTimeoutSeconds;

    public static float DefaultTimeoutSeconds = 5.0f;

    public void UnLoad()
    {
        if(this.webview != null)
        {
            // Destroys only the UniWebView component and not the game object, so ReLoad can add a
            // new one.
            GameObject.Destroy(this.webview);
            this.webview = null;
        }
    }

    public void ReLoad()
    {
        // Combines Awake's setup with OnEnable's handler subscription and registration in a single
        // call.
        this.webview = this.GetComponentInChildren<UniWebView>();
        if(this.webview == null){
            this.webview = this.gameObject.AddComponent(typeof(UniWebView)) as UniWebView;
        }
        if(this.webview != null){
            this.webview.backButtonEnable = this.backButtonEnable;
            this.webview.SetUseWideViewPort(true);
            this.webview.zoomEnable = false;
        }
        initialized = true;
        
        if(loadOnAwake){
            StartCoroutine("DelayLoad");
        }
        
        if(this.webview != null)
        {
            webview.Show(false);
            webview.OnLoadComplete += this.OnLoadComplete;
            webview.OnWebViewShouldClose += this.OnWebViewShouldClose;
            webview.OnReceivedKeyCode += this.OnReceivedKeyCode;
            UpdateInsets();
        }
        
        if (showings.Contains(this) == false) {
            showings.Add(this);
        }
    }
    
    protected override void Awake()
	{
		base.Awake();
        this.webview = this.GetComponentInChildren<UniWebView>();
        if(this.webview == null){
            this.webview = this.gameObject.AddComponent(typeof(UniWebView)) as UniWebView;
        }
        if(this.webview != null){
            this.webview.backButtonEnable = this.backButtonEnable;
            this.webview.SetUseWideViewPort(true);
            this.webview.zoomEnable = false;
        }
        this.initialized = true;
        
        if(this.loadOnAwake){
            StartCoroutine("DelayLoad");
        }
	}
    
    IEnumerator DelayLoad()
    {
        yield return null;
        // The flag is cleared after waiting one frame and before loading, so a later Awake or
        // ReLoad does not run this deferred load again.
        loadOnAwake = false;
        this._LoadPage();
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        if(this.webview != null)
        {
            // On every enable the native view is shown, the three handlers are subscribed and the
            // insets are updated. OnDisable undoes the handlers and the visibility.
            webview.Show(false);
            webview.OnLoadComplete += this.OnLoadComplete;
            webview.OnWebViewShouldClose += this.OnWebViewShouldClose;
            webview.OnReceivedKeyCode += this.OnReceivedKeyCode;
            UpdateInsets();
        }
        
        if (showings.Contains(this) == false) {
            showings.Add(this);
        }
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        if(this.webview != null)
        {
            webview.Hide(false);
            webview.OnLoadComplete -= this.OnLoadComplete;
            webview.OnWebViewShouldClose -= this.OnWebViewShouldClose;
            webview.OnReceivedKeyCode -= this.OnReceivedKeyCode;
        }        
        
        if (showings.Contains(this) == true) {
            showings.Remove(this);
        }
    }

    void OnDestroy(){
        // A destroyed widget is never left in the shared set.
        if (showings.Contains(this) == true) {
            showings.Remove(this);
        }
    }

    /// <param name="url">로드할 서버 URL</param>
    public void LoadPage(string url)
    {
        LoadPage(url, DefaultTimeoutSeconds, 0, null);
    }
    
    /// <param name="url">로드할 서버 URL</param>
    /// <param name="loadComplete">로드 완료시 호출될 콜백</param>
    public void LoadPage(string url, LoadCompleteDelegate loadComplete)
    {
        LoadPage(url, DefaultTimeoutSeconds, 0, loadComplete);
    }
    
    /// <param name="url">로드할 서버 URL</param>
    /// <param name="timeoutSeconds">Request의 Timeout을 판단하는 기준 시간. 이 시간이 지날때까지 요청이 완료되지 않으면 OnLoadComplete가 실패값과 함께 호출된다</param>
    /// <param name="retryCount">Timeout 혹은 로드 에러 발생시 로드를 재시도하는 횟수. 0이면 재시도하지 않는다</param>
    public void LoadPage(string url, float timeoutSeconds, int retryCount)
    {
        LoadPage(url, timeoutSeconds, retryCount, null);
    }

    /// <param name="url">로드할 서버 URL</param>
    /// <param name="timeoutSeconds">Request의 Timeout을 판단하는 기준 시간. 이 시간이 지날때까지 요청이 완료되지 않으면 OnLoadComplete가 실패값과 함께 호출된다</param>
    /// <param name="retryCount">Timeout 혹은 로드 에러 발생시 로드를 재시도하는 횟수. 0이면 재시도하지 않는다</param>
    /// <param name="loadComplete">로드 완료시 호출될 콜백</param>
    public void LoadPage(string url, float timeoutSeconds, int retryCount, LoadCompleteDelegate loadComplete){
        // Every load parameter is stored before loading, so Retry and DelayLoad reuse the same
        // URL, timeout and callback.
        this.url = url;
        this.timeoutSeconds = timeoutSeconds;
        this.retryCount = retryCount;
        this.onLoadComplete = loadComplete;
        
        this._LoadPage();
    }
    
    /// <summary>
    /// [주의] ObjectPool로 관리되는 경우, 이 메소드를 사용시 풀로도 돌아가지 못할 수 있다.
    /// </summary>
    public void ForceHideWebview()
    {
        if(null != webview)
        {
            webview.Hide(false);
        }        
    }
    
    private void _LoadPage(){
        // Before initialization the request is only remembered, and DelayLoad carries it out later
        // with the stored parameters.
        if(initialized == false){
            loadOnAwake = true;
            return;
        }
        if(this.webview != null){
            // Stop cancels any request in progress, and the timeout coroutine is restarted so only
            // one timer runs per attempt.
            this.webview.Stop();
            this.webview.Load(this.url);
            if(timeoutSeconds > 0.0f){
                StopCoroutine("CheckTimeOut");
                StartCoroutine("CheckTimeOut");
            }
        }else{
            // With no web view the failure is reported at once with a null sender. This skips both
            // the retry and the sender check in OnLoadComplete.
            this.OnLoadComplete(null, false, "No Webview Object");
        }
    }
    
    private void Retry()
    {        
        if(this.retryCount == 0){
            return;
        }
        this.retryCount--;
        this._LoadPage();
    }
    
    #region CallBack
    
    private bool OnWebViewShouldClose(UniWebView webView)
    {
        // Always refuses the web view's own close request, so the view is hidden or destroyed only
        // through this widget.
        return false;
    }
    
    private void OnLoadComplete(UniWebView webview, bool success, string errorMessage)
    {
        // Example: with retryCount 1, a failed load retries once, and a second failure at count 0
        // reaches the delegate. A null sender never retries.
        bool doRetry = (webview != null && success == false && retryCount > 0);
        
        if(doRetry){
            this.Retry();
            return;
        }

        // Events from a different UniWebView instance are ignored. A null sender still reports.
        if(webview != null && this.webview != webview){
            return;
        }
        
        // Stopping the timer here keeps a later timeout from reporting a second completion.
        StopCoroutine("CheckTimeOut");
        if(this.onLoadComplete != null){
            this.onLoadComplete(this, success, errorMessage);
        }
    }

    private void OnReceivedKeyCode(UniWebView target, int keyCode)
    {
        // Key codes are forwarded only from this widget's own web view.
        if(this.webview != target){
            return;
        }
        
        if(OnReceivedKey != null){
            OnReceivedKey(this, keyCode);
        }
    }
    #endregion
    
	protected override void OnUpdate()
    {
        base.OnUpdate();        
        // Insets are recomputed on every update so the native view follows the widget as it moves
        // or resizes.
        UpdateInsets();
    }
    
    private void UpdateInsets()
    {
        if (webview == null)
            return;
        
        Camera cameraComponent = anchorCamera;
        
        if(cameraComponent == null)
            return;
            
        // Corners 0 and 2 are taken as bottom-left and top-right. They are converted to screen
        // pixels and then scaled to the web view helper's screen size.
        Vector3 bottomLeft = cameraComponent.WorldToScreenPoint(worldCorners[0]);
        Vector3 topRight = cameraComponent.WorldToScreenPoint(worldCorners[2]);
        
        float xRatio = (float)UniWebViewHelper.screenWidth / (float)Screen.width;
        float yRatio = (float)UniWebViewHelper.screenHeight / (float)Screen.height;
        int maxWidth = (int) UniWebViewHelper.screenWidth;
		int maxHeight = (int) UniWebViewHelper.screenHeight;
        
        // Each edge is clamped to the screen, with right kept at or above left and bottom at or
        // below top. Example: a 1080x1920 screen at ratio 1 and a widget from (100,200) to
        // (980,1700) give insets top 220, left 100, bottom 200, right 100.
        int left = Mathf.Clamp(Mathf.FloorToInt(bottomLeft.x * xRatio), 0, maxWidth);
        int right = Mathf.Clamp(Mathf.FloorToInt(topRight.x * xRatio), left, maxWidth);
        int top = Mathf.Clamp(Mathf.FloorToInt(topRight.y * yRatio),  0, maxHeight);
        int bottom = Mathf.Clamp(Mathf.FloorToInt(bottomLeft.y * yRatio), 0, top);
        
        UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(maxHeight-top, left, bottom, maxWidth-right);
        webview.insets = AdaptEdgeScreen(insets);
    }

    private IEnumerator CheckTimeOut(){
        // After timeoutSeconds the request is stopped and reported as failed with the real sender,
        // so it can still be retried.
        yield return MonoBehaviorEx.WaitForRealSeconds(this, timeoutSeconds);
        if(webview != null){
            webview.Stop();
        }
        this.OnLoadComplete(webview, false, "Request Timeout");
    }
    
    private static UniWebViewEdgeInsets AdaptEdgeScreen(UniWebViewEdgeInsets insets)
    {
        // The editor passes insets through unchanged and makes no Android calls.
        if (Application.isEditor) 
            return insets;
            
        try {
            int sdkVersion;

            using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                sdkVersion = version.GetStatic<int>("SDK_INT");
            }

			// getRealMetrics needs Android API 17, so older devices keep the insets unchanged.
			if (sdkVersion < 17)
				return insets;

            int fullScreenHeight;
            using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaClass metrics = new AndroidJavaClass("android.util.DisplayMetrics"))
            using (AndroidJavaObject realMetrics = new AndroidJavaObject("android.util.DisplayMetrics"))
            using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject windowManager = activity.Call<AndroidJavaObject>("getWindowManager"))
            using (AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
            {
                defaultDisplay.Call("getRealMetrics", new object[] {realMetrics});
                fullScreenHeight = realMetrics.Get<int>("heightPixels");
            }
            
            // Equal heights mean no system bar takes up screen space, so nothing is added.
            if (Screen.height == fullScreenHeight)
            {
                return insets;
            }
 
            float yRatio = (float)UniWebViewHelper.screenHeight / (float)Screen.height;
            // The missing height, scaled to web view units, is added to the bottom inset. Example:
            // a real height of 1920, a Screen.height of 1776 and ratio 1 add 144. If any Java call
            // throws, the unchanged insets are returned.
            int barHeight = Mathf.FloorToInt((fullScreenHeight - Screen.height) * yRatio);
 
            return new UniWebViewEdgeInsets(insets.top, insets.left, insets.bottom + barHeight, insets.right);
        } catch (Exception) {
        }
 
        return insets;
    }

    public void SetShowWebview(bool show) {
        if(this.webview == null){
            return;
        }
        
        if(show == true){
            webview.Show(false);
        }else{
            webview.Hide(false);
        }
    }

    public bool CanGoBack(){
        // Going back is allowed only when it is enabled, a web view exists and its current URL
        // differs from the URL last loaded.
        return backButtonEnable && this.webview != null && this.webview.currentUrl.Equals(this.url) == false; 
    }

    /// <summary>
    /// 이전 화면으로 돌아간다
    /// </summary>
    public void GoBack(){
        if(CanGoBack() == false)
        {
            return;
        }
        this.webview.GoBack();
    }

    /// <summary>
    /// 모든 웹뷰를 숨김
    /// </summary>
    public static void HideAll()
    {
        // Only visibility changes. Widgets stay in the set, so ShowAll can show them again.
        using (var e = showings.GetEnumerator())
        {
            while (e.MoveNext())
            {
                (e.Current as UIWebviewWidget).SetShowWebview(false);
            }
        }
    }

    /// <summary>
    /// 모든 웹뷰를 표시
    /// </summary>
    public static void ShowAll()
    {
        using (var e = showings.GetEnumerator())
        {
            while (e.MoveNext())
            {
                (e.Current as UIWebviewWidget).SetShowWebview(true);
            }
        }
    }
}
