/*
 * Resizes this widget to enclose its active descendant widgets, then moves it and its direct
 * children by half the size change. It runs once on enable or from the context menu, then disables
 * itself.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(UIWidget))]
public class UIWidgetExtender : MonoBehaviour
{
    private void OnEnable()
    {
        Extend();
    }

    [ContextMenu("Execute")]
    public void Extend()
    {
        UIWidget root = GetComponent<UIWidget>();
        // Covers all active descendants, not only direct children, and leaves out this widget
        // itself.
        var widgets = GetComponentsInChildren<UIWidget>(false).Where(t => t != root && t != null);
        
        if (widgets == null || widgets.Count() == 0)
        {
            // With no descendant widgets the widget collapses to 0x0.
            root.SetDimensions(0, 0);
            return;
        }
        
        // Corner 0 is bottom-left and corner 2 is top-right, so these four values form the
        // world-space bounds.
        float left = widgets.Min(t => t.worldCorners[0].x);
        float bottom = widgets.Min(t => t.worldCorners[0].y);
        float right = widgets.Max(t => t.worldCorners[2].x);
        float top = widgets.Max(t => t.worldCorners[2].y);

        // InverseTransformVector applies this transform's rotation and scale but not its position,
        // so the distances below measure sizes in local units.
        Vector3 localBL = transform.InverseTransformVector(new Vector3(left, bottom, 0));
        Vector3 localBR = transform.InverseTransformVector(new Vector3(right, bottom, 0));
        Vector3 localTL = transform.InverseTransformVector(new Vector3(left, top, 0));

        // Sizes are rounded up, so a local width of 120.2 becomes 121.
        var width = (int)Mathf.CeilToInt(Vector3.Distance(localBL, localBR));
        var height = (int)Mathf.CeilToInt(Vector3.Distance(localBL, localTL));

        // Example: an old size of 100x40 and a new one of 120x60 give a diff of (10, 10).
        float diffWidth = (float)width - root.localSize.x;
        float diffHeight = (float)height - root.localSize.y;
        root.SetDimensions(width, height);

        // 늘어난 영역만큼 추가로 옮긴다.
        var diff = new Vector3(diffWidth, diffHeight) * 0.5f;
        // The widget moves by -diff and each direct child by +diff in its own local space.
        transform.localPosition -= diff;
        foreach (Transform t in transform)
        {
            if (t == transform)
                continue;
            t.localPosition += diff;
        }

        // Disabling lets OnEnable run the resize again the next time the component is enabled.
        this.enabled = false;
    }

    //렉트 형식으로 받아옴
    private Rect GetGlobalRect(UIWidget item)
    {
        return new Rect()
        {
            x = item.worldCorners[0].x,   //left
            y = item.worldCorners[0].y,   //bottom
            xMax = item.worldCorners[2].x,//right
            yMax = item.worldCorners[2].y,//top
        };
    }
}
