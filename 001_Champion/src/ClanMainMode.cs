/*
 * Clan main screen mode whose Back opens the exit popup when the scene cannot go back.
 */
using UnityEngine;
using TelteRex;

public class ClanMainMode : GameMode
{
    public ClanMainMode()
        : base(GameType.ClanMainMode) {
    }

    public override void OnEnterMode() {
        base.OnEnterMode();
    }

    /// <summary>
    /// Returns true only when it opens the popup. It returns false when the scene can go back or
    /// the popup is already shown.
    /// </summary>
    public override bool Back() {
        if (MonoSingleton<GameManager>.instance.sceneManager.canBack) {
            return false;
        }

        string popName = "ExitPopup";
        if (!MonoSingleton<UIPopupManager>.instance.IsShowPopup(popName)) {
            UIPopupUtil.ShowPopup(popName, null, true);
            return true;
        }
        return false;
    }
}
