using Evdebex.Level;

/// <summary>Profile helpers shared by the menus.</summary>
public static class UIProfilePanel
{
    /// <summary>
    /// Shows a boxer's experience toward the next level: the bar is exp over the level's required
    /// exp (full when the level has no row), and the label reads "exp/required".
    /// </summary>
    public static void SetBoxerLevelInfo(short level, long exp, UISlider slider, UILabel label)
    {
        LevelData data = TelteRex.MaldivesLevelTable.GetItem(level);
        long required = data != null ? data.requireExp : 0;
        if (slider != null) slider.value = required > 0 ? UnityEngine.Mathf.Clamp01((float)exp / required) : 1f;
        if (label != null) label.text = required > 0 ? string.Format("{0:n0}/{1:n0}", exp, required) : exp.ToString("n0");
    }
}
