/*
 * Holds a set of NGUI-based UI behaviours for a Unity game. A grid lays out child widgets in rows
 * and inserts full-width title bars between them. Radio buttons report clicks to a group by
 * message, and the group pushes one current ID back into every button. Small effects cover
 * continuous rotation, snapping a scroll view to its nearest child, widening anchors for larger
 * orthographic cameras, and counting a label up to a number. The popup and name widgets read their
 * data from an Intent by string key. The grid's Start and Update switch the component off after
 * each layout, so later layouts come from repositionNow or a direct Reposition call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Champion;
using Evdebex;
using Evdebex.Npc;
using Evdebex.Xml;
using Evdebex.GameItem;

/// <summary>
/// Grid-style layout group.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Grid")]
public class UITitleBarGrid : UIWidgetContainer
{
	/// <summary>
	/// Horizontal fills rows left to right and stacks them downward. Vertical uses the row index
	/// for x and the column index for a downward y, and adds the title-bar offset to x instead of
	/// y.
	/// </summary>
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnReposition ();

	public Arrangement arrangement;
	/// <summary>
	/// Sets how many cells fit in a row before wrapping. Zero or less never wraps, so ordinary
	/// cells stay in one row until a title bar resets the column.
	/// </summary>
	public int         maxPerLine = 0;
	/// <summary>
	/// A child whose tag equals an entry's tagName is laid out as a title bar with that entry's
	/// barHeight; the first matching entry wins.
	/// </summary>
	[SerializeField] private CustomTitleBar[]   customTitleBar;
	/// <summary>
	/// Supplies cellWidth and cellHeight for every ordinary cell. The title-bar spacing also uses
	/// cellHeight, so this must be assigned before any layout.
	/// </summary>
	[SerializeField] private CustomScrollCellInfo cellInfo;
	public bool animateSmoothly = false;
	public bool sorted = false; // Sort by name if 'true'
	public bool hideInactive = true;
	public bool keepWithinPanel = false;
	public OnReposition onReposition;

	/// <summary>
	/// Set when a layout is requested before Init could run; Update consumes it.
	/// </summary>
	protected bool mReposition = false;
	protected UIPanel mPanel;
	protected bool mInitDone = false;

	/// <summary>
	/// If you want to disable the grid and re-enable it at a later time, set this to 'true'
	/// </summary>

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	/// <summary>
	/// Cache the panel this grid belongs to.
	/// </summary>

	protected virtual void Init ()
	{
		mInitDone = true;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
	}

	/// <summary>
	/// Lays out once with smoothing forced off so the first layout snaps into place, then restores
	/// the setting. It then disables the component so Update stays idle until repositionNow
	/// re-enables it.
	/// </summary>
	protected virtual void Start () { if (!mInitDone) Init(); bool smooth = animateSmoothly; animateSmoothly = false; Reposition(); animateSmoothly = smooth; enabled = false; }
	/// <summary>
	/// Runs at most one deferred layout, then switches itself off again.
	/// </summary>
	protected virtual void Update () { if (mReposition) Reposition(); enabled = false; }

	/// <summary>
	/// Sort based on the name of the objects.
	/// </summary>

	protected static int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }

	/// <summary>
	/// Sort the children by name.
	/// </summary>
	protected virtual void Sort(List<Transform> list){
		// Overridable so subclasses can change the order used when sorted is true.
		list.Sort(SortByName);
	}

	/// <summary>
	/// Returns null for a plain cell, for a missing or empty array, and for entries whose tagName
	/// is null or empty.
	/// </summary>
	protected CustomTitleBar GetCustomCellInfo(string targetName) {
		if(customTitleBar != null && customTitleBar.Length > 0) {
			for(int i = 0; i < customTitleBar.Length; i++) {
				if(!string.IsNullOrEmpty(customTitleBar[i].tagName) 
					&& customTitleBar[i].tagName.Equals(targetName)) {
					return customTitleBar[i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Immediately reposition all children, sorting them if necessary.
	/// </summary>

	[ContextMenu("Execute")]
	public virtual void Reposition ()
	{
		// Collects children in hierarchy order, skipping destroyed transforms and, when
		// hideInactive is set, inactive ones.
		Transform myTrans;
		if (!RepositionSetting(out myTrans)) {
			return;
		}

		if (myTrans == null) myTrans = transform;

		List<Transform> children = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t)
			{
				if (!hideInactive || NGUITools.GetActive(t.gameObject))
				{
					children.Add(t);
				}
			}
		}
		
		Reposition(children);
	}

	/// <summary>
	/// Shared guard for both Reposition overloads. In play mode, an active grid whose Init has not
	/// run only sets mReposition and returns false, so the layout happens later from Update.
	/// Otherwise Init runs if needed, the pending flag clears and the grid's own transform is
	/// returned.
	/// </summary>
	private bool RepositionSetting(out Transform myTrans) {
		if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
		{
			mReposition = true;
			myTrans = null;
			return false;
		}

		if (!mInitDone) Init();

		mReposition = false;

		myTrans = transform;
		return true;
	}

	public void Reposition (List<Transform> list)
	{
		// Every passed transform is activated before the guard runs, so even a deferred call
		// leaves them active.
		for (int i = 0; i < list.Count; ++i) {
			list [i].gameObject.SetActive (true);
		}

		Transform myTrans;
		if (!RepositionSetting(out myTrans)) {
			return;
		}
		
		if (myTrans == null) myTrans = transform;

		// x is the column and y the row of the next ordinary cell. localY accumulates extra space
		// from title bars. isOdd records that the previous cell just wrapped to a new row.
		int x = 0;
		int y = 0;
		float localY = 0f;
		bool isTitleBar = false;
		bool isOdd = false;

		// Only the sorted branch uses the passed list. The unsorted branch ignores it and walks
		// the transform's children in hierarchy order.
		if (sorted)
		{
			// Sort the list using the desired sorting logic
			Sort(list);

			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				Transform t = list[i];
				if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;
				
				// Keeps each child's own z so its depth is unchanged.
				float depth = t.localPosition.z;
				Vector3 pos = Vector3.zero;

				CustomTitleBar customCellInfo = GetCustomCellInfo(t.tag);
				if(customCellInfo != null) {
					isTitleBar = true;
					// A title bar sits half a cell plus half a bar below the current row's centre,
					// and the same amount is added again after placing it. Example, Horizontal,
					// maxPerLine 2, cellHeight 100, barHeight 40, children bar, cell, cell, cell,
					// bar, cell: the first bar lands at y -70, the cells at -140, -140 and -240,
					// the second bar at -310 and the last cell at -380.
					localY += cellInfo.cellHeight / 2f + customCellInfo.barHeight / 2f;

					// Resets the column so the cell after a bar starts a new row.
					x = 0;
					// If the previous cell filled its row, y already points at an empty row, and
					// stepping back measures the bar from the last filled row. With bar, cell,
					// cell, bar and the same sizes, the second bar goes to -210 rather than -310.
					if(isOdd) {
						y -= 1;
					}

					pos = (arrangement == Arrangement.Horizontal) ?
						new Vector3(cellInfo.cellWidth * x, -cellInfo.cellHeight * y - localY, depth) :
							new Vector3(cellInfo.cellWidth * y + localY, -cellInfo.cellHeight * x, depth);
				}
				else {
					// Any ordinary cell clears the wrap marker, so only a bar directly after a
					// completed row steps y back.
					isOdd = false;
					
					pos = (arrangement == Arrangement.Horizontal) ?
						new Vector3(cellInfo.cellWidth * x, -cellInfo.cellHeight * y - localY, depth) :
							new Vector3(cellInfo.cellWidth * y + localY, -cellInfo.cellHeight * x, depth); 
				}
				
				// SpringPosition animates only in play mode; otherwise the position is set
				// directly.
				if (animateSmoothly && Application.isPlaying)
				{
					SpringPosition.Begin(t.gameObject, pos, 15f);
				}
				else
				{
					t.localPosition = pos;
				}

				if(!isTitleBar) {

					// Wrapping needs a positive maxPerLine. When a row fills, the column resets
					// and the next cell goes to the following row.
					if (++x >= maxPerLine && maxPerLine > 0)
					{
						x = 0;
						++y;
						isOdd = true;
					}
				}
				else {
					// This second half of the bar's spacing makes the next row start below the bar
					// instead of overlapping it.
					localY += cellInfo.cellHeight / 2f + customCellInfo.barHeight / 2f;
					isTitleBar = false;
				}

			}
		}
		else
		{
			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);
				if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;

				float depth = t.localPosition.z;
				Vector3 pos = Vector3.zero;

				// The title-bar and row bookkeeping here matches the sorted branch step for step,
				// so a change to one must be made in both.
				CustomTitleBar customCellInfo = GetCustomCellInfo(t.tag);
				if(customCellInfo != null) {
					isTitleBar = true;
					localY += cellInfo.cellHeight / 2f + customCellInfo.barHeight / 2f;

					x = 0;
					if(isOdd) {
						y -= 1;
					}

					pos = (arrangement == Arrangement.Horizontal) ?
						new Vector3(cellInfo.cellWidth * x, -cellInfo.cellHeight * y - localY, depth) :
							new Vector3(cellInfo.cellWidth * y + localY, -cellInfo.cellHeight * x, depth);
				}
				else {
					isOdd = false;
					
					pos = (arrangement == Arrangement.Horizontal) ?
						new Vector3(cellInfo.cellWidth * x, -cellInfo.cellHeight * y - localY, depth) :
							new Vector3(cellInfo.cellWidth * y + localY, -cellInfo.cellHeight * x, depth); 
				}
				
				if (animateSmoothly && Application.isPlaying)
				{
					SpringPosition.Begin(t.gameObject, pos, 15f);
				}
				else
				{
					t.localPosition = pos;
				}

				if(!isTitleBar) {

					if (++x >= maxPerLine && maxPerLine > 0)
					{
						x = 0;
						++y;
						isOdd = true;
					}
				}
				else {
					localY += cellInfo.cellHeight / 2f + customCellInfo.barHeight / 2f;
					isTitleBar = false;
				}
			}
		}

		// Optionally pulls the grid back inside the panel's clipped area after all children are
		// placed.
		if (keepWithinPanel && mPanel != null)
			mPanel.ConstrainTargetToBounds(myTrans, true);

		// Fires only after a completed layout; deferred calls return earlier without notifying.
		if (onReposition != null) onReposition();
	}
}

/// <summary>
/// Base for panel screens whose hooks subclasses override. By default Backup returns null and
/// Restore does nothing, so a panel keeps no state unless both are overridden.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIPanelActivity : MonoBehaviour, IBackupable
{
   public bool DontRemove; 

   public virtual IBackup Backup(){
	 IBackup backup = null; 
   	 return backup;
   }

   public virtual void Restore(IBackup backup){
   }

    //--------------------------------------------------------------------------------
    #region Activity
    public bool Show
    {
        // Reports the object's own active flag, not whether it is active through its parents.
        get { return gameObject.activeSelf; }
    }

    public virtual string panelName
    {
        get
        {
            return ((gameObject != null) ? gameObject.name : string.Empty);
        }
    }

    public virtual void OnEnter(){
    }

    public virtual void HandleContext(Intent it){
    }

    public virtual void OnExit()
    {
        // Overrides that skip base.OnExit also skip this ClearAll call.
        TextureDownloader.ClearAll();
    }

    public virtual void OnFadeInEnd(){
    }

	public virtual void Refresh(){
	}
    #endregion
}

public class ProfileSkillRadioButtonGroup : RadioButtonGroup
{
    protected override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Repeats the base group's guards before delegating, so a selection is ignored until a checked
    /// button has set the current ID through Init or AddButton.
    /// </summary>
    public override void Select(int id)
    {
        if (null == curId) { return; }
        if (null == cachedRadioButtons) { return; }
        if (cachedRadioButtons.Count == 0) { return; }

        base.Select(id);
    }
}

/// <summary>
/// Clicking sends this button's ID to target as a Select message; a RadioButtonGroup on that object
/// then sets check on each button, and subclasses react in OnChanged.
/// </summary>
public class RadioButton : MonoBehaviour
{
    [SerializeField]
    protected GameObject target = null;

    [SerializeField]
    protected int id = 0;
    public int ID { 
        get { 
            return id; 
        } 
        protected set { 
            id = value; 
        } 
    }

    protected bool isInitialized = false;

    [SerializeField]
    protected bool isChecked = false;
    public bool check
    {
        get { 
            return isChecked; 
        }
        set { 
            // While isInitialized is false, every assignment calls OnChanged even when the value
            // is unchanged, so the first state the group pushes is always applied. After that,
            // only real changes notify.
            if(false == isInitialized || isChecked != value) {
                isChecked = value;
                OnChanged();
            }
        }
    }

    //--------------------------------------------------------------------------------

    public static RadioButton Create(Transform parent, int id, GameObject target, string prefabName)
    {
        // Creates nothing and returns null when there is no message target or no prefab name.
        if (null == target) { return null; }
        if (string.IsNullOrEmpty(prefabName)) { return null; }

        // Looks the prefab up among UIITEM sources and instantiates it under parent before the ID
        // and target are assigned.
        string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, prefabName);
        RadioButton instance = GameObjectUtils.AttatchObject<RadioButton>(parent, path);
        instance.Init(id, target);

        return instance;
    }

    public virtual void Init(int id, GameObject sendTarget)
    {
        ID = id;
        target = sendTarget;
    }

    //--------------------------------------------------------------------------------

    private void OnClick()
    {
        if (null == target) { return; }
        // Passes the ID as the message argument, which matches RadioButtonGroup.Select(int).
        target.SendMessage("Select", ID);
    }

    protected virtual void OnChanged() { /* Override it */ }
}

public class RadioButtonGroup : MonoBehaviour
{
    /// <summary>
    /// Null until a checked button is found; while it is null, Select ignores clicks.
    /// </summary>
    [SerializeField]
    protected int? curId = null;
    public int? currentID
    {
        get { 
            return curId; 
        }
        protected set { 
            curId = value; 
        }
    }

    [SerializeField]
    protected List<RadioButton> cachedRadioButtons = null;

    [SerializeField]
    protected EventDelegate OnChangedCallback = null;

    //--------------------------------------------------------------------------------
    #region Unity methods
    private void Awake()
    {
        Init();
    }
    #endregion

    //--------------------------------------------------------------------------------

    protected virtual void Init()
    {
        // Removes buttons with duplicate IDs and picks the initial selection. Example, IDs 1
        // unchecked, 2 checked, 3 checked, then 2 again: 1 is cleared, 2 becomes current, 3 is
        // cleared, and the second 2 is destroyed and removed.
        if(null == cachedRadioButtons) {
            cachedRadioButtons = new List<RadioButton>();
        }

        List<int> ids = new List<int>();
        for(int i=0; i<cachedRadioButtons.Count; ++i) {
            if(ids.Contains(cachedRadioButtons[i].ID)) {
                SafeDestroy(cachedRadioButtons[i].gameObject);
                cachedRadioButtons.RemoveAt(i);
                // Steps back so the element that shifted into this slot is not skipped.
                i--;
                continue;
            }

            ids.Add(cachedRadioButtons[i].ID);

            // Init default checked id from list
            if(null == currentID && cachedRadioButtons[i].check) {
                currentID = cachedRadioButtons[i].ID;
            }

            // Buttons before the first checked one were already set false while the current ID was
            // still null.
            cachedRadioButtons[i].check = (null == currentID) ? false : currentID.Value == cachedRadioButtons[i].ID;
        }
    }

    public virtual void Select(int id)
    {
        if(null == curId) { return; }
        if(null == cachedRadioButtons) { return; }
        if(cachedRadioButtons.Count == 0) { return; }

        // Any id is accepted, even one that no button has; in that case every button ends up
        // unchecked.
        currentID = id;
        for(int i=0; i<cachedRadioButtons.Count; ++i) {
            cachedRadioButtons[i].check = (currentID.Value == cachedRadioButtons[i].ID);
        }
        
        // The change callback fires on every accepted Select, even when the id equals the current
        // one.
        OnChangedCallback.Execute();
    }

    protected void SafeDestroy(GameObject obj)
    {
        if (null == obj) { return; }
        GameObjectUtils.SafeDestroy(obj);
    }

	/// <summary>
	/// Needs the list that Init creates in Awake. Unlike Init it does not remove duplicate IDs, and
	/// an added checked button becomes current only when no ID is set yet.
	/// </summary>
	public void AddButton(RadioButton button) {
		if (null == button) { return; }
		cachedRadioButtons.Add (button);

		if(null == currentID && button.check) {
			currentID = button.ID;
		}

		button.check = (null == currentID) ? false : currentID.Value == button.ID;
	}

	public void AddButton(List<RadioButton> buttons) {
		if(null == buttons) {
			return;
		}

		for(int i=0; i<buttons.Count; ++i) {
			AddButton(buttons[i]);
		}
	}
}

public class RefreshDynamicFontSize : MonoBehaviour
{
    [SerializeField]
    private UILabel dynamicFontLabel;

    [SerializeField]
    private int refreshTextureSize = 1024;

    private void Awake()
    {
        // Asks the label's dynamic font for a glyph at refreshTextureSize as soon as the object
        // wakes.
        if (null != dynamicFontLabel && null != dynamicFontLabel.trueTypeFont)
        {
            dynamicFontLabel.trueTypeFont.RequestCharactersInTexture("A", refreshTextureSize);
        }
    }

    void Start()
    {
        StartCoroutine("AutoDestroy");
    }

    IEnumerator AutoDestroy()
    {
        yield return YieldInstructionCache.WaitForEndOfFrame;
        // Destroys the whole GameObject at the end of the first frame, so anything else on that
        // object goes with it.
        GameObjectUtils.SafeDestroy(gameObject);
    }
}

/// <summary>
/// Runs once at start for an anchored rect whose anchor camera has an orthographicSize above 1, and
/// pushes the left and right anchors outward by the same pixel amount.
/// </summary>
public class UIAnchorResizer : MonoBehaviour {
	protected UIRect _target;

	void Start () {
		if(!Application.isPlaying)
			return;

		_target = GetComponent<UIRect>();
		if(_target.isAnchored == false || _target.anchorCamera == null || _target.anchorCamera.orthographicSize <= 1)
			return;
	
		Resize();
	}

	private void Resize(){
		Camera cam = _target.anchorCamera;
		float scaler = cam.pixelWidth;
		if(_target.root != null)
			scaler *= _target.root.pixelSizeAdjustment;  
		
		// Example: pixelWidth 1000, pixelSizeAdjustment 1 and orthographicSize 1.5 give ceil(1000
		// × 0.25) = 250, so the left absolute drops by 250 and the right rises by 250.
		int offset = Mathf.CeilToInt(scaler * ((cam.orthographicSize - 1f) * 0.5f));
		
		if(_target.leftAnchor.target != null)
			_target.leftAnchor.absolute -= offset;
		
		if(_target.rightAnchor.target != null)
			 _target.rightAnchor.absolute += offset;

		_target.ResetAndUpdateAnchors();
	}
}

/// <summary>
/// Shows which difficulty was cleared and which one it unlocks, using the group data passed in the
/// Intent under GROUP_DATA.
/// </summary>
public class UIArcadeLevelClearPopup : UIPopupActivity
{
    [SerializeField] PlayMakerFSM _FSM;

    [SerializeField] GameObject contents;
    [SerializeField] UILabelHelper descClear;
    [SerializeField] UILabelHelper descUnlock;

    [SerializeField] AnimationClip unlockAnim;
    [SerializeField] AnimationClip clearAnim;


	private NpcGroupData groupData;

	public override void OnCreate(Intent it)
    {
        groupData = (NpcGroupData)it["GROUP_DATA"];

        if(contents != null) {
        }

        // The next difficulty counts as unlocked only if the table has a group at index 0 for it;
        // otherwise the final-level message is shown.
        NpcGroupData nextGroupData = ArcadeNpcTable.Instance.GetGroupDataByIndex(groupData.Difficult+1, 0);
        if(nextGroupData != null) {
            UpdateUnlockText(nextGroupData.Difficult);
        }
        else {
            UpdateUnlockText();
        }

        UpdateClearText(groupData.Difficult);

        SetOnOK(it);
    }

    void SetAnim(AnimationClip anim)
    {
        if (anim == null || _FSM == null) { return; }

        PlayMakerUtils.SetVariable(_FSM, "animName", anim.name);
    }

    string GetLevelName(int level){
        // Level names come from the string table, using a fixed key with the level number
        // appended; level 3 reads the key ending in Lv3.
        return Evdebex.StringTable.StringTable.Instance.GetItem(string.Format("Scene_ArcadeNpcSelect_DifficultGuide_Lv{0}", level));
    }

    void UpdateClearText(int level)
    {
        if (descClear == null) return;

        string levelName = GetLevelName(level);

        descClear.DoRefresh(levelName);
    }

    void UpdateUnlockText()
    {
        if (descUnlock == null) { return; }
        descUnlock.SetTextWithId("Popup_ArcadeLevelClear_Desc_Last");
    }

    void UpdateUnlockText(int unlockDifficulty)
    {
        if (descUnlock == null) { return; }
        string levelName = GetLevelName(unlockDifficulty);
        descUnlock.SetTextWithId("Popup_ArcadeLevelClear_Desc_Unlock", levelName);
    }

    public override void OnCancel()
    {

    }
    public override void OnClose()
    {
    }

    public override void OnCreateCompleted()
    {
        base.OnCreateCompleted();

        if (_FSM != null)
        {
            // Starts the FSM-driven animation only after creation has completed.
            _FSM.SendEvent("play");
        }
    }

}

public class UIArcadeNpcName : MonoBehaviour
{
	[SerializeField] UISprite _flag;
	[SerializeField] UILabel _name;

   
	public void OnCreate(Intent it)
    {		
        // Reads the NpcCharacterData stored under NPC. The flag sprite name is the NPC's Country
        // value, so the atlas needs a sprite with that exact name.
        NpcCharacterData npc = (NpcCharacterData)it["NPC"];

		_name.text = npc.name;
        _flag.spriteName = npc.Country;
	}
}

/// <summary>
/// Spins each target around its z axis by speed degrees per step for as long as the component is
/// enabled.
/// </summary>
public class UIAutoRotate : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] targetObjects;
    [SerializeField]
    protected float speed = 5;

    //--------------------------------------------------------------------------------

    void OnEnable()
    {
        // Starts and stops the coroutine by name, and only when targets exist.
        if (null != targetObjects && 0 < targetObjects.Length)
        {
            StartCoroutine("OnRotate");
        }
    }

    void OnDisable()
    {
        if (null != targetObjects && 0 < targetObjects.Length)
        {
            StopCoroutine("OnRotate");
        }
    }

    //--------------------------------------------------------------------------------

    IEnumerator OnRotate()
    {
        while (true)
        {
            for (int i = 0; i < targetObjects.Length; ++i)
            {
                targetObjects[i].transform.Rotate(0, 0, speed);
            }

            // speed is measured in degrees per step, not per second, so the visible rate depends
            // on this interval.
            yield return YieldInstructionCache.WaitForSeconds(0.02f * TimeEx.timeScale);
        }
    }
}

/// <summary>
/// Every LateUpdate, picks the child nearest the scroll panel's centre, reports it through onCenter
/// and springs the panel so that child sits at the centre.
/// </summary>
public class UICenterOnChildAnimated : MonoBehaviour
{
	public delegate void CenterPosition(GameObject centerObj);
	public CenterPosition onCenter;

	protected float springStrengthOrigin;
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	private UIScrollView mDrag;
	private GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	/// <summary>
	/// Clears subscribers each time the component is enabled, so onCenter must be assigned after
	/// enabling.
	/// </summary>
	void OnEnable () { onCenter = null; }

	void Awake(){
		// Remembers the inspector strength so OnDragFinished can restore it after other code
		// changes springStrength.
		springStrengthOrigin = springStrength;
	}

	void OnDragFinished () { 
		if (enabled) {
			springStrength = springStrengthOrigin;
		}
	}

	void LateUpdate () { Recenter(); }

	public virtual void Recenter ()
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mDrag == null)
			{
				// Without a parent scroll view the component turns itself off.
				enabled = false;
				return;
			}
			else
			{
				// Replaces, rather than adds to, any drag-finished handlers already on the scroll
				// view and its scroll bars.
				mDrag.onDragFinished = OnDragFinished;
				
				if (mDrag.horizontalScrollBar != null)
					mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
				
				if (mDrag.verticalScrollBar != null)
					mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
			}
		}

		if (mDrag.panel == null) return;

		// Calculate the panel's center in world coordinates
		Vector4 clip = mDrag.panel.baseClipRegion;
		Transform dt = mDrag.panel.cachedTransform;
		Vector3 panelCenter = dt.localPosition;
		panelCenter.x += clip.x;
		panelCenter.y += clip.y;
		panelCenter = dt.parent.TransformPoint(panelCenter);

		// Offset this value by the momentum
		Vector3 pickingPoint = panelCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
		// Momentum is consumed here, so it shifts the picking point only once.
		mDrag.currentMomentum = Vector3.zero;

		// Find the child closest to the picking point (panel center + momentum)
		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;

		// Considers every child, active or not; on equal distances the earlier child is kept.
		for (int i = 0, imax = trans.childCount; i < imax; ++i)
		{
			Transform t = trans.GetChild(i);
			float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);
			if (sqrDist < min) { min = sqrDist; closest = t; }
		}

		if (closest != null)
		{
			mCenteredObject = closest.gameObject;
			if(onCenter != null) {
				onCenter(mCenteredObject);
			}

			// Figure out where the panel should be centered for this child to be dead-center
			Vector3 localOffset = dt.InverseTransformPoint(closest.position);
			Vector3 localCenter = dt.InverseTransformPoint(panelCenter);
			Vector3 offset = localOffset - localCenter;
			
			// Moving the panel by the negative offset brings the chosen child to the centre;
			// onFinished is attached to the new spring.
			SpringPanel.Begin(mDrag.gameObject, dt.localPosition - offset, springStrength).onFinished = onFinished;
		}
		else {
			mCenteredObject = null;
		}
	}
}

/// <summary>
/// Rotates targets around z on each physics step. Without loop it counts time and stops after
/// duration seconds; with loop it never counts time and keeps going.
/// </summary>
public class UICustomRotate : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] targetObjects;
    [SerializeField]
    protected float speed = 5;
    [SerializeField]
    protected float duration = 5;
    [SerializeField]
    protected bool loop;

    private bool RotateDone;
    private float totalTime;
    void OnEnable(){
        RotateDone = false;
    }
    void OnDisable(){
        RotateDone = true;
    }
    //--------------------------------------------------------------------------------
    void FixedUpdate()
    {
        // && binds tighter than ||, so RotateDone stops the rotation whether or not loop is set.
        if (totalTime > duration && !loop || RotateDone  )
            return;
        
        if(!loop)
            totalTime += Time.fixedDeltaTime;        
        for (int i = 0; i < targetObjects.Length; ++i)
        {
            targetObjects[i].transform.Rotate(0, 0, speed * Time.deltaTime);
        }
    }
}

/// <summary>
/// Builds colour swatches under _grid, moves a selection mark to the chosen one and applies its
/// colour to a character; the class is marked obsolete.
/// </summary>
[Obsolete("코스튬 색상 선택 기능은 제거 되었습니다.")]
/// <summary>
/// Color picker item.
/// </summary>
public class UIItemColorPicker : MonoBehaviour
{
    [SerializeField] private UISprite _colorPickerItem;
    [SerializeField] private UISprite _colorSelectMark;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private Character _character;

	[SerializeField] private int itemId;

    /// <summary>
    /// Starts as an empty delegate so it can be invoked with no subscribers.
    /// </summary>
    public Action<GameItemData, int> OnChangeColor = delegate{ };

    GameItemData item;
    GameObject selectionMark;

    List<UISprite> cached_list = new List<UISprite>();

    /// <summary>
    /// Makes the color picker.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void MakeColorPicker(int id)
    {
    }
        /// <summary>
        /// Makes the color picker.
        /// </summary>
        /// <param name="colorIdx">Index.</param>
        /// <param name="color">Color.</param>
        void MakeColorPicker(int colorIdx, Color color)
    {
        //(1) Create Color Picker Item.
        UISprite pickerItem =
            GameObjectUtils.AttatchObject<UISprite>(_grid.transform, _colorPickerItem.gameObject);

        // Each swatch calls OnSelectColor on this object when clicked. Its name holds its index so
        // the handler can recover it.
        UIButtonMessage message = pickerItem.GetComponent<UIButtonMessage>();
        message.functionName = "OnSelectColor";
        message.target = gameObject;
        message.includeChildren = true;
        pickerItem.color = color;
        pickerItem.name = colorIdx.ToString();
        cached_list.Add (pickerItem);
    }

    /// <summary>
    /// Selects the color.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SelectColor(int index)
    {
        if (null == cached_list || cached_list.Count == 0) { return; }
        // Routes through the click handler so the marker, the colour and the event all update
        // together.
        OnSelectColor(cached_list[index].gameObject);
    }

    /// <summary>
    /// Called when [select color].
    /// </summary>
    /// <param name="obj">Object.</param>
    void OnSelectColor(GameObject obj)
    {
        // Relies on the swatch name being the integer set at creation; any other name makes
        // int.Parse throw.
        int index = int.Parse(obj.name);
        Color color = obj.GetComponent<UISprite>().color;

        //(1) Make Marker.
        SetMarker(obj.transform);
        
        //(2) Set Color. (Tone, Hair는 스킨 아이템 장착이 필요)
        SetColor(color);

        OnChangeColor(item, index);
    }

    /// <summary>
    /// Sets the marker.
    /// </summary>
    /// <param name="trs">Trs.</param>
    private void SetMarker(Transform trs)
    {
        //(1) Create Selection Mark .

        if (null == selectionMark)
        {
            // The marker is created once, then moved from swatch to swatch.
            selectionMark = GameObjectUtils.AttatchObject(trs, _colorSelectMark.gameObject);
        }
        // Local position, rotation and scale are reset after reparenting so the marker sits
        // exactly on the chosen swatch.
        selectionMark.transform.parent = trs;
        selectionMark.transform.localPosition = Vector3.zero;
        selectionMark.transform.localEulerAngles = Vector3.zero;
        selectionMark.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Sets the color.
    /// </summary>
    /// <param name="color">Color.</param>
    private void SetColor(Color color)
    {
        // item must be a CostumeItemData. Skin items recolour the skin; every other type recolours
        // the part named by the item.
        CostumeType type = ((CostumeItemData)item).costumeType;
        switch (type)
        {
            case CostumeType.SKIN:
                _character.ChangeSkinColor(color);
                break;

            default:
                _character.ChangePartsColor(item.GetPartsName(), color);
                break;
        }
    }
}

/// <summary>
/// Counts a label from a stored number to a new one over a set time. It formats with thousands
/// separators and no decimals.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabelScoring : MonoBehaviour {

	[SerializeField] private UILabel _target;
	
	float storedNumber;
	float targetNumber;
	float processTime = 0;
	float processValue = 0;

	private bool isDone = true;
	private float playSeconds = 1;

	void Awake () {
		// The serialized reference is replaced by the label on this object.
		_target = GetComponent<UILabel>();
	}

	public void SetNumber(int number){
		// Sets the baseline that the next DoScoring counts from.
		storedNumber = number;
		_target.text = number.ToString("n0");
		isDone = true;
	}

	public void DoScoring(int number){
		DoScoring(number, 1f);
	}

	/// <summary>
	/// Counts up from storedNumber. If called mid-count, the display jumps back to the old
	/// baseline, because storedNumber changes only when a count finishes.
	/// </summary>
	public void DoScoring(int number, float sec){
		processTime = 0;
		targetNumber = number;
		playSeconds = sec;
		isDone = false;
	}
	
	void Update () {
		if(isDone == true)
			return;

		if(_target == null)
			return;

		// processTime is the fraction of playSeconds elapsed. Example: counting from 100 to 200
		// over 1 second with 0.25-second frames shows 125, 150, 175 and 200, then stops.
		processTime += Time.deltaTime / playSeconds;
		processValue = Mathf.Round(Mathf.Lerp(storedNumber, targetNumber, processTime));
		_target.text = processValue.ToString("n0");

		// Lerp clamps its fraction at 1, so the rounded value reaches the integer target exactly;
		// the count then ends and the target becomes the new baseline.
		if(processValue == targetNumber){
			isDone = true;
			processTime = 0;
			storedNumber = targetNumber;
		}
	}
}
