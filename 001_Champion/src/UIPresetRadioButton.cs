/*
 * Radio button for one preset slot that switches its frame sprite and label colour when checked.
 * For a locked preset it shows the lock object and the disabled label, and it opens a purchase
 * guide popup. OnChanged refreshes both the label and the sprite and is the only place that raises
 * the popup.
 */
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;

public class UIPresetRadioButton : RadioButton
{
    [SerializeField]
    private UISprite activeSprite = null;
    [SerializeField]
    private UILabelHelper buttonName = null;
    [SerializeField]
    private UILabelHelper _disableButtonName = null;
    [SerializeField]
    private GameObject lockObject = null;
    [SerializeField]
    private string activeSpriteName = "TCH_ShopGUI_frm_btn_ShopTab_On";
    [SerializeField]
    private string deactiveSpriteName = "TCH_ShopGUI_frm_btn_ShopTab_Off";

    private bool isLocked
    {
        get
        {
            return false;
        }
    }

    public override void Init(int id, GameObject sendTarget)
    {
        base.Init(id, sendTarget);
    }

    protected override void OnChanged()
    {
        // The disabled and normal labels are switched only when a lock object is assigned.
        if (lockObject != null)
        {
            lockObject.SetActive(isLocked);
            _disableButtonName.gameObject.SetActive(isLocked);
            buttonName.gameObject.SetActive(!isLocked);
        }

        RefreshLabel();
        RefreshSprite();

        if (isChecked && isLocked)
        {
            Intent intent = new Intent();
            intent.AddIntentData("TITLE", StringTable.Instance.GetItem("Popup_ProfilePresetPurchaseGuide_Title"));
            intent.AddIntentData("CONTENTS", StringTable.Instance.GetItem("Popup_ProfilePresetPurchaseGuide_Desc"));
            intent.AddIntentData("ON_OK_NAME", StringTable.Instance.GetItem("Popup_ProfilePresetPurchaseGuide_Button_GoToPurchase"));
            intent.AddIntentData("POPUP_TYPE", CommonPopupType.OK_CANCEL);
            UIPopupUtil.ShowCommonPopup(intent);
        }
    }

    protected void RefreshLabel()
    {
        if(isLocked)
        {
            // The label key comes from the button ID (ID 2 reads Common_PresetIdx_2), and the text
            // is wrapped in a colour format.
            string label = StringTable.Instance.GetItem("Common_PresetIdx_" + this.ID);
            _disableButtonName.Text = StringTable.Instance.Format("Scene_Skill_PresetButton_LockColor", label);
        }
        else
        {
            // Checked buttons use the active colour format and all others use the inactive one.
            string color_str = isChecked ? "Scene_Skill_PresetButton_ActiveColor":"Scene_Skill_PresetButton_DeActiveColor";
            string label = StringTable.Instance.GetItem("Common_PresetIdx_" + this.ID);
            buttonName.Text = StringTable.Instance.Format(color_str, label);
        }
    }

    protected void RefreshSprite()
    {
        // One sprite switches between the two names; there are no separate on and off objects.
        string spriteName = isChecked ? activeSpriteName : deactiveSpriteName;

        activeSprite.spriteName = spriteName;
    }
}
