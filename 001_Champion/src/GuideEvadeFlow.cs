/*
 * Drives the evade guide through PlayMaker FSM variables. OnEnter binds the SideType,
 * checkExecutable and evadeSuccess variables and clears the start flag. Every frame, Update copies
 * the player's evade result into the FSM. Only after SetTutorialStart(true) does it also report
 * which side the enemy's current hook or uppercut comes from. The Left and Right handlers write
 * whether the matching evade command can run, and OnResetSide sets the side back to Invalid.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Evdebex.StringTable;

public class GuideEvadeFlow : TutorialBase
{
	private FsmString _npcSideType;
	private FsmBool _checkExecutable;
	private FsmBool _evadeSuccess;

    private bool _tutorialStart = false;
    private float _backUptimeScale;

    public override void OnEnter()
	{
		if( null != _fsm )
		{
			_tutorialStart = false;
			_npcSideType = _fsm.FsmVariables.GetFsmString("SideType");
			_checkExecutable = _fsm.FsmVariables.GetFsmBool("checkExecutable");
			_evadeSuccess = _fsm.FsmVariables.GetFsmBool("evadeSuccess");
		}

	}

	public override void OnExit()
	{
	}

	void Update()
	{
		_evadeSuccess.Value = GameManager.player.isSuccessEvade;
		
		// Side tracking stops here until the enemy has an active attack, the FSM is bound and the
		// tutorial has started.
		if( null == GameManager.enemy || null == GameManager.enemy.curAttack || null == _fsm || !_tutorialStart )
		{
			return;
		}

		if ( CheckAttackType() == false )
		{
			return;
		}
		
		// Invalid sides are ignored, and the FSM string is written only when the side name differs
		// from what it already holds.
		if( SideType.Invalid != GameManager.enemy.curAttack.side )
		{
			if( GameManager.enemy.curAttack.side.ToString() != _npcSideType.Value )
			{
				_npcSideType.Value = GameManager.enemy.curAttack.side.ToString();
			}
		}
	}

	private bool CheckAttackType()
	{
		if( AttackType.Hook == GameManager.enemy.curAttack.type ||
			AttackType.Uppercut == GameManager.enemy.curAttack.type )
		{
			return true;
		}

		return false;
	}
	
	public void SetTimeScaleEx( float scale )
	{
	}

	public void SetTutorialStart( bool start )
	{
		// Passing false stops side tracking in Update, but evadeSuccess is still updated every
		// frame.
		_tutorialStart = start;
		
		if( true == start )
		{
			// 체크 GUI 문구 삭제.
			if( null != UISystemMessage.instance )
			{
				UISystemMessage.instance.Write(string.Empty, 0f, null);
			}
		}
	}

    public void OnLeftExecutable()
    {
        _checkExecutable.Value = GameManager.player.CheckExecutable(CommandID.Evade_L);
    }

    public void OnRightExecutable()
    {
        _checkExecutable.Value = GameManager.player.CheckExecutable(CommandID.Evade_R);
    }

	public void OnResetSide()
	{
		_npcSideType.Value = SideType.Invalid.ToString();
	}
}
