/*
 * Checks one achievement on entry and sends one of three events: rewarded is tested first, then
 * completable, and otherwise not complete. When not playing, or when no achievement manager is
 * available, it sends nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 업적의 진행상태를 파악합니다.")]
    public class CheckAchievement : FsmStateAction
    {
        [RequiredField]
        [Tooltip("검사할 업적 보상 ID")]
        public FsmInt achievementID;

        [Tooltip("완료되지 않은 업적")]
        public FsmEvent notCompleteEvent;
        [Tooltip("완료된 업적")]
        public FsmEvent completeEvent;
        [Tooltip("보상을 지급받은 업적")]
        public FsmEvent rewardedEvent;

        public override void OnEnter()
        {
            if (Application.isPlaying && MonoSingleton<AchievementManager>.available)
            {
                // Rewarded is checked first, so rewardedEvent wins over completeEvent when both
                // tests would hold.
                if (MonoSingleton<AchievementManager>.instance.IsRewarded(achievementID.Value))
                {
                    Fsm.Event(rewardedEvent);
                    return;
                }

                if (MonoSingleton<AchievementManager>.instance.CanComplete(achievementID.Value))
                {
                    Fsm.Event(completeEvent);
                    return;
                }

                Fsm.Event(notCompleteEvent);
            }
        }
    }
}
