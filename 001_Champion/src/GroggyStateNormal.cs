/*
 * Builds a character's groggy meter from hits taken while not groggy, and moves the system to
 * Warning once the base reports the meter full. Each counted hit restarts a delay timer, and the
 * meter drains each frame at a table rate only after that delay has run out. A mega punch clears
 * everything, and a block-break can fill the meter at once by chance from the hitter's gear
 * option.
 */
using Evdebex.GameItem;
using Evdebex.InGame;
using UnityEngine;
using Evdebex.Constants;
using Evdebex.MatchRound;
using Evdebex.Security;
using Evdebex.Xml;

public class GroggyStateNormal : GroggyStateBase
{
  public GroggyStateNormal(Character c) : base(c)
  {}

  public override GroggyState state
  {
    get { return GroggyState.Normal; }
  }

  public override void Update(GroggyStateSystem groggySystem)
  {
    base.Update(groggySystem);

    GroggyState nextState = CheckState();
    if (nextState != state) groggySystem.ChangeState(nextState);

    // 딜레이 감산
    if (isDelayTime())
    {
      UpdateMeter();
    }
  }

  /// <summary>
  /// Returns false while the post-hit delay counts down, including the frame it reaches zero, so
  /// draining resumes on the following frame.
  /// </summary>
  private bool isDelayTime()
  {
    if (delay > 0)
    {
      delay -= GameTime.deltaTime;

      if (delay <= 0)
      {
        delay = 0;
      }

      return false;
    }

    return true;
  }

  private void UpdateMeter()
  {
    if (meterValue > 0)
    {
      // For example, a drain rate of 10 and a 0.02 s frame lower the meter by 0.2.
      meterValue -= (ev_float) GameTime.deltaTime*meterConsumeValue;

      if (meterValue <= 0)
      {
        meterValue = 0;
      }
    }
  }

  protected override GroggyState CheckState()
  {
    if (isMeterFull)
    {
      return GroggyState.Warning;
    }

    return GroggyState.Normal;
  }

  public override void OnEnter()
  {
    OnReset();

    var opponent = GameManager.GetOpponent(_target);
    opponent.OnActiveGroggyNotice(state);
  }

  public override void OnLeave()
  {
    OnReset();
  }

  public override void OnReset()
  {
    meterValue = 0;
    stateActiveTime = 0;
    delay = 0;
  }


  public override void OnAttackResult(AttackResult result)
  {
    if (result.hitter == _target) return;

    if(result.type == AttackResultType.MegaPunch)
    {
      OnReset();
      return;
    }

    if (!result.isDamaged && !result.isHit) return;

    if(result.targetState == BoxerState.BlockBroken)
    {
      // The option value is scaled by 0.001, so a value of 250 gives a 25% chance to fill the
      // meter outright.
      var prob = result.hitter.stats.GetOptionValue(GearOptionType.BlockBreakGroggy, (int)result.hitter.curAttack.type) * 0.001f;
      if(prob > 0f && RandomExtensions.Random01(prob))
      {
        meterValue = MeterValueMax;
        return;
      }
    }
      

    float addMeter = 0;
    switch (result.hitter.curAttack.type)
    {
      case AttackType.Jab:
        addMeter = (float) ConstantTable.Instance.Get(ConstantsType.GroggyGetJab);
        break;
      case AttackType.Hook:
        addMeter = (float) ConstantTable.Instance.Get(ConstantsType.GroggyGetHook);
        break;
      case AttackType.Uppercut:
        addMeter = (float) ConstantTable.Instance.Get(ConstantsType.GroggyGetUppercut);
        break;
      default:
        addMeter = 0;
        break;
    }

    meterValue += addMeter;
    // Any counted hit restarts the drain delay, even an attack type that adds nothing to the
    // meter.
    delay = delayValue;
  }

  /// <summary>
  /// Both values are read once when the state object is built.
  /// </summary>
  private ev_float meterConsumeValue = (float)ConstantTable.Instance.Get(ConstantsType.GroggyLostBar);
  private ev_float delayValue = (float)ConstantTable.Instance.Get(ConstantsType.GroggyDelayTime);
  private ev_float delay;
}
