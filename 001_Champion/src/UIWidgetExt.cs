/*
 * Maps a widget's generated vertices into its panel's local space.
 */
using UnityEngine;

public static class UIWidgetExt
{
    private static BetterList<Vector3> _verts = new BetterList<Vector3>();

    /// <summary>
    /// The returned list is one shared static buffer, cleared on each call, and stays empty when
    /// the widget has no panel.
    /// </summary>
    public static BetterList<Vector3> GetRtpVerts(this UIWidget widget)
    {
        _verts.Clear();

        if (widget.panel != null) // widget.panel가 없을 수 있음
        {
            var m = widget.panel.worldToLocal * widget.cachedTransform.localToWorldMatrix;
            for (int i = 0, imax = widget.geometry.verts.size; i < imax; ++i)
            {
                _verts.Add(m.MultiplyPoint3x4(widget.geometry.verts[i]));
            }
        }

        return _verts;
    }
}
