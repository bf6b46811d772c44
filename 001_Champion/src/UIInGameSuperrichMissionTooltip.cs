/*
 * Shows a superrich mission's description and progress, with a checkbox sprite in one of three
 * states. InitMission shows the normal count at zero against the target. UpdateMissionInfo then
 * shows only the label for success, failure or in-progress, and success wins over failure.
 */
using UnityEngine;

public class UIInGameSuperrichMissionTooltip : MonoBehaviour
{
    [SerializeField] UILabelHelper labelMission;

    [SerializeField] UILabelHelper labelCountNormal;

    [SerializeField] UILabelHelper labelCountSuccess;

    [SerializeField] UILabelHelper labelCountFail;

    [SerializeField] UISprite checkbox;

    /// <summary>
    /// Sprite names for the three checkbox states, editable in the inspector.
    /// </summary>
    [SerializeField] string normalCheckboxName = "Checkbox_nomal";
    [SerializeField] string successCheckboxName = "Checkbox_complete";
    [SerializeField] string failCheckboxName = "Checkbox_fail";

    public void InitMission(string missionDesc, int missionValue)
    {
        if(labelMission != null)
        {
            labelMission.DoRefresh(missionDesc);
        }

        if(labelCountNormal != null)
        {
            labelCountNormal.gameObject.SetActive(true);
            // DoRefresh gets 0 and the target, e.g. 0 and 3 for a target of three.
            labelCountNormal.DoRefresh(0, missionValue);
        }
        
        if(labelCountSuccess != null)
        {
            labelCountSuccess.gameObject.SetActive(false);
        }

        if(labelCountFail != null)
        {
            labelCountFail.gameObject.SetActive(false);
        }

        if(checkbox != null)
        {
            checkbox.spriteName = normalCheckboxName;
        }
    }

    public void UpdateMissionInfo(int currentCount, int missionValue, bool hasSucceed, bool hasFailed)
    {
        // All three labels are hidden first, so at most one is visible afterward.
        if (labelCountNormal != null) labelCountNormal.gameObject.SetActive(false);
        if (labelCountSuccess != null) labelCountSuccess.gameObject.SetActive(false);
        if (labelCountFail != null) labelCountFail.gameObject.SetActive(false);

        // Everything below needs the checkbox; without it, all count labels stay hidden after this
        // update.
        if (checkbox != null)
        {
            // When both flags are set, success takes priority.
            if (hasSucceed)
            {
                checkbox.spriteName = successCheckboxName;

                if (labelCountSuccess != null)
                {
                    labelCountSuccess.gameObject.SetActive(true);
                    labelCountSuccess.DoRefresh(currentCount, missionValue);
                }
            }
            else if (hasFailed)
            {
                checkbox.spriteName = failCheckboxName;

                if (labelCountFail != null)
                {
                    labelCountFail.gameObject.SetActive(true);
                    labelCountFail.DoRefresh(currentCount, missionValue);
                }
            }
            else
            {
                checkbox.spriteName = normalCheckboxName;

                if(labelCountNormal != null)
                {
                    labelCountNormal.gameObject.SetActive(true);
                    labelCountNormal.DoRefresh(currentCount, missionValue);
                }
            }
        }
    }
}
