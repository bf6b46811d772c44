/*
 * Replays the down recovery sample sequence with a recorded down animation name. Playback looks up
 * the sample sequence for the PC side or the NPC side, sets the animation name on its
 * USSampleAnimEvent if it has one, then plays it. SetPreloadData registers the same sequence name.
 * The finish event later stops this sequence.
 */
using System;
using UnityEngine;
using JaltaVan;

namespace Champion.NewReplay
{
    public class NewReplayEventOnPlayerDownRecovery : NewReplayEvent
    {
        protected bool isPlayer;
        protected string downAnimName; // 後來才新加的參數，之前的舊回放沒有這個參數

        /// <summary>
        /// This constructor always targets the player side. Only SwapPlayer can move the event to
        /// the NPC sequence.
        /// </summary>
        public NewReplayEventOnPlayerDownRecovery(float fireTime, string downAnimName)
        {
            this.fireTime = fireTime;
            this.downAnimName = downAnimName;
            this.isPlayer = true;
        }

        public NewReplayEventOnPlayerDownRecovery(string[] args)
        {
            try
            {
                this.isPlayer = true; // 不會有 NPC 自己恢復剛站起來的時候的動畫，因為恢復判定是直接由系統判定。只有玩請幫恢復(按壓)的時候會產生而已
                // For replays recorded without the name, args is empty, so the index throws and is
                // caught. downAnimName then stays null, while isPlayer is already true.
                this.downAnimName = args[0]; // 後來才新加的參數，之前的舊回放沒有這個參數
            }
            catch (Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            string sampleSeqName = isPlayer ? SequenceManager.DownRecoverySample_PC : SequenceManager.DownRecoverySample_NPC;
            USSequencer sampleSeq = SequenceManager.instance.GetSequence(sampleSeqName);
            if (sampleSeq == null)
            {
                return;
            }

            USSampleAnimEvent animEvent = sampleSeq.GetComponentInChildren<USSampleAnimEvent>();
            if (animEvent != null)
            {
                animEvent.SetAnimName(downAnimName);
            }

            SequenceManager.instance.Play(sampleSeqName, null, null, 0, 0, PlayMode.StopSameLayer, null);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            // Only downAnimName is written and isPlayer is not stored, so a reloaded event targets
            // the player side again.
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.ON_PLAYER_DOWN_RECOVERY,
                fireTime,
                downAnimName
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        public override void SetPreloadData(PreloadData data)
        {
            base.SetPreloadData(data);
            string name = isPlayer ? SequenceManager.DownRecoverySample_PC : SequenceManager.DownRecoverySample_NPC;
            data.AddSequence(name);
        }
    }
}
