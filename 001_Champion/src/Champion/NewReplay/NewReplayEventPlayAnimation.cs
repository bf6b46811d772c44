/*
 * Replays an animation clip on one boxer with a recorded speed and blend time, and can hold the
 * replay until the clip finishes. For a Recover clip, playback first stops the down recovery
 * sample sequence. It then plays the clip through the boxer's AnimationHelper and tells the
 * Character its current animation. When resume is set, it stores the replay player and resumes it
 * from the helper's onFinished callback. SetPreloadData registers the clip name.
 */
using UnityEngine;
using JaltaVan;

namespace Champion.NewReplay
{
    /// <summary>
    /// 播放角色身上的動畫
    /// </summary>
    public class NewReplayEventPlayAnimation : NewReplayEvent
    {
        protected bool isPlayer;
        protected string animName;
        protected float animSpeed;
        protected float blendTime;
        protected bool resume; // 回放後是否恢復 Pause()

        //記下轉換回放時在實做裡面建立的共享變數，讓動畫結束後知道是執行哪種回放(合成/一般檢視)的 Resume()
        private NewReplayPlayer replayPlayer;

        public NewReplayEventPlayAnimation(float fireTime, bool isPlayer, string animName, float animSpeed, float blendTime, bool resume)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.animName = animName;
            this.animSpeed = animSpeed;
            this.blendTime = blendTime;
            this.resume = resume;
        }

        public NewReplayEventPlayAnimation(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                this.animName = args[1];
                float.TryParse(args[2], out this.animSpeed);
                float.TryParse(args[3], out this.blendTime);
                this.resume = ArgToBool(args[4]);
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;

            // This is an exact, case-sensitive match on the clip name; any other name skips the
            // step.
            if (animName == "Recover")
            {
                // 為了拳手恢復站起來的動畫正確，需要先將恢復時間軸關掉
                string seqName = isPlayer ? SequenceManager.DownRecoverySample_PC : SequenceManager.DownRecoverySample_NPC;
                USSequencer seq = SequenceManager.instance.GetSequence(seqName);
                if (seq != null && seq.IsPlaying)
                {
                    SequenceManager.instance.Stop(seq.tag);
                }
            }

            // 播放動畫
            AnimationHelper animHelper = character.GetComponent<AnimationHelper>();
            if (resume)
            {
                this.replayPlayer = replayPlayer;
                // Subscribed before the clip starts. The handler removes itself when it runs, so
                // each Play with resume adds one subscription.
                animHelper.onFinished += OnAnimFinish;
            }
            animHelper.SetSpeed(animName, animSpeed);
            animHelper.Play(animName, blendTime, false);
            character.InvalidateCurrentAnimation(animName);
        }

        /// <summary>
        /// Runs on the first onFinished raised by this boxer's helper, whatever clip name it
        /// passes. It then resumes the stored replay player and drops the reference.
        /// </summary>
        private void OnAnimFinish(string name)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            AnimationHelper animHelper = character.GetComponent<AnimationHelper>();
            animHelper.onFinished -= OnAnimFinish;
            replayPlayer.Resume();
            replayPlayer = null;
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.PLAY_ANIMATION,
                fireTime,
                BoolToInt(isPlayer),
                animName,
                animSpeed,
                blendTime,
                BoolToInt(resume)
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
            data.AddAnimation(animName);
        }
    }
}
