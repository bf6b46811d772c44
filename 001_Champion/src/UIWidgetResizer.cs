using UnityEngine;

/// <summary>
/// Sizes its widget to cover the whole screen in UI units (the root's height, and the width the
/// screen's aspect gives), for full-screen pictures such as the loading image.
/// </summary>
public class UIWidgetResizer : MonoBehaviour
{
    public void ForceResize()
    {
        UIWidget widget = GetComponent<UIWidget>();
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        if (widget == null || Screen.height <= 0) return;
        int height = root != null ? root.activeHeight : Screen.height;
        widget.height = height;
        widget.width = Mathf.CeilToInt(height * (float)Screen.width / Screen.height);
    }
}
