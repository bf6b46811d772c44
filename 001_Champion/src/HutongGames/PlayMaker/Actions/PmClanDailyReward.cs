/*
 * On entering its FSM state, broadcasts "OnEndDailyReward" to the UI panel manager's current
 * panel, then ends the action.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension"), Tooltip("일일 상자 연출을 보여 준다.")]
    public class PmClanDailyReward : FsmStateAction
    {
        public override void OnEnter()
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnEndDailyReward");
            // Finishing right away means the state does not wait on how the panel handles the
            // broadcast.
            Finish();
        }
    }
}
