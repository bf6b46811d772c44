// Stands in for the UI toolkit (NGUI): the event camera that delivers clicks, buttons, toggles, inputs, popup lists,
// sliders/progress bars, event listeners/triggers and scroll views. Plain: clicks come from UICamera.Click (the start's
// "click" command), and they reach scripts the way the toolkit sends them (OnPress, OnSelect, OnClick messages).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos, lastPos, delta, totalDelta;
        public GameObject current, pressed, dragged;
        public Camera pressedCam;
        public int clickCount;
    }

    public static BetterList<UICamera> list = new BetterList<UICamera>();
    public static UICamera current;
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    static GameObject mSelected;

    Camera mCam;
    public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

    public static Camera mainCamera
    {
        get
        {
            UICamera uc = list.size > 0 ? list[0] : null;
            return uc != null && uc.cachedCamera != null ? uc.cachedCamera : Camera.main;
        }
    }

    /// The selected object; changing it sends OnSelect(false) to the old one and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    /// Sends the message to every script on the object (if it is active).
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) NGUITools.Send(go, funcName, obj);
    }

    /// A finger tap on the object: press, select, release and click, as the toolkit delivers them.
    public static void Click(GameObject go)
    {
        if (go == null) return;
        Collider hit = go.GetComponent<Collider>();
        if (hit != null && !hit.enabled) return;   // the touch's raycast misses a disabled collider (a disabled button)
        UICamera prevCur = current;
        MouseOrTouch prevTouch = currentTouch;
        current = list.size > 0 ? list[0] : null;
        currentCamera = mainCamera;
        currentTouch = new MouseOrTouch { current = go, pressed = go, pressedCam = currentCamera, clickCount = 1 };
        try
        {
            hoveredObject = go;
            Notify(go, "OnPress", true);
            selectedObject = go;
            Notify(go, "OnPress", false);
            Notify(go, "OnClick", null);
        }
        finally
        {
            currentTouch = prevTouch;
            current = prevCur;
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    [NonSerialized] protected Color mDefaultColor;
    [NonSerialized] protected bool mInitDone;
    protected State mState = State.Normal;
    UIWidget mWidget;

    public Color defaultColor
    {
        get { if (!mInitDone) OnInit(); return mDefaultColor; }
        set { if (!mInitDone) OnInit(); mDefaultColor = value; }
    }

    public State state { get { return mState; } set { SetState(value, false); } }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        mDefaultColor = mWidget != null ? mWidget.color : Color.white;
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        mState = state;
        UpdateColor(instant);
    }

    public void UpdateColor(bool instant)
    {
        if (!mInitDone) OnInit();
        if (mWidget == null) return;
        switch (mState)
        {
            case State.Hover: mWidget.color = hover; break;
            case State.Pressed: mWidget.color = pressed; break;
            case State.Disabled: mWidget.color = disabledColor; break;
            default: mWidget.color = mDefaultColor; break;
        }
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite, hoverSprite, pressedSprite, disabledSprite;

    /// Enabled, and its collider (if any) too; setting it switches the collider, or the button without one.
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value; else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        string sp = state == State.Disabled ? disabledSprite : state == State.Pressed ? pressedSprite : state == State.Hover ? hoverSprite : normalSprite;
        UISprite sprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
        if (sprite != null && !string.IsNullOrEmpty(sp)) sprite.spriteName = sp;
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

/// A button that swaps the sprite of its target by state.
public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite, hoverSprite, pressedSprite, disabledSprite;

    public bool isEnabled
    {
        get { Collider c = GetComponent<Collider>(); return enabled && (c == null || c.enabled); }
        set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; else enabled = value; UpdateImage(); }
    }

    void OnEnable() { if (target == null) target = GetComponentInChildren<UISprite>(); UpdateImage(); }

    void UpdateImage()
    {
        if (target != null) SetSprite(isEnabled ? normalSprite : disabledSprite);
    }

    void OnPress(bool pressed)
    {
        if (isEnabled && target != null) SetSprite(pressed ? pressedSprite : normalSprite);
    }

    void SetSprite(string sp)
    {
        if (!string.IsNullOrEmpty(sp)) target.spriteName = sp;
    }
}

public class UIToggle : UIWidgetContainer
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [NonSerialized] bool mIsActive;
    [NonSerialized] bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    /// The first state is set (and announced through onChange) when the toggle starts.
    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        Collider c = GetComponent<Collider>();
        if (enabled && (c == null || c.enabled)) value = !value;
    }

    /// Changes the state; with notify, runs onChange with UIToggle.current set. Turning one of a group on turns the
    /// others of the group off. Before the toggle starts, only its starting state is kept.
    public void Set(bool state, bool notify = true)
    {
        if (!mStarted) { mIsActive = startsActive = state; return; }
        if (mIsActive == state) return;
        if (state && group != 0)
        {
            foreach (UIToggle t in list.ToArray())
                if (t != this && t != null && t.group == group) t.Set(false, notify);
        }
        mIsActive = state;
        if (notify && onChange.Count > 0)
        {
            UIToggle prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}

public class UIInput : MonoBehaviour
{
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public Validation validation = Validation.None;
    public int characterLimit;
    public OnValidate onValidate;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";
    [NonSerialized] protected string mDefaultText = "";

    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value; UpdateLabel(); }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set { if (!value) { if (isSelected) UICamera.selectedObject = null; } else UICamera.selectedObject = gameObject; }
    }

    void Awake() { if (label == null) label = GetComponentInChildren<UILabel>(); if (label != null && string.IsNullOrEmpty(mDefaultText)) mDefaultText = label.text; }

    void Start() { UpdateLabel(); }

    protected void ExecuteOnChange()
    {
        if (onChange.Count == 0) return;
        UIInput prev = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = prev; }
    }

    protected void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    /// The text as typing it would leave it: each character through the validation and the limit.
    public string Validate(string val)
    {
        if (string.IsNullOrEmpty(val)) return "";
        System.Text.StringBuilder sb = new System.Text.StringBuilder(val.Length);
        foreach (char ch in val)
        {
            if (characterLimit > 0 && sb.Length >= characterLimit) break;
            char c = onValidate != null ? onValidate(sb.ToString(), sb.Length, ch) : Validate(sb.ToString(), sb.Length, ch);
            if (c != 0) sb.Append(c);
        }
        return sb.ToString();
    }

    protected char Validate(string text, int pos, char ch)
    {
        switch (validation)
        {
            case Validation.Integer: return char.IsDigit(ch) || (ch == '-' && pos == 0) ? ch : (char)0;
            case Validation.Float: return char.IsDigit(ch) || (ch == '-' && pos == 0) || (ch == '.' && text.IndexOf('.') < 0) ? ch : (char)0;
            case Validation.Alphanumeric: return char.IsLetterOrDigit(ch) ? ch : (char)0;
            case Validation.Username: return char.IsLetterOrDigit(ch) ? char.ToLowerInvariant(ch) : (char)0;
            case Validation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' ? ch : (char)0;
            default: return ch;
        }
    }

    /// Typed text: validated, then put in as the value.
    public void Insert(string text) { value = Validate(mValue + text); }

    /// Runs onSubmit with UIInput.current set.
    public void Submit()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = null; }
    }

    public void RemoveFocus() { isSelected = false; }

    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected) selection = this;
        else if (selection == this) selection = null;
    }
}

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mSelectedItem;

    public string value { get { return mSelectedItem; } set { Set(value, true); } }

    /// The data of the selected item.
    public object data
    {
        get { int i = items.IndexOf(mSelectedItem); return i >= 0 && i < itemData.Count ? itemData[i] : null; }
    }

    public void Set(string value, bool notify = true)
    {
        if (mSelectedItem == value) return;
        mSelectedItem = value;
        if (notify && onChange.Count > 0)
        {
            UIPopupList prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }

    /// On start the selection is announced: the kept one, or else the first item.
    void Start()
    {
        string s = mSelectedItem;
        mSelectedItem = null;
        if (!string.IsNullOrEmpty(s)) value = s;
        else if (items.Count > 0) value = items[0];
    }

    public void Clear() { items.Clear(); itemData.Clear(); }
    public void AddItem(string text) { AddItem(text, null); }
    public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }
}

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public int numberOfSteps;
    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;

    /// The value from 0 to 1, snapped to the steps; a change runs onChange with UIProgressBar.current set.
    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            float before = this.value;
            mValue = v;
            ForceUpdate();
            if (before != this.value && NGUITools.GetActive(this)) Notify();
        }
    }

    void Notify()
    {
        if (current != null || onChange.Count == 0) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }

    /// Shows the value on the foreground widget (its fill amount when it is a filled sprite).
    protected void ForceUpdate()
    {
        UIBasicSprite s = foregroundWidget as UIBasicSprite;
        if (s != null && s.type == UIBasicSprite.Type.Filled) s.fillAmount = value;
    }

    /// On start the value is shown and announced.
    protected virtual void Start() { ForceUpdate(); Notify(); }
}

public class UISlider : UIProgressBar { }

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public object parameter;
    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }

    public static UIEventListener Get(GameObject go) { return NGUITools.AddMissingComponent<UIEventListener>(go); }
}

/// The press, release and click lists the editor set, run on those messages.
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnClick() { Fire(onClick); }

    void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }

    void Fire(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }
}

/// On click, sends functionName (with this object) to the target, or to the target and its children.
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;
    public bool includeChildren;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject t = target != null ? target : gameObject;
        if (includeChildren) NGUITools.Broadcast(t, functionName, gameObject);
        else NGUITools.Send(t, functionName, gameObject);
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
    void OnEnable() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
}

/// A scroll view moves its panel's transform and shifts the panel's clip offset the other way.
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public float momentumAmount = 35f;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public OnDragNotification onDragFinished;

    [NonSerialized] public Vector3 currentMomentum = Vector3.zero;

    UIPanel mPanel;
    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    /// Whether the content is wider than the clip region.
    public bool shouldMoveHorizontally { get { return canMoveHorizontally && panel != null && bounds.size.x > panel.finalClipRegion.z; } }

    /// Moves the content by the offset (in the panel's local space).
    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            panel.clipOffset = co;
        }
    }

    /// Puts the content's pivot corner at the same corner of the clip region (0..1 amounts along each axis).
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (panel == null) return;
        Bounds b = bounds;
        Vector4 clip = panel.finalClipRegion;
        Vector2 co = panel.clipOffset;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
        Vector2 target = co;
        Vector4 baseClip = panel.baseClipRegion;
        if (canMoveHorizontally) target.x = (right > left ? Mathf.Lerp(left, right, x) : left) - baseClip.x;
        if (canMoveVertically) target.y = (top > bottom ? Mathf.Lerp(top, bottom, y) : top) - baseClip.y;
        MoveRelative(new Vector3(co.x - target.x, co.y - target.y, 0f));
    }

    public void ResetPosition()
    {
        currentMomentum = Vector3.zero;
        Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(po.x, 1f - po.y, false);
    }

    /// Brings the content back inside the clip region; returns whether it moved.
    public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        if (panel == null || panel.clipping == UIDrawCall.Clipping.None) return false;
        Bounds b = bounds;
        Vector4 clip = panel.clipRange;
        float minX = clip.x - clip.z * 0.5f, maxX = clip.x + clip.z * 0.5f, minY = clip.y - clip.w * 0.5f, maxY = clip.y + clip.w * 0.5f;
        Vector3 d = Vector3.zero;
        Vector3 min = b.min, max = b.max;
        if (horizontal && canMoveHorizontally)
        {
            if (max.x - min.x <= maxX - minX) d.x = Mathf.Max(0f, minX - min.x) - Mathf.Max(0f, max.x - maxX);
            else if (min.x > minX) d.x = minX - min.x;
            else if (max.x < maxX) d.x = maxX - max.x;
        }
        if (vertical && canMoveVertically)
        {
            if (max.y - min.y <= maxY - minY) d.y = Mathf.Max(0f, minY - min.y) - Mathf.Max(0f, max.y - maxY);
            else if (max.y < maxY) d.y = maxY - max.y;
            else if (min.y > minY) d.y = minY - min.y;
        }
        if (d == Vector3.zero) return false;
        MoveRelative(d);
        return true;
    }

    /// Scrolls horizontally so that the target sits at the left edge of the clip region, then keeps it in bounds.
    public void NaturalHorizontalMove(Transform target)
    {
        if (target == null || panel == null) return;
        Vector3 local = panel.cachedTransform.InverseTransformPoint(target.position);
        Vector4 clip = panel.clipRange;
        MoveRelative(new Vector3(clip.x - clip.z * 0.5f - local.x, 0f, 0f));
        RestrictWithinBounds(true, true, false);
    }
}
