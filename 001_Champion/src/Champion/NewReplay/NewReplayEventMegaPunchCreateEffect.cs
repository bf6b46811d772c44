/*
 * Replays creating a named effect prefab on a boxer's Mega Punch handler. Playback hands the
 * prefab name to that boxer's megaPunchHandler. SetPreloadData registers the same name in the
 * preload data. The destroy event later calls DestroyEffects on the same handler.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>
    /// 顯示 MegaPunch 周圍光圈 Prefab
    /// </summary>
    public class NewReplayEventMegaPunchCreateEffect : NewReplayEvent
    {
        protected bool isPlayer;
        protected string prefabName;

        public NewReplayEventMegaPunchCreateEffect(float fireTime, bool isPlayer, string prefabName)
        {
            this.fireTime = fireTime;
            this.isPlayer = isPlayer;
            this.prefabName = prefabName;
        }

        public NewReplayEventMegaPunchCreateEffect(string[] args)
        {
            try
            {
                this.isPlayer = ArgToBool(args[0]);
                // The prefab name is taken as it is. If args has only one entry, prefabName stays
                // null.
                this.prefabName = args[1];
            }
            catch (System.Exception) { }
        }

        public override void Play(NewReplayPlayer replayPlayer)
        {
            Character character = isPlayer ? replayPlayer.player : replayPlayer.enemy;
            NewReplayMegaPunchHandler handler = replayPlayer.characterComponents[character].megaPunchHandler;
            handler.CreateEffect(prefabName);
        }

        public override Evdebex.NewReplay.NewReplayRecordEvent ToRecord()
        {
            return new Evdebex.NewReplay.NewReplayRecordEvent(
                Evdebex.NewReplay.NewReplayRecordEvent.Event.MEGA_PUNCH_CREATE_EFFECT,
                fireTime,
                BoolToInt(isPlayer),
                prefabName
                );
        }

        public override void SetPreloadData(PreloadData data)
        {
            base.SetPreloadData(data);
            // SwapPlayer does not change prefabName, so the preloaded effect is the same whichever
            // boxer the event targets.
            data.AddEffect(prefabName);
        }

        public override void SwapPlayer()
        {
            base.SwapPlayer();
            isPlayer = !isPlayer;
        }
    }
}
