/*
 * Replays turning the repeating groggy animation on or off for one fighter. Enabling adds an
 * on-finished callback to the fighter's AnimationHelper that plays "Groggy" each time the callback
 * fires. Disabling removes that callback under the same key. SetPreloadData adds "Groggy" to the
 * preload data for this event.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventSetGroggyAnimation : NewReplayEvent
    {
        /// <summary>
        /// One shared key, so the disable branch removes exactly the callback that the enable
        /// branch added.
        /// </summary>
        protected const string CALLBACK_KEY = "NewReplayEventSetGroggyAnimation";
        
        protected bool isPlayer;
        protected bool enable;

        public NewReplayEventSetGroggyAnimation(float fireTime, bool isPlayer, bool enable)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.enable = enable;
        }

        public NewReplayEventSetGroggyAnimation(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                enable = ArgToBool(args[1]);
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            var helper = character.GetComponent<AnimationHelper>();
            if (enable) {
                // The delegate captures this helper. Groggy keeps being played on this fighter
                // until the callback is removed under CALLBACK_KEY.
                helper.AddOnFinishedCallback(CALLBACK_KEY, delegate(string name) {
                    helper.Play("Groggy", false);
                });
            } else {
                helper.RemoveOnFinishedCallback(CALLBACK_KEY);
            }
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.SetGroggyAnimation, fireTime, BoolToInt(isPlayer), BoolToInt(enable));
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        public override void SetPreloadData(PreloadData data)
        {
            base.SetPreloadData(data);
            data.AddAnimation("Groggy");
        }
    }
}
