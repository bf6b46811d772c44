/*
 * Runs the knocked-out phase of a character's groggy cycle. A countdown kept in the character's
 * PlayMaker variable "groggyTime" sends the system back to Normal when it reaches zero. Recovery
 * inputs through OnRecovery cut the countdown and speed up the groggy animation, which drops back
 * to normal speed once inputs stop. Entering and leaving spawn or despawn pooled effects, drive
 * sound, sequence and UI hooks, record replay events, and tell the opponent's groggy system to
 * apply or remove its stat buff and slow motion.
 */
using UnityEngine;
using TelteRex.LitJson;
using Champion.NewReplay;
using Evdebex;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.MatchRound;
using Evdebex.Security;
using Evdebex.Skill;
using Evdebex.Stat;
using Evdebex.Xml;

public class GroggyStateDangerous : GroggyStateBase
{
  private HutongGames.PlayMaker.FsmFloat _groggyTime;
  /// <summary>
  /// Backed by the FSM float so PlayMaker graphs share the same countdown. If that variable is
  /// absent, this reads 0 and ignores writes, so CheckState returns Normal on the next update.
  /// </summary>
  protected override ev_float stateActiveTime
  {
    get { return _groggyTime != null ? _groggyTime.Value : 0; }
    set { if (_groggyTime != null) _groggyTime.Value = Mathf.Max(0, value); }
  }

  private ev_float _aniSpeed;
  private float aniSpeed
  {
    get { return _aniSpeed; }
    // Clamped to 1..5. Starting from 1, each recovery input adds 0.5, so eight quick inputs reach
    // the cap of 5.
    set { _aniSpeed = (ev_float) Mathf.Clamp(value, 1f, 5f); }
  }


  private GameObject effectInstance;
  private GroggyEffect groggyEffect;
  private Animation groggyAni;
  /// <summary>
  /// Evaluated once when the state object is built, not once per input.
  /// </summary>
  private float groggyReduceTime = GameLogicFunc.CalcGroggyRecovery();
  /// <summary>
  /// Static, so every instance shares one hairline effect, and whichever HideEffect runs first
  /// despawns it.
  /// </summary>
  private static GameObject hairlineEffect;

  public GroggyStateDangerous(Character c) : base(c)
  {
    _groggyTime = _target.fsm.FsmVariables.GetFsmFloat("groggyTime");
  }

  public override GroggyState state
  {
    get { return GroggyState.Dangerous; }
  }

  public override void Update(GroggyStateSystem groggySystem)
  {
    GroggyState nextState = CheckState();
    if (nextState != state) groggySystem.ChangeState(nextState);
  }

  protected override GroggyState CheckState()
  {
    CheckAniSpeed();

    // reduceTime is a one-shot bonus from the latest recovery input. For example, 3.0 s left with
    // a 0.016 s frame and a 0.2 bonus leaves 2.784.
    stateActiveTime = stateActiveTime - GameTime.deltaTime - reduceTime;

    if (stateActiveTime <= 0)
    {
      stateActiveTime = 0;
      return GroggyState.Normal;
    }

    // Cleared only after it has been applied, so each input shortens the countdown once.
    reduceTime = 0;
    return GroggyState.Dangerous;
  }

  private void CheckAniSpeed()
  {
    // Real time keeps slow-motion scaling from stretching the 0.1 s window. With no input for that
    // long, the speed snaps back to 1.
    if (aniSpeed > 1f && Time.realtimeSinceStartup - lastInputTime >= 0.1f)
    {
      aniSpeed = 1;
      RefreshAniSpeed();
    }
  }

  public override void OnEnter()
  {
    // Resetting first clears any leftover speed and effect before the duration is set.
    OnReset();
    ShowEffect();
    stateActiveTime = (float) ConstantTable.Instance.Get(ConstantsType.GroggyDangerousTime);
    SoundManager.OnGroggyStart();
    SequenceManager.OnGroggyStart();
    UIPanelManager.instance.BroadcastToCurPanel("OnGroggy", _target);
    AiManager.OnGroggy(_target);

    var opponent = GameManager.GetOpponent(_target);
    // Lets the opponent apply its groggy stat buff and slow motion.
    opponent.OnActiveGroggyNotice(state);
  }

  public override void OnLeave()
  {
    OnReset();
    SoundManager.OnGroggyOut();
    SequenceManager.OnGroggyEnd();
    UIPanelManager.instance.BroadcastToCurPanel("OnGroggyEnd", _target);
    _target.ApplySkillCooltime(SkillPrioritiesType.Groggy);
    AiManager.OnGroggyEnd(_target);

    var opponent = GameManager.GetOpponent(_target);
    // The opponent removes its temporary stats and restores the normal time scale.
    opponent.OnDeactiveGroggyNotice(state);
  }

  public override void OnReset()
  {
    stateActiveTime = 0;
    aniSpeed = 1f;
    HideEffect();
    RefreshAniSpeed();
    SoundManager.OnGroggyEnd();
    SequenceManager.OnGroggyEnd();
  }


  private float reduceTime = 0f;
  private float lastInputTime = 0f;

  public void OnRecovery()
  {
    reduceTime = groggyReduceTime;
    aniSpeed += 0.5f;
    lastInputTime = Time.realtimeSinceStartup;
    RefreshAniSpeed();
  }

  private void RefreshAniSpeed()
  {
    _target.SetAnimSpeed("Groggy", aniSpeed);

    if (groggyAni != null)
    {
      foreach (AnimationState state in groggyAni)
      {
        state.speed = aniSpeed;
      }
    }

    NewReplayManager.instance.Record(new NewReplayEventRefreshGroggyAnimationSpeed(GameTime.totalTime,
      GameManager.IsPlayer(_target),
      aniSpeed));
  }

  public void ShowEffect()
  {
    if (effectInstance == null)
    {
      GameObject instance = PoolExtension.Spawn("GroggyEffect", "PH2_Ef_Groggy1");
      // If nothing spawns, the method stops here, so no hairline is spawned and no replay event is
      // recorded.
      if (instance == null) return;
      effectInstance = instance;
      groggyEffect = instance.GetComponentInChildren<GroggyEffect>();
      groggyAni = instance.GetComponentInChildren<Animation>();
      groggyEffect.UpdateTarget(_target);
    }

    if (hairlineEffect == null)
    {
      hairlineEffect = PoolExtension.Spawn("RoundEffect", "TCH_EF_hairline");
    }

    NewReplayManager.instance.Record(new NewReplayEventEnableGroggyEffect(GameTime.totalTime,
      GameManager.IsPlayer(_target),
      true));
  }

  public void HideEffect()
  {
    if (effectInstance != null)
    {
      // Nulling after the despawn lets the next ShowEffect spawn a fresh instance.
      PoolExtension.instance.DespawnEffect("GroggyEffect", effectInstance);
      effectInstance = null;
    }

    if (hairlineEffect != null)
    {
      PoolExtension.instance.DespawnEffect("RoundEffect", hairlineEffect);
      hairlineEffect = null;
    }

    NewReplayManager.instance.Record(new NewReplayEventEnableGroggyEffect(GameTime.totalTime,
      GameManager.IsPlayer(_target),
      false));
  }
}
