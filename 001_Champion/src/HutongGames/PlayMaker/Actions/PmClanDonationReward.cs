/*
 * On entering its FSM state, broadcasts "OnEndHappyReward" to the UI panel manager's current
 * panel, then ends the action.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension"), Tooltip("현재 클랜을 체크한다.")]
    public class PmClanDonationReward : FsmStateAction
    {
        public override void OnEnter()
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnEndHappyReward");
            // Finishing right away means the state does not wait on how the panel handles the
            // broadcast.
            Finish();
        }
    }
}
