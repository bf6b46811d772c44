/*
 * Game mode that initializes on entry and plays the player's first-place award idle.
 */
using UnityEngine;

public class CharacterMode : GameMode
{

	public CharacterMode():base(GameType.CharacterMode) {

	}

	public override void OnEnterMode() {
		base.OnEnterMode();

		Initialization();
		GameManager.player.Idle("Award_1st");
	}

}
