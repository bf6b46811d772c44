/*
 * Clan defense skill mode: entry only initializes and applies the wait motion, skipping
 * base.OnEnterMode, while leaving defers entirely to the base.
 */
using UnityEngine;
using Evdebex;

public class ClanDefenseSkillMode : GameMode {

	public ClanDefenseSkillMode() : base(GameType.ClanDefenseSkillMode) {
	}

	public override void Initialization () {
		base.Initialization();
	}

	public override void OnEnterMode () {
		Initialization();

		ApplyWaitMotion();

	}

	public override void OnLeaveMode () {
		base.OnLeaveMode();
	}
}
