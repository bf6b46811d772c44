/*
 * Gives each character a groggy state machine with three state objects, Normal, Warning and
 * Dangerous, one of which is current. Update forwards each frame to the current state only while a
 * round is running and not paused, and that state decides when to call ChangeState. ChangeState
 * leaves the old state, enters the new one, then raises OnStateChange. States report their start
 * and end to the opponent's system; for Dangerous, that system temporarily raises its own
 * character's stats and slows game time. Slow motion switches off on most commands and back on
 * after each attack. Round end, game end and this character going down all return it to Normal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.Constants;
using Evdebex.MatchRound;
using Evdebex.Replay;
using Evdebex.Stat;
using Evdebex.Xml;

public class GroggyStateSystem : CharacterComponent, RoundEventHandler, MatchEventHandler
{
  public Action<Character, GroggyState> OnStateChange = null;
  private GroggyStateBase current;
  private Dictionary<GroggyState, GroggyStateBase> states;

  private bool _isGroggyHitCancel;
  public bool isGroggyHitCancel
  {
    get { return _isGroggyHitCancel; }
    set { _isGroggyHitCancel = value; }
  }

  public bool isWarning
  {
    get { return current != null && current.state == GroggyState.Warning; }
  }

  public bool isGroggy
  {
    get { return current != null && current.state == GroggyState.Dangerous; }
  }

  public GroggyStateSystem(Character c) : base(c)
  {
    states = new Dictionary<GroggyState, GroggyStateBase>
    {
      {GroggyState.Normal, new GroggyStateNormal(c)},
      {GroggyState.Warning, new GroggyStateWarning(c)},
      {GroggyState.Dangerous, new GroggyStateDangerous(c)}
    };
    // Starts in Normal without calling OnEnter.
    current = states[GroggyState.Normal];
  }

  public override void OnDestory()
  {
    base.OnDestory();
    states.Clear();
  }

  public override void Update()
  {
    if (GameManager.paused || !GameManager.rounding) return;
    current.Update(this);
  }

  public override void Reset()
  {
    SetBulletTime(false);
    // Goes through ChangeState even when already in Normal, so Normal is left and re-entered and
    // its meter is cleared.
    ChangeState(GroggyState.Normal);
  }
  
  public void ExcuteGroggy()
  {
    ChangeState(GroggyState.Dangerous);
  }

  public void GroggyEffect(bool visible)
  {
    if (!isGroggy) return;

    GroggyStateDangerous stateDanger = current as GroggyStateDangerous;
    if (stateDanger != null)
    {
      if (visible == false)
      stateDanger.HideEffect();
      else
      stateDanger.ShowEffect();
    }
  }

  public void GroggyRecovery()
  {
    if (!isGroggy) return;

    GroggyStateDangerous stateDanger = current as GroggyStateDangerous;
    if (stateDanger != null)
    {
      stateDanger.OnRecovery();
    }
  }

  private void ChangeStats()
  {
    // These temporary levels stay in place until OnDeactiveGroggyNotice calls ResetTempLevel.
    _target.isGroggyHitCancel = true;
    _target.stats.SetTempLevel(StatType.StrikeForce, (int) ConstantTable.Instance.Get(ConstantsType.GroggyTempStrikeForce));
    _target.stats.SetTempLevel(StatType.StrikeConcentration, (int) ConstantTable.Instance.Get(ConstantsType.GroggyTempStrikeConcentration));
    _target.stats.SetTempLevel(StatType.StrikeEndurance, (int) ConstantTable.Instance.Get(ConstantsType.GroggyTempStrikeEndurance));
    _target.stats.SetTempLevel(StatType.HitPoint, (int) ConstantTable.Instance.Get(ConstantsType.GroggyTempHitPoint));
    _target.stats.SetTempLevel(StatType.PunchResistance, (int) ConstantTable.Instance.Get(ConstantsType.GroggyTempPunchResistance));
    _target.stats.SetTempLevel(StatType.HitResistance, (int) ConstantTable.Instance.Get(ConstantsType.GroggyTempHitResistance));
  }

  public void ChangeState(GroggyState newState)
  {
    // 튜토리얼 스킵 중에는 "발동"하지 못한다.
    if (IntroTutorialManager.instance.use) newState = GroggyState.Invalid;

    // Invalid has no entry in states, so TryGetValue leaves state null and no transition happens.
    // The same holds for any unregistered value.
    GroggyStateBase state = null;
    states.TryGetValue(newState, out state);

    if (state != null)
    {
      // The target may equal the current state, e.g. ExcuteGroggy while already Dangerous; it is
      // then left and re-entered, which restarts its timer.
      current.OnLeave();
      current = state;
      state.OnEnter();

      if (OnStateChange != null) OnStateChange(target, newState);
    }
  }



  public override void OnCommand(CommandID cmd)
  {
    var opponent = GameManager.GetOpponent(target);

    if (!opponent.isGroggy) return;
    // While the opponent is groggy, any command other than activating a skill or idling ends slow
    // motion. OnAttackEnd turns it back on after the attack.
    if (cmd == CommandID.SkillActive || cmd == CommandID.Idle) return;
    SetBulletTime(false);
  }

  public override void OnAttackResult(AttackResult result)
  {
    if (current == null || !GameManager.rounding) return;
    current.OnAttackResult(result);
  }

  public override void OnAttackEnd()
  {
    var opponent = GameManager.GetOpponent(target);

    if (!opponent.isGroggy) return;

    SetBulletTime(true);
  }

  private void SetBulletTime(bool on)
  {
    float scale = on ? (float) ConstantTable.Instance.Get(ConstantsType.GroggyTimeScaleValue) : 1f;
    // A static value that both characters' systems write, so the last writer wins.
    TimeEx.groggySystemTimeScale = scale;
  }

  public void OnActiveGroggyNotice(GroggyState opponentState)
  {
    // 상대방이 그로기이면 공격력 버프를 받는다.
    if (opponentState == GroggyState.Dangerous)
    {
      ChangeStats();
      SetBulletTime(true);
      // Records the event against the other character, the one that went groggy.
      GameManager.instance.OnReplayListener(GameManager.IsPlayer(_target) ? GameManager.enemy : GameManager.player, ACTION_TYPE.GroggyStart, string.Empty);
    }
  }

  public void OnDeactiveGroggyNotice(GroggyState opponentState)
  {
    if (opponentState == GroggyState.Dangerous)
    {
      if (_target != null && _target.stats != null)
      {
        _target.stats.ResetTempLevel();
        _target.isGroggyHitCancel = false;
        _target.ResetAttackSpeed();
      }

      SetBulletTime(false);
      GameManager.instance.OnReplayListener(GameManager.IsPlayer(_target) ? GameManager.enemy : GameManager.player, ACTION_TYPE.GroggyEnd, string.Empty);
    }
  }

  public void OnRoundEnd()
  {
    Reset();
  }

  public override void OnHitDown(Character downer)
  {
    if (downer == _target)
    {
      Reset();
    }
  }

  public void OnRoundStart()
  {
  }

  public override void OnMegaPunchEnd(Character hitter)
  {
    // 나에게 들어온게 아니거나 상대방에게 들어온거고, 상대방이 메가펀치를 쳤다면 그로기 상태 해제시킴
    if (hitter == _target || hitter != _target && GameManager.instance.isMegaPunchHit)
    {
      // Calls OnLeave on the current state without replacing it, so current still points at the
      // same object afterwards.
      current.OnLeave();
    }
  }

  public void OnRoundResumeAfterDown() { }

  public void OnStartGame(MatchType matchType) { }

  public void OnEndGame()
  {
    Reset();
  }

  public bool ShouldGroggyOnDamage(AttackType attack)
  {
    // False when there is no current state; otherwise the current state decides, e.g. Warning
    // checks whether this attack would fill its meter.
    return current != null && current.ShouldGroggyOnDamage(attack);
  }
}
