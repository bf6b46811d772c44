// Stand-in for the UniWebView plugin (global UniWebView component, UniWebViewEdgeInsets, UniWebViewHelper): there is
// no browser here and no page is fetched, so a load reports failure through OnLoadComplete on the next frame (the
// plugin's answer comes back from the browser, never inside Load). The view keeps its settings, URL and shown state.
using UnityEngine;

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public static class UniWebViewHelper
{
    public static int screenWidth { get { return Screen.width; } }
    public static int screenHeight { get { return Screen.height; } }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

    public bool backButtonEnable = true;
    public bool zoomEnable;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public string currentUrl { get; private set; }
    private bool shown, useWideViewPort, loading;

    public void SetUseWideViewPort(bool use) { useWideViewPort = use; }

    public void Load(string url)
    {
        currentUrl = url;
        loading = true;
    }

    void Update()
    {
        if (!loading) return;
        loading = false;
        if (OnLoadComplete != null) OnLoadComplete(this, false, "No web view is available");
    }

    public void Stop() { loading = false; }

    public void GoBack() { }

    public void Show(bool fade = false) { shown = true; }

    public void Hide(bool fade = false) { shown = false; }
}
