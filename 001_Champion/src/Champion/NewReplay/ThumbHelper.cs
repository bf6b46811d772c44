using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>Finds the round panel's named anchors (e.g. "DP_1P" over the player's gauge) by object name.</summary>
    public static class ThumbHelper
    {
        public static Transform GetTransform(string name)
        {
            GameObject go = GameObject.Find(name);
            return go != null ? go.transform : null;
        }
    }
}
