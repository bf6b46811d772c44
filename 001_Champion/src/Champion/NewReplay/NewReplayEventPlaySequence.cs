/*
 * Replays a sequence played between the hitter and the hit boxer, either holding the replay until
 * it finishes or joining it part-way through. With resume set, the clock is synced to fireTime and
 * Resume runs when the sequence completes. Without it, the sequence is started and fast-forwarded
 * to the current replay time. NeedReplace matches an earlier identical sequence event, and
 * SwapPlayer flips the hitter side and the _PC or _NPC tag as the break-time event does.
 */
using UnityEngine;
using JaltaVan;

namespace Champion.NewReplay
{
    /// <summary>
    /// 播放分數更新的時間軸
    /// </summary>
    public class NewReplayEventPlaySequence : NewReplayEvent
    {
        protected bool isHitterPlayer;
        protected string sequenceName;
        /// <summary>
        /// Public, unlike the other fields. It is written to the record as 0 or 1.
        /// </summary>
        public bool resume; // 回放後是否恢復 Pause()

        public NewReplayEventPlaySequence(float fireTime, bool isHitterPlayer, string sequenceName, bool resume)
        {
            this.fireTime = fireTime;
            this.isHitterPlayer = isHitterPlayer;
            this.sequenceName = sequenceName;
            this.resume = resume;
        }

        public NewReplayEventPlaySequence(string[] args)
        {
            try
            {
                isHitterPlayer = ArgToBool(args[0]);
                sequenceName = args[1];
                resume = ArgToBool(args[2]);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            USSequencer sq = SequenceManager.instance.GetSequence(sequenceName);
            if (sq == null)
            {
                // A missing sequence calls Resume only when resume is set, the same case in which
                // the completion callback would have called it.
                if (resume)
                {
                    replayPlayer.Resume();
                }
                return;
            }

            Character hitter = isHitterPlayer ? replayPlayer.player : replayPlayer.enemy;
            Character beHitter = isHitterPlayer ? replayPlayer.enemy : replayPlayer.player;

            if (resume)
            {
                NewReplayTime.SyncTime(fireTime);
                SequenceManager.instance.Play(sequenceName, hitter, beHitter, (seq) =>
                {
                    replayPlayer.Resume();
                });
            }
            else
            {
                SequenceManager.instance.Play(sequenceName, hitter, beHitter);
                // dt is how far the replay clock is past fireTime. For example, fireTime 12.0 and
                // totalTime 12.25 advance the sequence by 0.25, while a dt of 0 or less leaves it
                // at its start.
                float dt = NewReplayTime.totalTime - fireTime;
                USSequencer sqr=SequenceManager.instance.GetSequence(sequenceName);
                if (sqr != null && dt > 0) { sqr.UpdateSequencer(dt); }
            }
        }

        public override bool NeedReplace(NewReplayEvent prev)
        {
            // 如果前一個事件也是時間軸，且觸發時間和時間軸種類都一樣，則只要重複播放的最後一個時間軸事件，其他都不需要
            if (prev is NewReplayEventPlaySequence)
            {
                NewReplayEventPlaySequence prevSq = prev as NewReplayEventPlaySequence;
                // The floats are compared exactly, so events recorded at slightly different times
                // do not match.
                if (this.fireTime == prevSq.fireTime && isHitterPlayer == prevSq.isHitterPlayer && sequenceName == prevSq.sequenceName)
                {
                    return true;
                }
            }

            return base.NeedReplace(prev);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.PLAY_SEQUENCE,
                fireTime,
                BoolToInt(isHitterPlayer),
                sequenceName,
                BoolToInt(resume)
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isHitterPlayer = !isHitterPlayer;
            // This is the same tag swap as in the break-time event: either "_PC" or "_NPC" is
            // replaced, at every place it occurs.
            if (sequenceName.Contains("_PC"))
            {
                sequenceName = sequenceName.Replace("_PC", "_NPC");
            }
            else if (sequenceName.Contains("_NPC"))
            {
                sequenceName = sequenceName.Replace("_NPC", "_PC");
            }
        }

        public override void SetPreloadData(PreloadData data)
        {
            base.SetPreloadData(data);
            data.AddSequence(sequenceName);
        }
    }
}
