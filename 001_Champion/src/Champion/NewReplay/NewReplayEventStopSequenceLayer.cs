/*
 * Replays stopping one named layer of the SequenceManager singleton. The layer name is the only
 * data besides fireTime, and no side is involved.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventStopSequenceLayer : NewReplayEvent
    {
        protected string layer;

        public NewReplayEventStopSequenceLayer(float fireTime, string layer)
        {
            this.fireTime = fireTime;
            this.layer = layer;
        }

        public NewReplayEventStopSequenceLayer(string[] args)
        {
            try {
                layer = args[0];
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            MonoSingleton<SequenceManager>.instance.Stop(layer);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.StopSequenceLayer, fireTime, layer);
        }

        /// <summary>
        /// Matches an earlier stop of the same layer at exactly the same fireTime. Stops of two
        /// different layers at the same instant are both kept by this test, and every other case
        /// goes to the base rule.
        /// </summary>
        public override bool NeedReplace(NewReplayEvent prev)
        {
            if (prev is NewReplayEventStopSequenceLayer) {
                var prevEvent = prev as NewReplayEventStopSequenceLayer;
                if (fireTime == prevEvent.fireTime && layer == prevEvent.layer) {
                    return true;
                }
            }
            return base.NeedReplace(prev);
        }
    }
}
