/*
 * Keeps status animations and particle effects for one character keyed by an integer id, and picks
 * the idle animation from them. Apply adds both parts for an id, Reset(id) removes them and the
 * parameterless Reset clears all; effect creation, play or stop and per-id reset are recorded for
 * replay. Ids are first-come: applying again to an id already held changes nothing until that id
 * is reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatusSystem : CharacterComponent
{
    protected string defaultAnim = null;
    protected string selectedAnim = null;

    protected Dictionary<int, string> animations = new Dictionary<int, string>();
    protected Dictionary<int, EffectObject> effects = new Dictionary<int, EffectObject>();

    public StatusSystem(Character c) :
        base(c)
    {
    }

    public string idleAnimName
    {
        // Order: latest applied status animation, then the default from ApplyAnim(string), then
        // the literal Idle; empty strings count as unset.
        get
        {
            if (!string.IsNullOrEmpty(selectedAnim))
                return selectedAnim;

            if (!string.IsNullOrEmpty(defaultAnim))
                return defaultAnim;

            return "Idle";
        }
    }

    public override void Update()
    {
    }

    public void Apply(int id, string animName, string effectName)
    {
        ApplyAnim(id, animName);
        ApplyEffect(id, effectName);
    }

    public void ApplyAnim(string animName)
    {
        defaultAnim = animName;
    }

    public void ApplyAnim(int id, string animName)
    {
        // Duplicate ids and empty names are ignored; each accepted name replaces selectedAnim, so
        // the most recent status animation is shown.
        if (animations.ContainsKey(id))
            return;

        if (string.IsNullOrEmpty(animName))
            return;

        animations.Add(id, animName);

        selectedAnim = animName;
    }

    public void ApplyEffect(int id, string effectName)
    {
        if (effects.ContainsKey(id))
            return;

        if (string.IsNullOrEmpty(effectName))
            return;

        // If creation fails, nothing is stored, played or recorded.
        var effect = EffectObject.Create(target.cachedGameObject, effectName);
        if (effect == null)
            return;

        effects.Add(id, effect);

        effect.Play();

        MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventApplyStatusEffect(GameTime.totalTime, GameManager.IsPlayer(target), id, effectName));
    }

    public void PlayEffect(int id, bool play)
    {
        if (effects.ContainsKey(id))
        {
            var effect = effects[id];

            if (play)
            {
                effect.Play();
            }
            else
            {
                if (EffectObject.IsUsing(effect))
                    effect.StopParticle();
            }
        }

        // Recorded even when the id has no effect.
        MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventPlayStatusEffect(GameTime.totalTime, GameManager.IsPlayer(target), id, play));
    }

    public void Reset(int id)
    {
        if (animations.ContainsKey(id))
        {
            var animName = animations[id];
            animations.Remove(id);

            // Matching is by name; when the shown animation goes away, a remaining status
            // animation is picked at random, or selection falls back to defaultAnim.
            if (animName.Equals(selectedAnim))
            {
                if (animations.Count == 0)
                {
                    selectedAnim = null;
                }
                else
                {
                    var keys = new List<string>(animations.Values);
                    var index = UnityEngine.Random.Range(0, keys.Count);
                    selectedAnim = keys[index];
                }
            }
        }

        if (effects.ContainsKey(id))
        {
            var effect = effects[id];
            // Effects no longer in use are only removed from the map.
            if (EffectObject.IsUsing(effect))
                effect.Destroy();
            effects.Remove(id);
        }

        MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventResetStatusEffect(GameTime.totalTime, GameManager.IsPlayer(target), id));
    }

    public override void Reset()
    {
        foreach (var effect in effects.Values)
        {
            if (EffectObject.IsUsing(effect))
                effect.Destroy();
        }
        animations.Clear();
        effects.Clear();

        // Empty counts as unset in idleAnimName; defaultAnim survives this reset, and nothing is
        // recorded for replay.
        selectedAnim = string.Empty;
    }
}
