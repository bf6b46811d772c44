/*
 * Pairs an animation name with a health fraction from 0 to 1.
 */
using UnityEngine;

namespace Champion.Common.Constant
{
    [System.Serializable]
    public class BreakTimeIdleAnim
    {
        [Range(0,1)]
        public float hp = 0.0f;
        public string animName;
    }
}
