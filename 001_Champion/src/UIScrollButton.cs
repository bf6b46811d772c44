using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button inside a scroll view that, when clicked, springs the view so the button sits at the
/// view's centre along the view's movement, then runs onClick.
/// </summary>
public class UIScrollButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public float springStrength = 8f;

    public void OnClick()
    {
        UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (view != null)
        {
            Transform viewTr = view.transform;
            Vector3 offset = viewTr.parent != null ? viewTr.parent.InverseTransformPoint(transform.position) - viewTr.localPosition : transform.localPosition;
            Vector3 target = viewTr.localPosition;
            if (view.canMoveHorizontally) target.x -= offset.x;
            if (view.canMoveVertically) target.y -= offset.y;
            SpringPanel.Begin(view.gameObject, target, springStrength);
        }
        EventDelegate.Execute(onClick);
    }
}
