using UnityEngine;

/// <summary>Layer mask helpers.</summary>
public static class LayerMaskExtension
{
    /// <summary>The mask with the named layers added.</summary>
    public static LayerMask AddToMask(this LayerMask mask, params string[] layerNames)
    {
        return (int)mask | LayerMask.GetMask(layerNames);
    }
}
