using UnityEngine;

/// <summary>
/// On the skill coach in the level-up scene: keeps the new level it is given and, when its
/// animation calls ShowPopup, opens the level-up popup with it (as VALUE).
/// </summary>
public class CallSkillCoachLevelUpPopup : MonoBehaviour
{
    [SerializeField] private string popupName = "SkillCoachLevelUpPopup";

    private int _value;

    public void SetPopupData(int value)
    {
        _value = value;
    }

    public void ShowPopup()
    {
        Intent intent = new Intent();
        intent["VALUE"] = _value;
        UIPopupUtil.ShowPopup(popupName, intent, true);
    }
}
