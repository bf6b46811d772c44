/*
 * Waiting mode before a clan war fight: it shows the enemy, stops camera following, plays the wait
 * motion on entry, and through OnFight asks ClanManager to start a match, switching to
 * ClanFightMode once the server reports success.
 */
using UnityEngine;
using Evdebex;
using UnityEngine.SceneManagement;


public class ClanWaitMode : GameMode
{
#region - ClanWaitMode -

    public ClanWaitMode() : base(GameType.ClanWaitMode)
	{
	}

	public override bool isShowEnemy
	{
		get { return true; }
	}

	/// <summary>
	/// Camera following is turned off here, and nothing in this mode turns it back on.
	/// </summary>
	public override void PreProcessor()
	{
		MonoSingleton<GameManager>.instance.gameCamera.isFollowing = false;
	}

	public override void Initialization () {
		base.Initialization();
	}

	public override void OnEnterMode () {
		Initialization();
		ApplyWaitMotion();

		base.OnEnterMode();

        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
	}

	public override void OnLeaveMode () {
		ApplyDefaultIdle();
		base.OnLeaveMode();
	}

	public void OnFight()
    {
		// Does nothing until a war stage has been selected; on a failed start request the callback
		// does nothing, so the game stays in this mode.
		if (null == MonoSingleton<ClanManager>.instance.selectedWarStageInfo) return;

		MonoSingleton<ClanManager>.instance.RequestGameStart(MonoSingleton<ClanManager>.instance.WarIdx, MonoSingleton<ClanManager>.instance.selectedWarStageInfo,
            (result, matchIdx, rewardInfo, expInfo, enemyLogList) => 
			{
                if (result.isSuccess)
                {
                    // The enemy play log from the response goes to the Npc before music changes
                    // and the mode switch.
                    MonoSingleton<Npc>.instance.SetPlayLog(enemyLogList);
                    AudioController.Stop("BGM_Main");
                    AudioController.Play("Referee_Fight");
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanFightMode);
                }
            });
    }

	/// <summary>
	/// Dismissal clears the searched opponent data and is always allowed.
	/// </summary>
	public override bool DismissMode()
	{
		MonoSingleton<GameManager>.instance.searchedData = null;
		return true;
	}
#endregion
}
