// Stands in for the UI toolkit (NGUI): rects, widgets (sprites, textures, labels), panels, the UI root and the small
// animated-widget helpers. Plain: widgets keep their values and compute their corners; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();

    Camera mCam;

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public Camera anchorCamera { get { if (mCam == null) mCam = NGUITools.FindCameraForLayer(gameObject.layer); return mCam; } }
    /// <summary>
    /// Only left and right anchors exist here, so a rect anchored only at top or bottom counts as
    /// unanchored. NGUI's UIRect also has bottomAnchor and topAnchor and checks all four.
    /// </summary>
    public bool isAnchored { get { return leftAnchor.target || rightAnchor.target; } }
    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

    public abstract float alpha { get; set; }
    public abstract Vector3[] localCorners { get; }
    public abstract Vector3[] worldCorners { get; }

    public virtual void ParentHasChanged() { mCam = null; }
    /// <summary>
    /// Only drops the cached camera. NGUI's version also recomputes the anchors and moves the rect
    /// to them, which never happens here.
    /// </summary>
    public void ResetAndUpdateAnchors() { mCam = null; }

    protected virtual void Awake() { }
    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }
    protected virtual void Update() { OnUpdate(); }
    protected virtual void OnUpdate() { }

    protected Vector3[] ToWorld(Vector3[] local)
    {
        Vector3[] w = new Vector3[local.Length];
        for (int i = 0; i < local.Length; ++i) w[i] = transform.TransformPoint(local[i]);
        return w;
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }
    public delegate void OnDimensionsChanged();
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public OnDimensionsChanged onChange;
    public OnPostFillCallback onPostFill;
    public UIDrawCall.OnRenderCallback onRender;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    /// The shader effect the program puts on a widget (its own enum).
    public Enum EffectType { get; set; }

    UIPanel mPanel;
    readonly UIGeometry mGeo = new UIGeometry();
    bool mChanged = true;

    public UIPanel panel
    {
        get { if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject); return mPanel; }
        set { mPanel = value; }
    }

    public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }
    public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; MarkAsChanged(); } }
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }
    /// <summary>
    /// NGUI's width and height setters first raise the value to the widget's minWidth or minHeight.
    /// These pass it to SetDimensions unchanged.
    /// </summary>
    public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
    public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    /// Filled on demand from OnFill whenever the widget changed.
    public UIGeometry geometry
    {
        get
        {
            if (mChanged) { mChanged = false; mGeo.Clear(); OnFill(mGeo.verts, mGeo.uvs, mGeo.cols); }
            return mGeo;
        }
    }

    public virtual Texture mainTexture { get; set; }
    public virtual Material material { get; set; }

    /// (left, bottom, right, top) in local space.
    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public override Vector3[] worldCorners { get { return ToWorld(localCorners); } }
    public Vector3 worldCenter { get { Vector3[] c = worldCorners; return Vector3.Lerp(c[0], c[2], 0.5f); } }

    public void SetDimensions(int w, int h)
    {
        if (keepAspectRatio == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / aspectRatio);
        else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * aspectRatio);
        else if (h != 0) aspectRatio = (float)w / h;
        if (w == mWidth && h == mHeight) return;
        mWidth = w;
        mHeight = h;
        MarkAsChanged();
        if (onChange != null) onChange();
    }

    /// Places the widget so that its rectangle, in the parent's space, starts at (x, y).
    public void SetRect(float x, float y, float width, float height)
    {
        Vector2 po = pivotOffset;
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(x + po.x * width, y + po.y * height, p.z);
        SetDimensions(Mathf.RoundToInt(width), Mathf.RoundToInt(height));
    }

    public virtual void MarkAsChanged() { mChanged = true; }
    /// <summary>
    /// includeChildren is ignored and only this widget is marked. NGUI also invalidates the child
    /// widgets when it is true.
    /// </summary>
    public void Invalidate(bool includeChildren) { mChanged = true; }
    /// <summary>
    /// Always false here because no visibility is tracked. NGUI returns true when either visibility
    /// flag changed.
    /// </summary>
    public bool UpdateVisibility(bool visibleByAlpha, bool visibleByPanel) { return false; }
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

    /// The toolkit renders every frame; onRender runs for each frame the widget is shown.
    protected override void Update()
    {
        base.Update();
        if (onRender != null && mColor.a > 0f) onRender(material);
    }

    protected override void OnEnable() { base.OnEnable(); mChanged = true; }
    protected override void OnDisable() { base.OnDisable(); }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mInvert;

    public virtual Type type { get { return mType; } set { mType = value; MarkAsChanged(); } }
    public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; MarkAsChanged(); } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); } }
    public bool invert { get { return mInvert; } set { mInvert = value; MarkAsChanged(); } }
    public virtual Vector4 border { get { return Vector4.zero; } set { } }

    /// One quad (bottom-left, top-left, top-right, bottom-right) over the drawn part of the rectangle.
    protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
    {
        Vector4 v = drawingDimensions;
        Rect uv = outer;
        // Only horizontal and vertical fills are cut. Radial fills, the inner rect and the Sliced,
        // Tiled and Advanced types all give one full quad, where NGUI cuts radial wedges and
        // builds nine-sliced or tiled geometry.
        if (mType == Type.Filled && (mFillDirection == FillDirection.Horizontal || mFillDirection == FillDirection.Vertical))
        {
            bool h = mFillDirection == FillDirection.Horizontal;
            float size = h ? v.z - v.x : v.w - v.y, cut = size * (1f - mFillAmount), uvCut = (h ? uv.width : uv.height) * (1f - mFillAmount);
            if (h) { if (mInvert) { v.x += cut; uv.xMin += uvCut; } else { v.z -= cut; uv.xMax -= uvCut; } }
            else { if (mInvert) { v.w -= cut; uv.yMax -= uvCut; } else { v.y += cut; uv.yMin += uvCut; } }
        }
        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));
        uvs.Add(new Vector2(uv.xMin, uv.yMin));
        uvs.Add(new Vector2(uv.xMin, uv.yMax));
        uvs.Add(new Vector2(uv.xMax, uv.yMax));
        uvs.Add(new Vector2(uv.xMax, uv.yMin));
        Color32 c = color;
        for (int i = 0; i < 4; ++i) cols.Add(c);
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; MarkAsChanged(); } }
    public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } } }

    /// The atlas entry of the sprite; without an atlas (no art), a blank entry the widget's size.
    public UISpriteData GetAtlasSprite()
    {
        // Without an atlas, NGUI returns null rather than a blank entry.
        if (mAtlas != null) return mAtlas.GetSprite(mSpriteName);
        return new UISpriteData { name = mSpriteName, width = width, height = height };
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sd != null && mType == Type.Simple) SetDimensions(sd.width, sd.height);
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // The UVs cover the whole 0–1 texture, where NGUI maps the quad to the sprite's own
        // rectangle in the atlas.
        Fill(verts, uvs, cols, new Rect(0f, 0f, 1f, 1f), new Rect(0f, 0f, 1f, 1f));
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] Vector4 mBorder = Vector4.zero;

    public override Texture mainTexture { get { return mTexture; } set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } } }
    public override Material material { get { return mMat; } set { mMat = value; MarkAsChanged(); } }
    public Rect uvRect { get { return mRect; } set { mRect = value; MarkAsChanged(); } }
    public override Vector4 border { get { return mBorder; } set { mBorder = value; MarkAsChanged(); } }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mTexture != null && mType == Type.Simple)
            SetDimensions(Mathf.RoundToInt(mTexture.width * mRect.width), Mathf.RoundToInt(mTexture.height * mRect.height));
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Fill(verts, uvs, cols, mRect, mRect);
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Font mTrueTypeFont;
    [SerializeField] bool mEncoding = true;

    public string text { get { return mText; } set { value = value ?? ""; if (mText != value) { mText = value; MarkAsChanged(); } } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; MarkAsChanged(); } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; MarkAsChanged(); } }
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

    /// The text as printed: with colour/format tags stripped when encoding is on.
    public string processedText { get { return mEncoding ? StripSymbols(mText) : mText; } }

    static string StripSymbols(string s)
    {
        if (string.IsNullOrEmpty(s) || s.IndexOf('[') < 0) return s;
        System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
        for (int i = 0; i < s.Length; ++i)
        {
            if (s[i] == '[')
            {
                int end = s.IndexOf(']', i);
                if (end > i && end - i <= 9 && IsSymbol(s.Substring(i + 1, end - i - 1))) { i = end; continue; }
            }
            sb.Append(s[i]);
        }
        return sb.ToString();
    }

    static bool IsSymbol(string t)
    {
        if (t == "-" || t == "b" || t == "/b" || t == "i" || t == "/i" || t == "u" || t == "/u" || t == "s" || t == "/s" || t == "sub" || t == "/sub" || t == "sup" || t == "/sup" || t == "c" || t == "/c" || t == "/url") return true;
        if (t.StartsWith("url=")) return true;
        if (t.Length != 6 && t.Length != 8) return false;
        foreach (char c in t) if (!Uri.IsHexDigit(c)) return false;
        return true;
    }

    /// Puts this label's settings into the text-layout state.
    public void UpdateNGUIText()
    {
        // Only size and region are set. NGUI also fills in the font, scale, spacing, alignment,
        // colour and symbol settings.
        NGUIText.fontSize = mFontSize;
        NGUIText.regionWidth = width;
        NGUIText.regionHeight = height;
    }

    /// Resizes the label to its text printed on one line.
    public void AssumeNaturalSize()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.regionWidth = NGUIText.regionHeight = 1000000;
        Vector2 s = NGUIText.CalculatePrintedSize(processedText);
        SetDimensions(Mathf.Max(Mathf.CeilToInt(s.x), 2), Mathf.Max(Mathf.CeilToInt(s.y), mFontSize));
    }
}

public class UIPanel : UIRect
{
    public static List<UIPanel> list = new List<UIPanel>();

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth)); } }
    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    /// The clip region with the offset applied.
    public Vector4 clipRange
    {
        get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
        set { mClipRange = new Vector4(value.x - mClipOffset.x, value.y - mClipOffset.y, value.z, value.w); }
    }
    public Vector4 finalClipRegion { get { return mClipping == UIDrawCall.Clipping.None ? new Vector4(0f, 0f, Screen.width, Screen.height) : clipRange; } }
    public Matrix4x4 worldToLocal { get { return Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale).inverse; } }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public override Vector3[] worldCorners { get { return ToWorld(localCorners); } }

    public void SetRect(float x, float y, float width, float height)
    {
        mClipRange = new Vector4(x, y, width, height);
    }

    public void Refresh() { foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) w.MarkAsChanged(); }
    public void SetDirty() { Refresh(); }

    /// Keeps the target inside the clip region; returns whether it moved.
    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        if (mClipping == UIDrawCall.Clipping.None || target == null) return false;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, target);
        Vector4 r = clipRange;
        float minX = r.x - r.z * 0.5f, maxX = r.x + r.z * 0.5f, minY = r.y - r.w * 0.5f, maxY = r.y + r.w * 0.5f;
        Vector3 d = Vector3.zero;
        if (b.min.x < minX) d.x = minX - b.min.x; else if (b.max.x > maxX) d.x = maxX - b.max.x;
        if (b.min.y < minY) d.y = minY - b.min.y; else if (b.max.y > maxY) d.y = maxY - b.max.y;
        if (d == Vector3.zero) return false;
        // Moves the target at once, whatever immediate says. NGUI starts a SpringPosition towards
        // the same spot when immediate is false.
        target.localPosition += d;
        return true;
    }

    public static UIPanel Find(Transform trans) { return trans == null ? null : NGUITools.FindInParents<UIPanel>(trans); }

    protected override void OnEnable() { base.OnEnable(); if (!list.Contains(this)) list.Add(this); list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth)); }
    protected override void OnDisable() { list.Remove(this); base.OnDisable(); }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualWidth = 1280;
    public int manualHeight = 720;

    /// The virtual screen height the UI is laid out for.
    public int activeHeight { get { return manualHeight; } }
    /// <summary>
    /// activeHeight is always manualHeight here, while NGUI's root chooses it by its scaling style.
    /// </summary>
    public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    /// Sends the function to every object under every UI root.
    public static void Broadcast(string funcName) { Broadcast(funcName, null); }

    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot r in list.ToArray()) if (r != null) NGUITools.Broadcast(r.gameObject, funcName, param);
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] protected int mFPS = 30;
    [SerializeField] protected string mPrefix = "";
    [SerializeField] protected bool mLoop = true;
    protected bool mActive = true;

    /// <summary>
    /// No Update runs here, so frames never advance. NGUI's component steps through the sprites
    /// named with the prefix at mFPS and wraps when mLoop is set.
    /// </summary>
    public bool isPlaying { get { return enabled && mActive; } }
    public void Play() { mActive = true; enabled = true; }
    public void Pause() { mActive = false; }
}

/// Puts its colour on the widget of its object every frame (the colour is what an animation drives).
public class AnimatedColor : MonoBehaviour
{
    public Color color = Color.white;
    UIWidget mWidget;

    void OnEnable() { mWidget = GetComponent<UIWidget>(); LateUpdate(); }
    void LateUpdate() { if (mWidget != null) mWidget.color = color; }
}
