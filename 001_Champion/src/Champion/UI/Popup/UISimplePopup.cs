using UnityEngine;

namespace Champion.UI.Popup
{
    /// <summary>
    /// Popup with no setup or close handling, for content that needs only the base popup behaviour.
    /// </summary>
    public class UISimplePopup : UIPopupActivity
    {
	    public override void OnClose() { }
	    public override void OnCreate(Intent it) { }
    }
}
