using UnityEngine;

/// <summary>A multiple scoring slider that also writes its value through strPercent's labels (and its formatFunc).</summary>
public class UINewMultipleScoringSlider : UIMultipleScoringSlider
{
    public UIScoringNaturalNumber strPercent;

    protected override void Show()
    {
        base.Show();
        if (strPercent != null) strPercent.Init(currentValue, 0, perStep);
    }
}
