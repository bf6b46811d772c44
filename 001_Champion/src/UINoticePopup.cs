/*
 * Shows a notice downloaded through a WWW request as text, an image or a web page, choosing the
 * form from how the URL ends. OnCreate hides all three views and reads the action, URL, link,
 * don't-show flag and request from the intent. It then starts WaitReady, which holds until the
 * download has finished and OnCreateCompleted has set created. OnClose stores the don't-show
 * choice for the URL and then runs the supplied action. The show and use properties wrap optional
 * widgets, so a missing widget reads as false and ignores writes.
 */
using UnityEngine;
using System;
using System.Collections;
using Champion.Util;
using NorveVan;
using Evdebex.StringTable;

public class UINoticePopup : UIPopupActivity
{
	public UITexture _TextureNotice;

    public UILabelHelper _LabelNotice;

    public GameObject _DontShow;

    public UIToggle _ToggleDontShow;

    public UIWebviewWidget _WebviewNotice;

    public UIDragScrollView _DragScrollView;

    public UIScrollView _scrollView;

    /// <summary>
    /// Request handed over through the intent; SetNotice disposes it once the notice is set.
    /// </summary>
    protected WWW www;
    protected OnClickAction _action;
    protected string _URL;
    protected string _Link;
    /// <summary>
    /// Set only by OnCreateCompleted; WaitReady polls it.
    /// </summary>
    protected bool created;

    protected bool showText
    {
        get { return _LabelNotice != null ? _LabelNotice.gameObject.activeSelf : false; }
        set { if(_LabelNotice != null) _LabelNotice.gameObject.SetActive(value); }
    }

    protected bool showImage
    {
        get { return _TextureNotice != null ? _TextureNotice.cachedGameObject.activeSelf : false; }
        set { if(_TextureNotice != null) _TextureNotice.cachedGameObject.SetActive(value); }
    }
    protected bool showWebview
    {
        get { return _WebviewNotice != null ? _WebviewNotice.cachedGameObject.activeSelf : false; }
        set { if (_WebviewNotice != null) _WebviewNotice.cachedGameObject.SetActive(value); }
    }

    public bool useDontShow
    {
        get { return _DontShow != null ? _DontShow.activeSelf : false; }
        protected set { if(_DontShow != null) _DontShow.SetActive(value); }
    }
    public bool hasLink { get { return !string.IsNullOrEmpty(_Link); } }

    private bool useScroll
    {
        get { return NGUITools.GetActive(_DragScrollView); }
        set { if(_DragScrollView != null) _DragScrollView.enabled = value; }
    }

    private bool isDontShowChecked
    {
        get { return _ToggleDontShow != null ? _ToggleDontShow.value : false; }
        set { if (_ToggleDontShow != null) _ToggleDontShow.value = value; }
    }

    private static bool IsTextFile(string url)
    {
        return url.EndsWith(".txt", StringComparison.InvariantCultureIgnoreCase);
    }

    private static bool IsWebview(string url)
    {
        return url.EndsWith(".html", StringComparison.InvariantCultureIgnoreCase);
    }

	public override void OnCreate(Intent it)
	{
        // 기본 설정
        showText = false;
        showImage = false;
        showWebview = false;

        // Intent 정보 입력
        _action = it["Action"] as OnClickAction;
        _URL = it["URL"] as string;
        _Link = it["Link"] as string;
        // Only the presence of the key matters, not its value.
        useDontShow = it.Contains("UseDontShow");
        // A notice that has a link gets no drag scrolling.
        useScroll = !hasLink;
        www = it["WWW"] as WWW;

        // Without a request nothing is shown, since all three views were hidden above.
        if (www == null)
            return;

        if (useDontShow)
        {
            // useDontShow reads true only when _DontShow exists, so _DontShow is not null here.
            if (_ToggleDontShow == null) _ToggleDontShow = _DontShow.GetComponentInChildren<UIToggle>();
            // The toggle starts checked when the helper reports that the notice for this URL
            // should not be shown.
            isDontShowChecked = !NorveVanHelper.CheckShowEventNotice(_URL);
        }

        AdjustPanelViewSize();

        StartCoroutine("WaitReady", www);
	}

    private void AdjustPanelViewSize()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null)
            return;
        
        // Only a clipping panel is resized. Its rect becomes the root's active height by a width
        // that matches the screen aspect: for example, 1920x1080 with activeHeight 720 gives a
        // ratio of 1.777... and a width of 1280.
        if (panel.clipping == UIDrawCall.Clipping.None)
            return;

        Camera anchor = panel.anchorCamera;
        UIRoot root = panel.root;

        float getRatio = (float)Screen.width / (float)Screen.height;
        int height = root.activeHeight;
        int width = Mathf.RoundToInt(height * getRatio);

        panel.SetRect(0, 0, width, height);
    }

    private IEnumerator WaitReady(WWW www)
    {
        // Waits for both conditions in either order, so the notice is set only after the popup has
        // finished creating and the data has arrived.
        while(!www.isDone || !created)
            yield return null;
 
        SetNotice(www);

        if (_scrollView != null)
            _scrollView.ResetPosition();
        yield return null;
    }

    private void SetNotice(WWW www)
    {
        // The match ignores case, so "NOTICE.TXT" counts as text. An .html URL is loaded again by
        // the webview instead of being taken from the downloaded data.
        if (IsWebview(_URL))
        {
            SetWebviewNotice(_URL);
        }
        else if (IsTextFile(_URL))
        {
            SetNotice(www.text);
        }
        else 
        {
            // Any URL that is neither .html nor .txt is treated as an image.
            SetNotice(www.textureNonReadable);
        }

        // Disposed after whichever branch ran.
        www.Dispose();
    }

    private void SetNotice(string text)
    {
        showText = true;
        showImage = false;
        showWebview = false;

        if (_LabelNotice == null)
            return;

        _LabelNotice.DoRefresh(text);
    }

    private void SetNotice(Texture texture)
    {
        showText = false;
        showImage = true;
        showWebview = false;

        if (texture == null)
            return;

        if (_TextureNotice == null)
            return;

        // For example, an 800x400 texture gives 2.0; with BasedOnWidth the widget's height follows
        // its width at that ratio.
        float aspectRatio = (float)texture.width / (float)texture.height;
        _TextureNotice.mainTexture = texture;
        _TextureNotice.aspectRatio = aspectRatio;
        _TextureNotice.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
    }

    private void SetWebviewNotice(string url)
    {
        showText = false;
        showImage = false;
        showWebview = true;

        if (_WebviewNotice == null)
            return;

        // Timeout and retry count come from the shared configuration.
        float timeout = Settings<Configuration>.Instance.timeoutSeconds;
        int retry = Settings<Configuration>.Instance.retryCount;

        _WebviewNotice.backButtonEnable = false;
        _WebviewNotice.LoadPage(url, timeout, retry);
    }

	public override void OnClose()
	{
        // Stored only when the option was offered and checked; the action runs afterwards either
        // way.
        if (useDontShow && isDontShowChecked)
            NorveVanHelper.DontShowEventNotice(_URL);

        if (_action != null)
            _action();
	}

    public void OnLinkClick()
    {
        if (string.IsNullOrEmpty(_Link))
            return;

        Application.OpenURL(_Link);
    }

    public override void OnCreateCompleted()
    {
        base.OnCreateCompleted();
        // Releases WaitReady, which also waits for the download.
        created = true;
    }
}
