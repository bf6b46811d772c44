using UnityEngine;

/// <summary>One fighter's in-match gauges: defence points, health and rage, each a 0 to 1 slider.</summary>
public class UIMatchBoxer : MonoBehaviour
{
    public UISlider dp;
    public UISlider hp;
    public UISlider rage;
}
