using UnityEngine;

/// <summary>
/// Attaching this script to a child of a scroll view will center the scroll view on it when clicked.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Custom Center Scroll View on Click")]
public class UICustomCenterOnClick : MonoBehaviour
{
    UIPanel mPanel;
    UICustomCenterOnChild mCenter;

    void Start()
    {
        mCenter = NGUITools.FindInParents<UICustomCenterOnChild>(gameObject);
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    void OnClick()
    {
        if (mCenter != null)
        {
            // Clicking the item that is already centred only fires the callback again and starts
            // no spring.
            if (mCenter.centeredObject == gameObject)
            {
                // Already centered: only notify the callback
                if (mCenter.onFinished != null)
                {
                    mCenter.onFinished();
                }
            }
            else if (mCenter.enabled)
            {
                // A disabled centring script is ignored, and the panel fallback below is not used
                // in that case either.
                mCenter.CenterOn(transform);
            }
        }
        else if (mPanel != null && mPanel.clipping != UIDrawCall.Clipping.None)
        {
            // Figure out the difference between the panel's transform and this object
            SpringPanel.Begin(mPanel.cachedGameObject,
                -mPanel.cachedTransform.InverseTransformPoint(transform.position), 6f);
        }
    }
}
