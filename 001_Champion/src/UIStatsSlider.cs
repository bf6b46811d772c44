/*
 * Binds an NGUI slider on the same object to an integer stat with a fixed number of steps. It
 * shows "current / steps" in a label each time the slider changes.
 */
using UnityEngine;

public class UIStatsSlider : MonoBehaviour
{
    public UILabel _statsName;
    public UILabel _statsValue;
    private UISlider slider;

    public int currentSliderValue
    {
        get;
        private set;
    }

    public int numberOfSteps;

    public UILabel statsName
    {
        get
        {
            return _statsName;
        }
        set
        {
            _statsName = value;
        }
    }

    public UILabel statsValue
    {
        get
        {
            return _statsValue;
        }
        set
        {
            _statsValue = value;
        }
    }

    void Start () {}

    public void InitSliderValue(int slideValue, int steps)
    {
        if (slider == null)
        {
            slider = GetComponent<UISlider>();
            if (slider == null)
            {
                return;
            }
        }

        // The slider gets one more position than steps so that both 0 and the maximum can be
        // reached; with 5 steps there are 6 positions.
        slider.numberOfSteps = steps + 1;
        numberOfSteps = steps;
        // Example: value 2 with 5 steps gives 0.4.
        slider.value = (float)slideValue / (float)steps;
        // Each call registers OnSliderChange with the slider's onChange list.
        EventDelegate.Add(slider.onChange, OnSliderChange);
    }

    public void SetStatsName(string name)
    {
        if (statsName == null)
        {
            return;
        }

        statsName.text = name;
    }

    public void OnSliderChange()
    {
        if (statsValue == null || slider == null)
        {
            return;
        }

        // Converts the 0–1 slider value back to a step count; 0.4 × 5 rounds to 2, showing "2 /
        // 5".
        currentSliderValue = (int)Mathf.Round(slider.value * numberOfSteps);
        statsValue.text = string.Format("{0} / {1}", currentSliderValue, numberOfSteps);
    }
}
