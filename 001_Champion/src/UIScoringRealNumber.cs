/*
 * Double-valued roll-up that starts at 0 within the range 0 to double.MaxValue. It interpolates
 * linearly, places the slider by the value's fraction of the min–max range, and formats the text
 * with formatString.
 */
using UnityEngine;

public class UIScoringRealNumber : UIScoringBase<double>
{
    protected override void Init()
    {
        Init(0, 0, double.MaxValue);
    }

    protected override double CalcValue(double from, double to, float t)
    {
        if (t <= 0.0f)
        {
            return from;
        }
        else if (t >= 1.0f)
        {
            return to;
        }

        return from + ((to - from) * t);
    }

    protected override float GetSliderValue()
    {
        double rangeValue = valueMax - valueMin;

        // An empty range keeps the slider at 0 instead of dividing by zero.
        if (rangeValue == 0.0f)
            return 0.0f;

        double offset = valueCurrent - valueMin;

        // Example: min 0, max 200 and value 50 give 0.25.
        return 
            Mathf.Clamp01((float)(offset / rangeValue));
    }

    protected override string ConvertValueToString()
    {
        return valueCurrent.ToString(formatString);
    }
}
