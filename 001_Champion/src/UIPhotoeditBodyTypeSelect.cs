/*
 * Handles one body-type option in the photo editor: OnSelect marks it and passes its bodyTypeName
 * to the panel, while FaceChange shows the marker only when the first value it receives matches
 * that name.
 */
using UnityEngine;
using Evdebex;

public class UIPhotoeditBodyTypeSelect : MonoBehaviour
{
    [SerializeField] private GameObject spriteSelect;
    [SerializeField] private UIPhotoeditPanel photoEditPanel;
    [SerializeField] private string bodyTypeName;

    private bool isSelected
    {
        get
        {
            return spriteSelect.activeSelf;
        }
        set
        {
            spriteSelect.SetActive(value);
        }
    }

    public void OnSelect()
    {
        isSelected = true;
        photoEditPanel.OnSelectBodyType(bodyTypeName);
    }

    public void FaceChange(string[] param)
    {
        // Only param[0] is compared, so the array needs at least one element.
        if (param[0] == bodyTypeName)
        {
            isSelected = true;
        }
        else
        {
            isSelected = false;
        }
    }
}
