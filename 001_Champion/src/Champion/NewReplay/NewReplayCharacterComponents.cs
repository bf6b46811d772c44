/*
 * Bundles the per-character replay subsystems, all bound to the same Character, and steps them
 * each frame. UpdateComponents gives each system the clock it runs on. Rage, damage recovery,
 * buffs and the mega punch buff get replay round time, the groggy warning gets
 * NewReplayTime.deltaTime, and down recovery and wandering get Unity's Time.deltaTime.
 * SetOpponentComponents has to be called once both characters' bundles exist, and StopReplay
 * removes spawned effects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Champion.NewReplay
{
    public class NewReplayCharacterComponents
    {
        Character target;

        // 시스템
        public NewReplayRageSystem rageSystem;
        public NewReplayDamageRecovery damageRecovery;
        public NewReplayGroggyStateWarning groggyStateWarning;
        public NewReplayMegaPunchHandler megaPunchHandler;
        public NewReplayDownRecoverySystem downRecoverySystem;
        public NewReplayBuffSystem buffSystem;
        public NewReplayWanderSystem wanderSystem;
        public NewReplayStatusSystem statusSystem;
        public NewReplayMegaPunchBuff megaPunchBuff;

        public NewReplayCharacterComponents(Character target)
        {
            this.target = target;
            this.rageSystem = new NewReplayRageSystem();
            this.damageRecovery = new NewReplayDamageRecovery(target);
            this.groggyStateWarning = new NewReplayGroggyStateWarning(target);
            this.megaPunchHandler = new NewReplayMegaPunchHandler(target);
            this.downRecoverySystem = new NewReplayDownRecoverySystem(target);
            this.buffSystem = new NewReplayBuffSystem(target);
            this.wanderSystem = new NewReplayWanderSystem(target);
            this.statusSystem = new NewReplayStatusSystem(target);
            this.megaPunchBuff = new NewReplayMegaPunchBuff(target);
        }

        /// <summary>
        /// Only the wander systems are linked to the opponent; every other system works on its own
        /// target alone.
        /// </summary>
        public void SetOpponentComponents(NewReplayCharacterComponents components)
        {
            wanderSystem.SetOpponentWanderSystem(components.wanderSystem);
        }

        /// <summary>
        /// The paused flag reaches only the wander system, and megaPunchHandler and statusSystem
        /// are not stepped here.
        /// </summary>
        public void UpdateComponents(bool paused)
        {
            rageSystem.UpdateRoundTime(NewReplayTime.deltaRoundTime);
            damageRecovery.UpdateRoundTime(NewReplayTime.deltaRoundTime);
            groggyStateWarning.UpdateTime(NewReplayTime.deltaTime);
            downRecoverySystem.UpdateRealTime(Time.deltaTime);
            buffSystem.UpdateRoundTime(NewReplayTime.deltaRoundTime);
            wanderSystem.UpdateRealTime(Time.deltaTime, paused);
            megaPunchBuff.UpdateRoundTime(NewReplayTime.deltaRoundTime);
        }

        public void StopReplay()
        {
            megaPunchHandler.DestroyEffects();
            buffSystem.HideSponsorEffect();
        }
    }
}
