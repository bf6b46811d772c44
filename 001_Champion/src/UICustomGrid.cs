using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Grid-based container class. All children added to this object are immediately put into a grid.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Custom Grid")]
public class UICustomGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

    /// <summary>
    /// A child whose name matches an entry gets that entry's size, and the children after it move
    /// along by that size.
    /// </summary>
    [SerializeField] private CustomCellInfo[] customCellInfos;
    

	public Arrangement arrangement;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>
    /// Zero or less means no wrapping: every child goes on a single line.
    /// </summary>
    public int maxPerLine = 0;

	public bool animateSmoothly = false;
    public bool hideInactive = true;
    public bool sorted = false;
    public bool keepWithinPanel = false;

    public OnReposition onReposition;
    public Vector3 lastPosition = Vector3.zero;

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

	public virtual void Init () { mInitDone = true; mPanel = NGUITools.FindInParents<UIPanel>(gameObject); }

	/// <summary>
	/// Position the grid's contents when the script starts.
	/// </summary>

	protected virtual void Start ()
	{
		// Start lays out once with no animation so items appear in place at once, then restores
		// the setting and disables itself until a reposition is asked for.
		if (!mInitDone) Init();
		bool smooth = animateSmoothly;
		animateSmoothly = false;
		Reposition();
		animateSmoothly = smooth;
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

	/// <summary>
	/// Custom sorting algorithm for children list.
	/// Sort by name by default.
	/// </summary>

	protected static int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }

	protected virtual void Sort (List<Transform> list) { list.Sort(SortByName); }

    protected CustomCellInfo GetCustomCellInfo(string  targetName)
    {
        if (null != customCellInfos && 0 < customCellInfos.Length)
        {
            for (int index = 0; index < customCellInfos.Length; ++index)
            {
                if (false == string.IsNullOrEmpty(customCellInfos[index].name))
                {
                    if (true == customCellInfos[index].name.Equals(targetName))
                    {
                        return customCellInfos[index];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Immediately reposition all children.
    /// </summary>
    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        // While playing, a call before Init on an active grid is put off to the next Update.
        if (Application.isPlaying && (!mInitDone && NGUITools.GetActive(this)))
        {
            mReposition = true;
            return;
        }
        if (!mInitDone) Init();

        mReposition = false;
        Transform myTrans = transform;

        // 제일 마지막 한줄의 0번째 인덱스 포지션.
        int rowIndex = 0;
        // 제일 마지막 한줄의 라인 인덱스.
        int lineIndex = 0;

        // Running total of the extra length added by wide cells, which pushes every later cell
        // further along the line.
        float lastLeadingCellPos = 0;

        bool isLastTarget = false;

        CustomCellInfo targetCellInfo = null;

        lastPosition = Vector3.zero;

        if (sorted)
        {
            List<Transform> list = new List<Transform>();

            // 인벤 리스트에 있는 차일드 수만큼 반복한다.
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform trans = myTrans.GetChild(i);

                // 유효성 체크
                if (trans)
                {
                    // With hideInactive off, inactive children stay in the list and take up a
                    // slot.
                    if (hideInactive == false || NGUITools.GetActive(trans.gameObject)) list.Add(trans);
                }
            }
            // 정렬
            Sort(list);

            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                Transform trans = list[i];

                // 비활성 아이템은 위치 재정렬 대상 아이템에서 제외 처리.
                if (!NGUITools.GetActive(trans.gameObject) && hideInactive == true)
                {
                    continue;
                }

                // 차일드별 Z 위치값 저장.
                float scLastZPos = trans.localPosition.z;

                Vector3 pos = Vector3.zero;

                CustomCellInfo cellInfo = GetCustomCellInfo(trans.name);

                if (null != cellInfo)
                {
                    // 리딩 사이즈의 대상이 되는 셀의 이름이 식별된다면.

                    isLastTarget = true;

                    // 변경점 포지션 변경을 위한 대상 셀 정보 저장.
                    targetCellInfo = cellInfo;

                    switch (arrangement)
                    {
                        case Arrangement.Horizontal:
                            pos = new Vector3(cellWidth * rowIndex + lastLeadingCellPos, -cellHeight * lineIndex, scLastZPos);
                            break;
                        case Arrangement.Vertical:
                            pos = new Vector3(cellWidth * lineIndex, -cellHeight * rowIndex - lastLeadingCellPos, scLastZPos);
                            break;
                    }
                }
                else if (true == isLastTarget && null != targetCellInfo)
                {
                    // 리딩 셀 이후의 셀에 위치 수정이 발생하지 않도록 리딩 셀 이후 셀은 제외 처리.
                    // 누적을 시켜서 이후 셀들의 위치 수정을 셀 길이만큼 위치 재정렬 해야 겹치지 않는다.
                    isLastTarget = false;

                    // Example: cellWidth 200 and a wide cell 400 wide at row 2 gives an offset of
                    // 400 and row 2 for the next cell, placing it at 200*2+400 = 800, at the
                    // wide cell's right edge.
                    lastLeadingCellPos += (arrangement == Arrangement.Horizontal) ? targetCellInfo.cellWidth : targetCellInfo.cellHeight;

                    // 인덱스 참조 수행 이유: row가 -1이 되므로.
                    rowIndex--;

                    switch (arrangement)
                    {
                        case Arrangement.Horizontal:
                            pos = new Vector3(cellWidth * rowIndex + lastLeadingCellPos, -cellHeight * lineIndex, scLastZPos);
                            break;
                        case Arrangement.Vertical:
                            pos = new Vector3(cellWidth * lineIndex, -cellHeight * rowIndex - lastLeadingCellPos, scLastZPos);
                            break;
                    }
                }
                else
                {
                    // 일반적인 포지션 상 위치 계산.
                    switch (arrangement)
                    {
                        case Arrangement.Horizontal:
                            pos = new Vector3(cellWidth * rowIndex + lastLeadingCellPos, -cellHeight * lineIndex, scLastZPos);
                            break;
                        case Arrangement.Vertical:
                            pos = new Vector3(cellWidth * lineIndex, -cellHeight * rowIndex - lastLeadingCellPos, scLastZPos);
                            break;
                    }

                }

                if (animateSmoothly && Application.isPlaying)
                {
                    SpringPosition.Begin(trans.gameObject, pos, 15f);
                }
                else
                {
                    trans.localPosition = pos;
                }

                // The row only wraps when maxPerLine is positive.
                if (++rowIndex >= maxPerLine && maxPerLine > 0)
                {
                    rowIndex = 0;
                    ++lineIndex;
                }

                // The last placed child's position, which UIParentGrid uses to place the next
                // grid.
                lastPosition = pos;
            }
        }
        else
        {
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform trans = myTrans.GetChild(i);

                // 비활성 아이템은 위치 재정렬 대상 아이템에서 제외 처리.
                if (!NGUITools.GetActive(trans.gameObject) && hideInactive == true)
                {
                    continue;
                }

                // 차일드별 Z 위치값 저장.
                float scLastZPos = trans.localPosition.z;

                Vector3 pos = Vector3.zero;

                CustomCellInfo cellInfo = GetCustomCellInfo(trans.name);

                if (null != cellInfo)
                {
                    // 리딩 사이즈의 대상이 되는 셀의 이름이 식별된다면.

                    isLastTarget = true;

                    // 변경점 포지션 변경을 위한 대상 셀 정보 저장.
                    targetCellInfo = cellInfo;

                    switch (arrangement)
                    {
                        case Arrangement.Horizontal:
                            pos = new Vector3(cellWidth * rowIndex + lastLeadingCellPos, -cellHeight * lineIndex, scLastZPos);
                            break;
                        case Arrangement.Vertical:
                            pos = new Vector3(cellWidth * lineIndex, -cellHeight * rowIndex - lastLeadingCellPos, scLastZPos);
                            break;
                    }
                }
                else if (true == isLastTarget && null != targetCellInfo)
                {
                    // 리딩 셀 이후의 셀에 위치 수정이 발생하지 않도록 리딩 셀 이후 셀은 제외 처리.
                    // 누적을 시켜서 이후 셀들의 위치 수정을 셀 길이만큼 위치 재정렬 해야 겹치지 않는다.
                    isLastTarget = false;

                    lastLeadingCellPos += (arrangement == Arrangement.Horizontal) ? targetCellInfo.cellWidth : targetCellInfo.cellHeight;

                    // 인덱스 참조 수행 이유: row가 -1이 되므로.
                    rowIndex--;

                    switch (arrangement)
                    {
                        case Arrangement.Horizontal:
                            pos = new Vector3(cellWidth * rowIndex + lastLeadingCellPos, -cellHeight * lineIndex, scLastZPos);
                            break;
                        case Arrangement.Vertical:
                            pos = new Vector3(cellWidth * lineIndex, -cellHeight * rowIndex - lastLeadingCellPos, scLastZPos);
                            break;
                    }
                }
                else
                {
                    // 일반적인 포지션 상 위치 계산.
                    switch (arrangement)
                    {
                        case Arrangement.Horizontal:
                            pos = new Vector3(cellWidth * rowIndex + lastLeadingCellPos, -cellHeight * lineIndex, scLastZPos);
                            break;
                        case Arrangement.Vertical:
                            pos = new Vector3(cellWidth * lineIndex, -cellHeight * rowIndex - lastLeadingCellPos, scLastZPos);
                            break;
                    }

                }

                if (animateSmoothly && Application.isPlaying)
                {
                    SpringPosition.Begin(trans.gameObject, pos, 15f);
                }
                else
                {
                    trans.localPosition = pos;
                }

                if (++rowIndex >= maxPerLine && maxPerLine > 0)
                {
                    rowIndex = 0;
                    ++lineIndex;
                }

                lastPosition = pos;
            }
        }
        

        if (keepWithinPanel && mPanel != null)
        {
            mPanel.ConstrainTargetToBounds(myTrans, true);
        }

        if (onReposition != null) onReposition();
    }

    public delegate void OnReposition();
}
