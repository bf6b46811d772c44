/*
 * Spawns mega punch hit effects on a character and removes all of them when the replay stops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayMegaPunchHandler
    {
        Character target;
        List<EffectObject> effects = new List<EffectObject>();

        public NewReplayMegaPunchHandler(Character target)
        {
            this.target = target;
        }

        public void CreateEffect(string prefabName)
        {
            // When hit effects are turned off in Options, nothing is created or tracked.
            if (Options.hitEffect)
            {
                EffectObject effect = EffectObject.Create(target.cachedGameObject, prefabName);

                if (effect != null)
                {
                    effect.Play();

                    effects.Add(effect);
                }
            }
        }

        public void DestroyEffects()
        {
            for (int i = 0; i < effects.Count; ++i)
            {
                EffectObject effect = effects[i];
                // Effects no longer in use are skipped, but the list is cleared in every case, so
                // no effect is destroyed twice.
                if (!EffectObject.IsUsing(effect))
                    continue;

                effect.Destroy();
            }

            effects.Clear();
        }
    }
}
