/*
 * Rolls a number from one value to another over time and mirrors it into every attached label and
 * slider. Play stores the range and start time and enables the component. Update then advances the
 * elapsed time, asks the subclass's CalcValue for the in-between value and refreshes the widgets.
 * OnFinished snaps to the target, stops the roll-up sound, disables the component and calls
 * finishFunc. Subclasses supply the interpolation, the 0–1 slider fraction, the text conversion
 * and the default range.
 */
using UnityEngine;

public abstract class UIScoringBase : MonoBehaviour
{
    public string stringId;
    public bool realTime = false;
    public string soundName;
    public UILabel[] labels = new UILabel[0];
    public UISlider[] sliders = new UISlider[0];
    public string formatString = "n0";
}

public abstract class UIScoringBase<T> : UIScoringBase
{
    // ===========================================
    // public

    public delegate string TextFormatFunc(T cur, T min, T max);
    public delegate void SlideAnimationFinishFunc();

    public TextFormatFunc formatFunc { get; set; }
    public SlideAnimationFinishFunc finishFunc { get; set; }

    public bool playing
    {
        get
        {
            // False after a zero-duration Play and once elapsed time reaches the duration.
            return duration > 0.0f && currentTime < duration;
        }
    }

    public T valueFrom { get; protected set; }
    public T valueTo { get; protected set; }
    public T valueCurrent { get; protected set; }

    public T valueMin { get; protected set; }
    public T valueMax { get; protected set; }

    public void Init(T value)
    {
        // Keeps the current min and max.
        Init(value, valueMin, valueMax);
    }

    public void Init(T value, T min, T max)
    {
        // Stopping first snaps to valueTo and fires finishFunc, so an interrupted animation still
        // reports completion before the new value is written.
        if (playing)
        {
            Stop();
        }

        valueCurrent = value;
        valueMin = min;
        valueMax = max;

        UpdateLabels();
        UpdateSliders();
    }

    public void Stop()
    {
        OnFinished();
    }

    public void UpdateLabels()
    {
        string valueString = GetValueString();

        foreach (UILabel pLabel in labels)
        {
            pLabel.text = valueString;
        }
    }

    public void UpdateSliders()
    {
        float slideValue = GetSliderValue();

        foreach (UISlider pSlider in sliders)
        {
            pSlider.SetStatSliderValue(slideValue);
        }
    }

    public void Play(T to, float duration)
    {
        // Starts from the displayed value, so calling it mid-animation continues smoothly from
        // where the roll-up currently is.
        Play(valueCurrent, to, duration);
    }

    public void Play(T from, T to, float duration)
    {
        _Play(from, to, valueMin, valueMax, duration);
    }

    protected float startTime;
    protected float duration;
    protected float currentTime;
    protected float lastTime;
    protected bool isSoundPlayed = false;

    private void _Play(T from, T to, T min, T max, float duration)
    {
        valueFrom = from;
        valueTo = to;
        valueMin = min;
        valueMax = max;
        valueCurrent = valueFrom;

        this.duration = duration;

        // Exactly zero finishes at once, showing the target without sound.
        if (duration == 0.0f)
        {
            OnFinished();
        }
        else
        {
            startTime = Time.realtimeSinceStartup;
            // Records real elapsed time since startTime, about zero here; realTime mode measures
            // each frame's step against it.
            lastTime = Time.realtimeSinceStartup - startTime;
            currentTime = 0.0f;
            enabled = true;

            PlaySound();

            UpdateLabels();
            UpdateSliders();
        }
    }

    private void PlaySound()
    {
        // No sound without a name, when this component already started one, or when the start
        // already equals the target.
        if (string.IsNullOrEmpty(soundName) ||
            isSoundPlayed ||
            valueCurrent.Equals(valueTo))
            return;

        SoundManager.PlayRollUp(soundName);

        isSoundPlayed = true;
    }

    private void StopSound()
    {
        // Stops only a sound this component started, so OnDisable and OnDestroy do nothing when
        // none is playing.
        if (false == isSoundPlayed)
            return;

        SoundManager.StopRollUp(soundName);

        isSoundPlayed = false;
    }

    protected string GetValueString()
    {
        string strValue = string.Empty;
        // A custom formatFunc replaces both the numeric conversion and the string-table
        // formatting.
        if (formatFunc != null)
        {

            strValue = formatFunc(valueCurrent, valueMin, valueMax);
        }
        else
        {
            strValue = ConvertValueToString();
            // When stringId names a string-table entry, the converted number is inserted into that
            // entry's text.
            if (true == Evdebex.StringTable.StringTable.Instance.IsExist(stringId))
            {
                strValue = Evdebex.StringTable.StringTable.Instance.Format(stringId, strValue);
            }
        }
        
        return strValue;
    }

    //----------------------------------------------------------------
    protected abstract void Init();
    protected abstract T CalcValue(T from, T to, float t);
    protected abstract float GetSliderValue();
    protected abstract string ConvertValueToString();
    //----------------------------------------------------------------

    void Awake()
    {
        // Lets the subclass set its default value and range before any Play call.
        Init();
    }

    void OnFinished()
    {
        // Snapping to the target makes the final display exact even if the last interpolated frame
        // fell short.
        valueCurrent = valueTo;

        UpdateLabels();
        UpdateSliders();

        StopSound();
        // Stops Update until the next Play re-enables the component.
        enabled = false;

        if (finishFunc != null)
            finishFunc();
    }
    void OnDisable()
    {
        StopSound();
    }

    void OnDestroy()
    {
        StopSound();
    }

    void Update()
    {
        if (playing == false)
            return;

        float deltaTime = 0.0f;

        // Measures unscaled real time, so the roll-up keeps moving while Time.timeScale is 0;
        // otherwise scaled frame time is used.
        if (realTime)
        {
            deltaTime = Time.realtimeSinceStartup - startTime - lastTime;
            lastTime = Time.realtimeSinceStartup - startTime;
        }
        else
        {
            deltaTime = Time.deltaTime;
        }

        currentTime += deltaTime;

        if (currentTime >= duration)
        {
            OnFinished();
        }
        else
        {
            // Example: a duration of 2 with 0.5 elapsed gives t = 0.25.
            float t = Mathf.Clamp01(currentTime / duration);
            valueCurrent = CalcValue(valueFrom, valueTo, t);

            UpdateLabels();
            UpdateSliders();
        }
    }
}
