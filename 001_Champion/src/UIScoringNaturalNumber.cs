/*
 * Long-valued roll-up that starts at 0 within the range 0 to long.MaxValue. It interpolates by
 * truncating the scaled difference, places the slider by the value's offset within min and max,
 * and formats the text with formatString.
 */
using UnityEngine;

public class UIScoringNaturalNumber : UIScoringBase<long>
{
    protected override void Init()
    {
        Init(0, 0, long.MaxValue);
    }

    protected override long CalcValue(long from, long to, float t)
    {
        if (t <= 0.0f)
        {
            return from;
        }
        else if (t >= 1.0f)
        {
            return to;
        }

        // Example: from 100 to 200 at t = 0.255 gives 25.5, truncated to 25, so the value is 125.
        long diff = (long)((double)(to - from) * t);
        return from + diff;
    }

    protected override float GetSliderValue()
    {
        double rangeValue = valueMax - valueMin;

        // An empty range keeps the slider at 0 instead of dividing by zero.
        if (rangeValue == 0.0f)
            return 0.0f;

        double currentOffset = valueCurrent - valueMin;

        return 
            Mathf.Clamp01((float)(currentOffset / rangeValue));
    }

    protected override string ConvertValueToString()
    {
        return valueCurrent.ToString(formatString);
    }
}
