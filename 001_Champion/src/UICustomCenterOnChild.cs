using UnityEngine;

/// <summary>
/// Attaching this script to a panel will make it center on one of the objects on startup.
/// In order for it to work, attached scroll view component must use the UIPanel for clipping.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Custom Center Scroll View on Child")]
public class UICustomCenterOnChild : MonoBehaviour
{
    /// <summary>
    /// The child last passed to CenterOn; cleared when CenterOn is given no target or has no scroll
    /// view or panel to move.
    /// </summary>
    GameObject mCenteredObject;
    /// <summary>
    /// Constant spring strength. Set to 8 by default.
    /// </summary>

    public float springStrength = 8f;

    /// <summary>
    /// A horizontal drag, in touch pixels, longer than this moves one child past the nearest one;
    /// zero or less turns paging off.
    /// </summary>
    public float nextPageThreshold;
    /// <summary>
    /// 센터된 후 호출.
    /// </summary>
    public SpringPanel.OnFinished onFinished;

    /// <summary>
    /// 센터에서 센터오프셋만큼 이동된 위치를 센터로 둠.
    /// </summary>
    public Vector3 centerOffset = Vector3.zero;
    /// <summary>
    /// 센터오프셋처리를 위해서 찾아낸 루트의 스케일.
    /// </summary>
    Vector3 rootScale = Vector3.one;

    public GameObject centeredObject { get { return mCenteredObject; } }

    UIScrollView mDrag;

    void Start()
    {
        UIRoot ur = NGUITools.FindInParents<UIRoot>(gameObject);
        if (ur != null)
        {
            // Offsets are given in UI units, so they are scaled by the root to become world
            // offsets when added to the world-space panel centre.
            rootScale = ur.gameObject.transform.localScale;
        }
    }

    void OnEnable()
    {
        Start();
        Recenter();  
    }

    void OnDragFinished() { if (enabled) Recenter(); }
    
    /// <summary>
    /// Keep the next page threshold positive.
    /// </summary>

    void OnValidate()
    {
        nextPageThreshold = Mathf.Abs(nextPageThreshold);
    }

    /// <summary>
    /// Force-reposition the draggable list.
    /// </summary>
    public void Recenter()
    {
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);

            if (mDrag == null)
            {
                // No scroll view above this object, so the script turns itself off instead of
                // checking again every time it is enabled.
                enabled = false;
                return;
            }
            else
            {
                // These assignments replace any drag-finished handler already set on the scroll
                // view or its scroll bars.
                mDrag.onDragFinished = OnDragFinished;
                if (mDrag.horizontalScrollBar != null) mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
                if (mDrag.verticalScrollBar != null) mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
            }
        }

        if (mDrag.panel == null) return;

        // Calculate the panel's center in world coordinates
        Vector3[] corners = mDrag.panel.worldCorners;
        // Corner 0 is bottom-left and corner 2 is top-right, so their midpoint is the centre of
        // the clipped area.
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
        panelCenter += new Vector3(centerOffset.x * rootScale.x, centerOffset.y * rootScale.y, centerOffset.z * rootScale.z);

        // Offset this value by the momentum
        Vector3 pickingPoint = panelCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        // Momentum is used once to pick a target and then cleared, so the scroll view does not
        // keep drifting against the spring.
        mDrag.currentMomentum = Vector3.zero;

        // Find the closest child
        float min = float.MaxValue;
        Transform closest = null;

        Transform myTrans = transform;
        int count = myTrans.childCount;
        int idx = 0;
        for (int i = 0, imax = myTrans.childCount; i < imax; ++i)
        {
            Transform t = myTrans.GetChild(i);
            float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
                idx = i;
            }
        }

        // Paging only applies when the nearest child is still the one already centred, so a short
        // swipe that lands back on it steps one page.
        if (nextPageThreshold > 0f && UICamera.currentTouch != null && mCenteredObject != null &&
            mCenteredObject.transform == myTrans.GetChild(idx))
        {
            Vector2 totalDelta = UICamera.currentTouch.totalDelta;
            // A rightward drag (positive x) goes to the previous child and a leftward drag to the
            // next, clamped at the first and last children.
            if (totalDelta.x > nextPageThreshold)
            {
                if (idx > 0)
                {
                    closest = myTrans.GetChild(idx - 1);
                }
            }
            else if (totalDelta.x < -nextPageThreshold)
            {
                if (idx < count - 1)
                {
                    closest = myTrans.GetChild(idx + 1);
                }
            }
        }

        // The target is chosen by sibling order, so children are expected to be laid out in the
        // same order as their indices.
        CenterOn(closest, panelCenter);
    }

    /// <summary>
    /// Center the panel on the specified target.
    /// </summary>

    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && mDrag != null && mDrag.panel != null)
        {
            Transform panelTrans = mDrag.panel.cachedTransform;
            mCenteredObject = target.gameObject;

            // Figure out the difference between the chosen child and the panel's center in local coordinates
            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
            Vector3 localOffset = cp - cc;

            // Offset shouldn't occur if blocked
            if (!mDrag.canMoveHorizontally) localOffset.x = 0f;
            // Zeroing an axis the scroll view cannot move on stops the spring from pushing the
            // panel sideways in a one-axis list.
            if (!mDrag.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;

            // Spring the panel to this calculated position
            SpringPanel.Begin(mDrag.panel.cachedGameObject,
                panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        }
        else mCenteredObject = null;
    }

    /// <summary>
    /// Center the panel on the specified target.
    /// </summary>
    public void CenterOn(Transform target)
    {
        // Without a scroll view found by an earlier Recenter this does nothing, and the centred
        // object is left unchanged.
        if (mDrag != null && mDrag.panel != null)
        {
            // Calculate the panel's center in world coordinates
            Vector3[] corners = mDrag.panel.worldCorners;
            Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
            panelCenter += new Vector3(centerOffset.x * rootScale.x, centerOffset.y * rootScale.y, centerOffset.z * rootScale.z);

            CenterOn(target, panelCenter);
        }
    }
}
