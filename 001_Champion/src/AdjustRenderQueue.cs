using UnityEngine;

/// <summary>
/// Puts a particle effect shown inside a UI panel in the panel's draw order: its queue is the UI's
/// transparent queue (3000) plus the panel's depth plus offset, applied by ApplyRenderQueue once the
/// effect sits under its panel.
/// </summary>
public class AdjustRenderQueue : MonoBehaviour
{
    public int offset = 1;

    public int renderQueue { get; private set; }

    public void ApplyRenderQueue()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        renderQueue = 3000 + (panel != null ? panel.depth : 0) + offset;
    }
}
