using UnityEngine;

/// <summary>
/// The ring girl shown by the ring: a staff member's prefab replaces the scene's default one until the
/// default is restored.
/// </summary>
public static class RingGirl
{
    public static string currentName { get; private set; }
    private static GameObject changed;

    public static void ChangeRinggirl(string prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            RestoreDefaultRinggirl();
            return;
        }
        if (prefabName == currentName && changed != null)
            return;
        RestoreDefaultRinggirl();
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
            return;
        changed = Object.Instantiate(prefab);
        changed.name = prefabName;
        currentName = prefabName;
    }

    public static void RestoreDefaultRinggirl()
    {
        if (changed != null)
            Object.Destroy(changed);
        changed = null;
        currentName = null;
    }
}
