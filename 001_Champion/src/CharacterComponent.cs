using UnityEngine;
using Evdebex.Xml;
using Evdebex.Skill;

/// <summary>
/// Base of a boxer's systems (rage, stamina, skills, clinch, ...): Character keeps them in a list and
/// forwards its update and fight events to each, in list order. Every hook does nothing unless overridden.
/// </summary>
public abstract class CharacterComponent
{
    protected readonly Character _target;

    protected CharacterComponent(Character c)
    {
        _target = c;
    }

    public Character target { get { return _target; } }

    public virtual bool enabled { get { return true; } }

    public virtual void Reset() { }
    public virtual void Update() { }
    public virtual void Stop() { }
    public virtual void OnDestory() { }
    public virtual void OnStatsChanged() { }
    public virtual void OnOptionReset() { }
    public virtual void OnPartsChanged() { }
    public virtual void OnFakeFunctionCall() { }
    public virtual void OnCommand(CommandID command) { }
    public virtual void OnAttackResult(AttackResult result) { }
    public virtual void OnAttackHitEnd() { }
    public virtual void OnAttackEnd() { }
    public virtual void OnEvadeEnd() { }
    public virtual void OnClinchBegin() { }
    public virtual void OnClinchEnd() { }
    public virtual void OnHitDown(Character downer) { }
    public virtual void OnMegaPunchStart(Character hitter) { }
    public virtual void OnMegaPunchStop(Character hitter) { }
    public virtual void OnMegaPunchEnd(Character hitter) { }
    public virtual void OnCollisionEnter(Collision collision) { }
    public virtual void OnCollisionExit(Collision collision) { }

    /// <summary>Shows the skill table's effects of an ability: the own one on this boxer, the other on the opponent.</summary>
    protected void ShowEffect(SkillAbilityType ability)
    {
        SkillEffectData data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillEffect(ability);
        if (data == null)
            return;
        if (!string.IsNullOrEmpty(data.EffectNameSelf))
            EffectObject.Create(target.gameObject, data.EffectNameSelf);
        Character opponent = GameManager.GetOpponent(target);
        if (opponent != null && !string.IsNullOrEmpty(data.EffectNameOpponent))
            EffectObject.Create(opponent.gameObject, data.EffectNameOpponent);
    }
}
