/*
 * Shows and hides the two pooled effects of the dangerous groggy state and keeps their animation
 * speed in step with the character. Each effect is spawned at most once while shown and is
 * despawned under the same pool name it was spawned with. ShowEffect can therefore be called
 * repeatedly without stacking copies.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayGroggyStateDangerous
    {
        GameObject effectInstance;
        GameObject hairlineEffect;

        public void RefreshAnimSpeed(Character target, float animSpeed)
        {
            target.SetAnimSpeed("Groggy", animSpeed);

            if (effectInstance == null)
                return;

            var anim = effectInstance.GetComponentInChildren<Animation>();
            if (anim != null)
            {
                // Every AnimationState in the effect's first Animation component gets the same
                // speed as the character's Groggy animation.
                foreach (AnimationState state in anim)
                    state.speed = animSpeed;
            }
        }

        public void ShowEffect(Character target)
        {
            if (effectInstance == null)
            {
                GameObject go = PoolExtension.Spawn("GroggyEffect", "PH2_Ef_Groggy1");
                // A failed spawn leaves effectInstance null and returns before the second effect
                // is spawned, so the next ShowEffect tries both again.
                if (go == null)
                    return;
                effectInstance = go;
                var groggyEffect = go.GetComponentInChildren<GroggyEffect>();
                // The new groggy effect is handed the character right after spawning.
                groggyEffect.UpdateTarget(target);
            }

            if (hairlineEffect == null)
            {
                hairlineEffect = PoolExtension.Spawn("RoundEffect", "TCH_EF_hairline");
            }
        }

        public void HideEffect()
        {
            if (effectInstance != null)
            {
                PoolExtension.instance.DespawnEffect("GroggyEffect", effectInstance);
                // Nulling the fields lets the next ShowEffect spawn fresh instances.
                effectInstance = null;
            }

            if (hairlineEffect != null)
            {
                PoolExtension.instance.DespawnEffect("RoundEffect", hairlineEffect);
                hairlineEffect = null;
            }
        }
    }
}
