/*
 * Leaderboard mode that caches the player's AnimationHelper on first entry, remembers the
 * animation playing at entry, and plays that same animation again on leave.
 */
using UnityEngine;

public class LearderBoardMode : GameMode
{
	#region Variables

	AnimationHelper animationHelper;
	string backupAnimation;

	#endregion Variables

	public LearderBoardMode() : base(GameType.LeaderBoardMode)
	{
	}

	public override void OnEnterMode()
	{
		if (animationHelper == null)
		{
			animationHelper = GameManager.player.GetComponent<AnimationHelper>();
		}

		backupAnimation = animationHelper.current;

		base.OnEnterMode();
	}

	public override void OnLeaveMode()
	{
		animationHelper.Play(backupAnimation);

		base.OnLeaveMode();
	}
}
