using UnityEngine;

/// <summary>
/// One bar that UICustomSlider animates: found by Key, it moves from startValue to endValue over
/// Duration seconds; setting value moves the bar.
/// </summary>
[System.Serializable]
public class CommonSliderInfo
{
    public string Key;
    public UIProgressBar Slider;
    public float Duration = 1f;

    public float startValue { get; private set; }
    public float endValue { get; private set; }
    public float currentTime { get; set; }
    public bool IsDone = true;

    public float value
    {
        get { return Slider != null ? Slider.value : 0f; }
        set { if (Slider != null) Slider.value = value; }
    }

    public void SetValue(float start, float end)
    {
        startValue = start;
        endValue = end;
        currentTime = 0f;
    }

    public void UpdateTime(float deltaTime)
    {
        currentTime += deltaTime;
    }
}
