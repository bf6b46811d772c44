/*
 * Replays a round-level effect. It is always shown on the panel named by
 * UIPanelManager.RoundPanelName, so only the prefab name and fireTime are stored.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventShowRoundEffect : NewReplayEvent
    {
        protected string prefabName;

        public NewReplayEventShowRoundEffect(float fireTime, string prefabName)
        {
            this.fireTime = fireTime;
            this.prefabName = prefabName;
        }

        public NewReplayEventShowRoundEffect(string[] args)
        {
            try {
                prefabName = args[0];
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            MonoSingleton<UIPanelManager>.instance.ShowRoundEffect(prefabName, UIPanelManager.RoundPanelName);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ShowRoundEffect, fireTime, prefabName);
        }

        /// <summary>
        /// A duplicate needs both the same fireTime and the same prefab name. For example, prefab A
        /// at 12.0 matches prefab A at 12.0, while A and B at 12.0 are each kept by this test.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventShowRoundEffect) {
                var prevEvent = prev as NewReplayEventShowRoundEffect;
                if (fireTime == prevEvent.fireTime && prefabName == prevEvent.prefabName) {
                    return true;
                }
            }
            return base.NeedReplace(prev);
        }
    }
}
