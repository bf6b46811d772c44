/// <summary>
/// Keeps a buff alive for as long as the target stays in rage, not for a fixed time. Its length and
/// time left come from the target's rage duration and gauge, and OnUpdate ends it once isRage turns
/// false. A down attack result pauses it, and it resumes only when the target is up and a round is
/// running.
/// </summary>
public class AngerIgnorePainBuff : BaseBuff
{ 
    public AngerIgnorePainBuff(Character target, Evdebex.Skill.BuffItemData data, System.Collections.Generic.List<Evdebex.Skill.SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null) : base(target, data, abilitys, onExit)
    {

    }

    public override RemoveFlag removeFlags
    {
        get
        {
            // None means neither round end nor a knockdown removes this buff through the remove
            // flags.
            return RemoveFlag.None;
        }
    }
    public override float Duration
    {
        get
        {
            return target.rageDuration;
        }
    }

    public override float RemainTime
    {
        get
        {
            // Example: rageDuration 10 and rageGauge 0.4 give 4 seconds left.
            return UnityEngine.Mathf.Max(0.0f, target.rageDuration * target.rageGauge);
        }
    }
    public override string GetRemainTimeString()
    {
       return null;
    }

    public override void OnUpdate()
    {
        if (Paused)
        {
            if (!target.isDown && GameManager.rounding)
                Paused = false;
            else
                return;
        }
        
        RunningTime += GameTime.deltaRoundTime;

        if (!target.isRage)
            OnExit();
    }

    public override void OnAttackResult(AttackResult result)
    {
        if (result.isDown)
            Paused = true;
    }

    public override void Reset()
	{
        RunningTime = 0f;
	}
}
