using UnityEngine;

/// <summary>
/// Grid-based container class. All children added to this object are immediately put into a grid.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Parent Custom Grid")]
public class UIParentGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

    // 차일드에 Custom Grid를 해주고 리포지션을 해주기 위해서 가진 필요 정보.
    [SerializeField] private UICustomGrid[] _customGrids;
    public UICustomGrid[] customGrids
    {
        get { return this._customGrids; }
    }


    public OnReposition onReposition;
    
	protected bool mReposition = false;

	protected UIPanel mPanel;

	protected bool mInitDone = false;

	/// <summary>
	/// If you want to enable or disable this script dynamically then you should enable this value first.
	/// </summary>

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	/// <summary>
	/// Find the parent panel.
	/// </summary>

	protected virtual void Init () { mInitDone = true; mPanel = NGUITools.FindInParents<UIPanel>(gameObject); }

	/// <summary>
	/// Initialize when the script starts.
	/// </summary>

	protected virtual void Start ()
	{
		if (!mInitDone) Init();
		enabled = false;
	}

    /// <summary>
    /// Move contents of the grid when needed.
    /// </summary>

    protected virtual void Update ()
    {
        if (mReposition)
        {
            Reposition();
        }
        enabled = false;
    }

    protected void RefreshCustomGridList()
    {
        _customGrids = GetComponentsInChildren<UICustomGrid>(true);
    }

    /// <summary>
    /// Immediately reposition all children.
    /// </summary>
    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        if (!mInitDone) Init();

        // With no grids listed, the list is filled from children, including inactive ones, and
        // layout is left to the next Update.
        if (null == customGrids || 0 >= customGrids.Length)
        {
            this.RefreshCustomGridList();

            repositionNow = true;

            return;
        }

        mReposition = false;
        Transform myTrans = transform;
        UICustomGrid targetGrid = null;
        Vector3 findPos = Vector3.zero;

        for (int index = 0; index < customGrids.Length; ++index)
        {
            targetGrid = customGrids[index];

            if (null == targetGrid)
                continue;

            // 이전 그리드의 마지막 위치를 기준으로 배치.
            targetGrid.transform.parent.localPosition = findPos;

            targetGrid.repositionNow = true;
            
            targetGrid.Init();
            targetGrid.Reposition();

            // 재정렬 이후 마지막 위치 정보 얻기.
            findPos = targetGrid.lastPosition;

            // 한줄 캐럿 포지션 이동.
            findPos = new Vector3(findPos.x + targetGrid.cellWidth, findPos.y - targetGrid.cellHeight, findPos.z);
        }

        if (mPanel != null) mPanel.ConstrainTargetToBounds(myTrans, true);

        if (onReposition != null) onReposition();
    }

    public delegate void OnReposition();
}
