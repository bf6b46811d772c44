/*
 * Replays a sponsor effect on one fighter's buff system. isPlayer chooses whose components are
 * used, and isSelf and effectName are passed on to buffSystem.ShowSponsorEffect. SetPreloadData
 * adds effectName to the preload data. The record stores both flags as ints and then the name.
 */
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayEventShowSponsorEffect : NewReplayEvent
    {
        protected bool isPlayer;
        protected bool isSelf;
        protected string effectName;

        public NewReplayEventShowSponsorEffect(float fireTime, bool isPlayer, bool isSelf, string effectName)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.isSelf = isSelf;
            this.effectName = effectName;
        }

        public NewReplayEventShowSponsorEffect(string[] args)
        {
            try {
                isPlayer = ArgToBool(args[0]);
                isSelf = ArgToBool(args[1]);
                effectName = args[2];
            } catch (System.Exception) {
            }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            var character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            replayPlayer.characterComponents[character].buffSystem.ShowSponsorEffect(isSelf, effectName);
        }

        public override NewReplayRecordEvent ToRecord()
        {
            return new NewReplayRecordEvent((int)NewReplayEventType.ShowSponsorEffect, fireTime, 
                BoolToInt(isPlayer), BoolToInt(isSelf), effectName);
        }

        public override void SwapPlayer()
        {
            // Only the side is flipped. isSelf stays as it is, because it goes to whichever
            // fighter's own buff system is chosen.
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }

        public override void SetPreloadData(PreloadData data)
        {
            base.SetPreloadData(data);
            data.AddEffect(effectName);
        }
    }
}
