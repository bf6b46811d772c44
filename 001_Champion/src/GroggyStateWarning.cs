/*
 * Handles the warning stage between Normal and Dangerous. On entry it sets a countdown from
 * GroggyWarningTime, enables clinching, plays a warning sequence, broadcasts itself to the UI as a
 * debuff icon and notifies the opponent. While it runs, hits this character takes fill its meter,
 * and a full meter escalates to Dangerous. The countdown shrinks when this character lands hits or
 * the opponent's attacks are blocked or miss, and at zero the system returns to Normal. A clinch
 * or mega punch zeroes both meter and countdown, ending the stage on the next update, and entry,
 * exit and countdown changes are recorded for replay.
 */
using UnityEngine;
using Champion.NewReplay;
using Evdebex;
using Evdebex.Constants;
using Evdebex.MatchRound;
using Evdebex.Security;
using Evdebex.Stat;
using Evdebex.Xml;

public class GroggyStateWarning : GroggyStateBase
{
  public GroggyStateWarning(Character c) : base(c)
  {
    // Describes how the UI shows this state: as a debuff with an icon.
    buffItemData = new Evdebex.Skill.BuffItemData();
    buffItemData.hasIcon = true;
    buffItemData.IconName = "PH2_Buff_ico_000";
    buffItemData.BuffType = Evdebex.Skill.BuffType.Debuff;
    
  }

  public override GroggyState state
  {
    get { return GroggyState.Warning; }
  }

  public override void Update(GroggyStateSystem groggySystem)
  {
    base.Update(groggySystem);

    GroggyState nextState = CheckState();
    if (nextState != state) groggySystem.ChangeState(nextState);
  }

  public override float RemainTimeNorm
  {
    // The fraction of warning time already spent, e.g. 5 s total with 2 s left gives 0.6. Valid
    // only after OnEnter has cached _GroggyTime, since reading Value of an empty float? throws.
    get { return Mathf.Clamp(1 - (float) (stateActiveTime/_GroggyTime.Value), 0, 1); }
  }

  protected override GroggyState CheckState()
  {
    // Checked before the timer, so a full meter reaches Dangerous even in a frame where the
    // countdown has also run out.
    if (isMeterFull)
    {
      return GroggyState.Dangerous;
    }

    if (stateActiveTime <= 0)
    {
      return GroggyState.Normal;
    }

    return state;
  }


  private void CalculateActiveTime(float val)
  {
    // Outside the active window, the countdown stays untouched and no replay event is written.
    if (!isActiveTime) return;
    stateActiveTime += val;
    // For example, 1.2 s left minus a 0.5 s hook cost leaves 0.7. A value clamped to zero makes
    // the next CheckState return Normal.
    if (stateActiveTime < 0) stateActiveTime = 0;

    NewReplayManager.instance.Record(new NewReplayEventUpdateGroggyStateWarning(GameTime.totalTime,
      GameManager.IsPlayer(target),
      (float) _GroggyTime.Value,
      (float) stateActiveTime));
  }

  /// <summary>
  /// Loaded from the constant table on the first entry and reused afterwards.
  /// </summary>
  private float? _GroggyTime;
  public override void OnEnter()
  {
    OnReset();
    if (!_GroggyTime.HasValue)
    {
      _GroggyTime = (float) ConstantTable.Instance.Get(ConstantsType.GroggyWarningTime);
    }
    stateActiveTime = _GroggyTime.Value;
    _target.SetClinchEnable(true);

    if(GameManager.IsPlayer(_target))
      SequenceManager.instance.Play("State_Groggywarning_PC", _target, GameManager.GetOpponent(_target));
    else
      SequenceManager.instance.Play("State_Groggywarning_NPC", _target, GameManager.GetOpponent(_target));

    // Sets the base target before the replay records below read it.
    target = _target;

    UIPanelManager.instance.BroadcastToCurPanel("OnAddBuff", this);
    UIRoot.Broadcast("OnResumeForCutscene");

    var opponent = GameManager.GetOpponent(_target);
    opponent.OnActiveGroggyNotice(state);

    NewReplayManager.instance.Record(new NewReplayEventEnterGroggyStateWarning(GameTime.totalTime,
      GameManager.IsPlayer(target),
      _GroggyTime.Value));

    NewReplayManager.instance.Record(new NewReplayEventUpdateGroggyStateWarning(GameTime.totalTime,
      GameManager.IsPlayer(target),
      (float) _GroggyTime.Value,
      (float) stateActiveTime));
  }

  public override void OnLeave()
  {
    OnReset();
    _target.SetClinchEnable(false);

    UIPanelManager.instance.BroadcastToCurPanel("OnRemoveBuff", this);

    NewReplayManager.instance.Record(new NewReplayEventLeaveGroggyStateWarning(GameTime.totalTime,
      GameManager.IsPlayer(target)));
  }

  public override void OnReset()
  {
    meterValue = 0;
    stateActiveTime = 0;
    SequenceManager.instance.Stop(SequenceManager.LayerNameGroggyWarning);
  }


  // 아이템 업데이트 정보가 뿌려지는건 위치로봐서 ,
  // 유저상황이든, 액티브타임이든 게이지가 가득찼든, 판단해서 
  // 내부에서 그로기로 전환 해주면 된다. 그로기 전환하면서 다시 상태가 전달되기 때문에 처리는 하나의 권한으로 만들수 있다.
  public override void OnAttackResult(AttackResult result)
  {
    // 내가 공격자일 때 -> 게이지 자동 감소
    if (isActiveTime && result.hitter == _target)
    {
      // An attack by this character outside the active window matches neither branch and is
      // ignored.
      OnOffense(result);
    }
    // 내가 공격자가 아닐때 -> 게이지 상승 및 자동 감소 
    else if (result.hitter != _target)
    {
      OnDefence(result);
    }
  }

  private void OnOffense(AttackResult result)
  {
    float value = 0f;

    if (result.type == AttackResultType.Clinch)
    {
      // Zeroing meter and countdown makes CheckState return Normal on the next update.
      OnReset();
    }
    else if (result.isHit || result.isDamaged)
    {
      switch (result.hitter.curAttack.type)
      {
        case AttackType.Jab:
          value = (float)ConstantTable.Instance.Get(ConstantsType.GroggyLoseJab);
          break;
        case AttackType.Hook:
          value = (float)ConstantTable.Instance.Get(ConstantsType.GroggyLoseHook);
          break;
        case AttackType.Uppercut:
          value = (float)ConstantTable.Instance.Get(ConstantsType.GroggyLoseUppercut);
          break;
        default:
          value = 0;
          break;
      }
      CalculateActiveTime(-value);
    }
  }

  private void OnDefence(AttackResult result)
  {
    // 메가펀치일 경우 그로기 해제
    if (result.type == AttackResultType.MegaPunch)
    {
      // A zero countdown sends the system to Normal on the next update.
      OnReset();
    }
    // 경고 상태에서 막기한대 맞으면 자동 감소
    else if (result.type == AttackResultType.Block || result.type == AttackResultType.PerfectBlock)
    {
      float value = (float) ConstantTable.Instance.Get(ConstantsType.GroggyLoseBlock);
      CalculateActiveTime(-value);
    }
    else if (result.type == AttackResultType.Miss)
    {
      float value = (float)ConstantTable.Instance.Get(ConstantsType.GroggyLoseNonHit);
      CalculateActiveTime(-value);
    }
    else if (result.isHit || result.isDamaged)
    {
      float value = GetAddMeter(result.hitter.curAttack.type);
      // If this fills the meter, the next update escalates to Dangerous.
      meterValue += value;
    }
  }

  /// <summary>
  /// Uses the warning-stage constants, which are separate from the amounts Normal adds per hit.
  /// </summary>
  private float GetAddMeter(AttackType attack)
  {
    float value = 0f;

    switch (attack)
    {
        case AttackType.Jab:
        value = (float)ConstantTable.Instance.Get(ConstantsType.GroggyWarningGetJab);
        break;
      case AttackType.Hook:
        value = (float)ConstantTable.Instance.Get(ConstantsType.GroggyWarningGetHook);
        break;
      case AttackType.Uppercut:
        value = (float)ConstantTable.Instance.Get(ConstantsType.GroggyWarningGetUppercut);
        break;
      default:
        value = 0;
        break;
    }

    return value;
  }

  public override bool ShouldGroggyOnDamage(AttackType attack)
  {
    float val = GetAddMeter(attack);
    // For example, meter 70, MeterValueMax 100 and an uppercut worth 35 give true.
    return meterValue + val >= MeterValueMax;
  }
}
