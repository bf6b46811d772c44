/*
 * A confirmation popup with serialized labels for a title, stat names, exp and stat values before
 * and after. Its create and close hooks do nothing, and cancel defers to the base UIPopupActivity.
 */
using UnityEngine;


using Evdebex;
using TelteRex.LitJson;
using Evdebex.Gym;




using TelteRex;
using Evdebex.Xml;

using Evdebex.StringTable;

public class UIHealthClubConfirmPopup : UIPopupActivity
{
    [SerializeField]
    private UILabel labelTitle;
    [SerializeField]
    private UILabelHelper[] labelStatTitle;
    [SerializeField]
    private UILabelHelper labelBeforeExp;
    [SerializeField]
    private UILabelHelper[] labelBeforeStatValue;
    [SerializeField]
    private UILabelHelper labelExp;
    [SerializeField]
    private UILabelHelper[] labelStatValue;


    /// <summary>
    /// Left empty: opening the popup fills no labels.
    /// </summary>
    public override void OnCreate(Intent context)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnCancel()
    {
        base.OnCancel();
    }
}
