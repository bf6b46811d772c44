/*
 * Preview mode reusing MenuMode but overriding entry and leave without calling the base: it saves
 * the player's current animation and turns random gestures off, then plays that animation again on
 * leave.
 */
using UnityEngine;
using Champion;
using Champion.UI;

public class PromoterMatchPreviewMode : MenuMode
{
	#region Variables

	AnimationHelper playerAnimationHelper;
	AnimationHelper enemyAnimationHelper;

	string backupAnimation;

	#endregion Variables

	public PromoterMatchPreviewMode()
	{
		_modeId = GameType.PromoterMatchPreviewMode;
	}

	public override void OnEnterMode()
	{
		if (playerAnimationHelper == null)
		{
			playerAnimationHelper = GameManager.player.GetComponent<AnimationHelper>();
		}

		backupAnimation = playerAnimationHelper.current;

		SetRandomGesture(false);
	}

	public override void OnLeaveMode()
	{
		playerAnimationHelper.Play(backupAnimation);
	}
}
