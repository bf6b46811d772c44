using UnityEngine;

/// <summary>A training panel tab: its coach's work state icon, a new-coach mark, and whether a stat of the tab has no coach.</summary>
public class UITrainingTabButton : UITabButton
{
    public UISprite conditionTexture;
    public GameObject newMark;
    public bool isNotEmployTabChecked;
}
