/*
 * Replays a break-time transition sequence between the two boxers and resumes the replay when the
 * sequence ends. Playback syncs the replay clock to fireTime, plays the named sequence with the
 * hitter and the hit boxer while stopping every other sequence, and calls Resume from the
 * completion callback. SetPreloadData registers the name. Swapping players flips the hitter side
 * and the _PC or _NPC tag in the name.
 */
using UnityEngine;
using JaltaVan;

namespace Champion.NewReplay
{
    /// <summary>
    /// 播放轉場的時間軸
    /// </summary>
    public class NewReplayEventPlayBreakTimeSequence : NewReplayEvent
    {
        protected bool isHitterPlayer;
        protected string sequenceName;

        public NewReplayEventPlayBreakTimeSequence(float fireTime, bool isHitterPlayer, string sequenceName)
        {
            this.fireTime = fireTime;
            this.isHitterPlayer = isHitterPlayer;
            this.sequenceName = sequenceName;
        }

        public NewReplayEventPlayBreakTimeSequence(string[] args)
        {
            try
            {
                isHitterPlayer = ArgToBool(args[0]);
                sequenceName = args[1];
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            USSequencer sq = SequenceManager.instance.GetSequence(sequenceName);
            if (sq == null)
            {
                // Resume is also called here, so this event resumes the replay whether or not the
                // sequence exists.
                replayPlayer.Resume();
                return;
            }

            Character hitter = isHitterPlayer ? replayPlayer.player : replayPlayer.enemy;
            Character beHitter = isHitterPlayer ? replayPlayer.enemy : replayPlayer.player;
            NewReplayTime.SyncTime(fireTime);
            SequenceManager.instance.Play(sequenceName, hitter, beHitter, 0f, SequenceManager.DefaultPlaybackRate, PlayMode.StopAll, (seq) =>
            {
                replayPlayer.Resume();
            });
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.PLAY_BREAK_TIME_SEQUENCE,
                fireTime,
                BoolToInt(isHitterPlayer),
                sequenceName
                );
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isHitterPlayer = !isHitterPlayer;
            // Only one direction of swap is applied: "Hit_PC" becomes "Hit_NPC", "Hit_NPC" becomes
            // "Hit_PC", and a name with neither tag is kept. "_NPC" does not contain "_PC", so the
            // check order matters only for a name holding both tags.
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
