using System;
using UnityEngine;

/// <summary>
/// A bar that counts a value up or down over time and fills once per step: with 100 a step, 250
/// shows a half-full bar on its third round. The value stops at maxSteps full steps.
/// </summary>
public class UIMultipleScoringSlider : MonoBehaviour
{
    [SerializeField] protected UISlider slider;

    protected long perStep = 1;
    protected int maxSteps = int.MaxValue;

    private long from, to;
    private float duration, elapsed;
    private bool playing;
    private Action onFinish;

    public long currentValue { get; private set; }

    public void Init(long value, long stepValue, int steps = int.MaxValue)
    {
        perStep = Math.Max(1, stepValue);
        maxSteps = Math.Max(1, steps);
        playing = false;
        onFinish = null;
        currentValue = Clamp(value);
        Show();
    }

    public void Play(long value, float time) { Play(value, time, null, false); }

    /// <summary>Counts to value over time (from zero when fromStart); onFinished runs at the end.</summary>
    public void Play(long value, float time, Action onFinished, bool fromStart = false)
    {
        from = fromStart ? 0 : currentValue;
        to = Clamp(value);
        duration = Mathf.Max(0f, time);
        elapsed = 0f;
        onFinish = onFinished;
        playing = true;
        if (duration <= 0f) EndImmediate(true);
    }

    /// <summary>Jumps to the end of the count; the finish callback runs only when asked.</summary>
    public void EndImmediate(bool invokeFinish = false)
    {
        if (!playing) return;
        playing = false;
        currentValue = to;
        Show();
        Action callback = onFinish;
        onFinish = null;
        if (invokeFinish && callback != null) callback();
    }

    private void Update()
    {
        if (!playing) return;
        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            EndImmediate(true);
            return;
        }
        currentValue = from + (long)((to - from) * (elapsed / duration));
        Show();
    }

    private long Clamp(long value)
    {
        long max = maxSteps == int.MaxValue ? long.MaxValue : perStep * maxSteps;
        return Math.Max(0, Math.Min(value, max));
    }

    protected virtual void Show()
    {
        if (slider == null) return;
        long inStep = currentValue % perStep;
        slider.value = (inStep == 0 && currentValue > 0) ? 1f : (float)inStep / perStep;
    }
}
