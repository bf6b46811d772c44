/*
 * Forwards refresh and appear calls to the info view that matches the current game mode. Refresh
 * first activates this object when it is hidden; modes other than the two handled get no view, and
 * nothing happens.
 */
using UnityEngine;

public class UIRankerInfo : MonoBehaviour
{
	[SerializeField]
	private PlayMakerFSM _FSM;

	[SerializeField]
	private UIBasicInfo[] _infoList;

    /// <summary>
    /// League update mode uses the first entry and clan league award mode the second.
    /// </summary>
    private UIBasicInfo CurrentInfo
    {
        get
        {
            GameType modeId = MonoSingleton<GameModeManager>.instance.curGameMode.ModeId;
            switch (modeId)
            {
                case GameType.LeagueUpdateMode:
                    return _infoList[0];

                case GameType.ClanLeagueAwardMode:
                    return _infoList[1];

                default:
                    return null;
            }
        }
    }

    public void Refresh(long idx, bool isAllFinished)
    {
        if (this.CurrentInfo == null)
        {
            return;
        }
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }
        this.CurrentInfo.Refresh(idx, isAllFinished);
    }

    public void AppearPlay()
    {
        this._FSM.SendEvent("appear");
    }
}
