/*
 * Shares yield instructions between coroutines, so that waiting does not allocate a new object
 * each time.
 */
using System.Collections.Generic;
using UnityEngine;

static class YieldInstructionCache
{
    public readonly static WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();
    public readonly static WaitForFixedUpdate WaitForFixedUpdate = new WaitForFixedUpdate();

    static readonly Dictionary<float, WaitForSeconds> wfsDic = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds WaitForSeconds(float seconds)
    {
        // Waits are cached per exact float value, so 0.5f and 0.50001f get separate entries, and
        // entries are never removed.
        if (!wfsDic.TryGetValue(seconds, out var obj))
            wfsDic.Add(seconds, obj = new WaitForSeconds(seconds));

        return obj;
    }
    public static WaitForSecondsRealtime WaitForSecondsRealtime( float seconds)
    {
        // The realtime wait is created fresh on every call rather than cached.
        return new WaitForSecondsRealtime(seconds);
    }
}
