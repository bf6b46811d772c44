/*
 * Tracks the particle effects on one character, keyed by an integer id. ApplyEffect creates and
 * plays at most one effect per id, PlayEffect restarts or stops the particles of an existing one,
 * and Reset destroys it and frees the id. Calls with ids that are not held do nothing.
 */
using System.Collections.Generic;

namespace Champion.NewReplay
{
    public class NewReplayStatusSystem
    {
        private Character target;
        private Dictionary<int, EffectObject> effects = new Dictionary<int, EffectObject>();

        public NewReplayStatusSystem(Character target)
        {
            this.target = target;
        }

        public void ApplyEffect(int id, string effectName)
        {
            // A duplicate id is ignored, and the first effect stays attached.
            if (effects.ContainsKey(id))
            {
                return;
            }

            if (string.IsNullOrEmpty(effectName))
            {
                return;
            }

            // If creation fails, the id is not registered, so a later ApplyEffect with the same id
            // can try again.
            EffectObject effect = EffectObject.Create(target.cachedGameObject, effectName);
            if (effect == null)
            {
                return;
            }

            effects.Add(id, effect);

            effect.Play();
        }

        public void PlayEffect(int id, bool play)
        {
            if (effects.ContainsKey(id))
            {
                EffectObject effect = null;

                effects.TryGetValue(id, out effect);

                if (play)
                {
                    effect.Play();
                }
                else
                {
                    // Stopping only touches particles of an effect that is still in use.
                    if (EffectObject.IsUsing(effect))
                    {
                        effect.StopParticle();
                    }
                }
            }
        }

        public void Reset(int id)
        {
            if (effects.ContainsKey(id))
            {
                EffectObject effect = null;

                effects.TryGetValue(id, out effect);

                if (EffectObject.IsUsing(effect))
                {
                    effect.Destroy();
                }

                // The id is removed even when the effect was no longer in use, so it can be
                // applied again later.
                effects.Remove(id);
            }
        }
    }
}
