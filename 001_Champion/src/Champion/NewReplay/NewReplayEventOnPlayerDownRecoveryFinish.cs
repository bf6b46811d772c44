/*
 * Replays the instant a boxer finishes recovering from a down. It first notifies that boxer's down
 * recovery system. Then, if the PC or NPC down recovery sample sequence is still playing, it stops
 * that sequence after nudging the playback time, as the inline note explains. It closes what the
 * down recovery event started.
 */
using UnityEngine;
using JaltaVan;

namespace Champion.NewReplay
{
    /// <summary>
    /// 拳手 Down 恢復完成瞬間
    /// </summary>
    public class NewReplayEventOnPlayerDownRecoveryFinish : NewReplayEvent
    {
        protected bool isPlayer;

        public NewReplayEventOnPlayerDownRecoveryFinish(float fireTime, bool isPlayer)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
        }

        public NewReplayEventOnPlayerDownRecoveryFinish(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            string sampleSeqName = isPlayer ? SequenceManager.DownRecoverySample_PC : SequenceManager.DownRecoverySample_NPC;
            // The recovery system is told before the sequence is stopped, so it is notified even
            // when no sample sequence is found or playing.
            replayPlayer.characterComponents[character].downRecoverySystem.OnControlRecoveryFinish();

            USSequencer sampleSeq = SequenceManager.instance.GetSequence(sampleSeqName);
            // IsPlaying gates the SetPlaybackTime and Stop calls, which take no sequence name.
            if (sampleSeq != null && sampleSeq.IsPlaying)
            {
                SequenceManager.instance.SetPlaybackTime(0.001f); // 剛恢復時血量可能會被加血，為了避免加血時倒數數字跳動，因此先 SetPlaybackTime(0.001f) 然後再停止。停止不會執行 UnityEvent 的關鍵所在
                SequenceManager.instance.Stop();
            }
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.ON_PLAYER_DOWN_RECOVERY_FINISH,
                fireTime,
                BoolToInt(isPlayer)
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
