/*
 * Replays showing a UI effect through the UIPanelManager singleton. The event names the prefab,
 * the panel to show it on and the pool to take it from. It does not depend on a side, so it has no
 * SwapPlayer override and records only the three names and fireTime.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventShowEffect : NewReplayEvent
    {
        protected string prefabName;
        protected string panelName;
        protected string poolName;

        public NewReplayEventShowEffect(float fireTime, string prefabName, string panelName, string poolName)
        {
            this.fireTime = fireTime;
            this.prefabName = prefabName;
            this.panelName = panelName;
            this.poolName = poolName;
        }

        public NewReplayEventShowEffect(string[] args)
        {
            try {
                prefabName = args[0];
                panelName = args[1];
                poolName = args[2];
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            MonoSingleton<UIPanelManager>.instance.ShowEffect(prefabName, panelName, poolName);
        }
     
        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ShowEffect, fireTime, prefabName, panelName, poolName);
        }

        /// <summary>
        /// A duplicate needs all four values to match: fireTime and the prefab, panel and pool
        /// names. Two different effects at the same instant are both kept by this check. String ==
        /// compares contents, so names that are equal but were parsed separately still match.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventShowEffect) {
                var prevEvent = prev as NewReplayEventShowEffect;
                if (fireTime == prevEvent.fireTime
                        && prefabName == prevEvent.prefabName
                        && panelName == prevEvent.panelName
                        && poolName == prevEvent.poolName)
                {
                    return true;
                }
            }
            return base.NeedReplace(prev);
        }
    }
}
