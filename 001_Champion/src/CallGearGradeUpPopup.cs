using UnityEngine;

/// <summary>
/// On the NPC of the gear grade-up scene: keeps the grade-up result it is given (the intent with
/// RESULT_GEAR) and, when its animation calls ShowPopup, opens the result popup with it.
/// </summary>
public class CallGearGradeUpPopup : MonoBehaviour
{
    [SerializeField] private string popupName = "GearGradeUpResultPopup";

    private Intent _context;

    public void SetPopupData(Intent context)
    {
        _context = context;
    }

    public void ShowPopup()
    {
        UIPopupUtil.ShowPopup(popupName, _context, true);
    }
}
