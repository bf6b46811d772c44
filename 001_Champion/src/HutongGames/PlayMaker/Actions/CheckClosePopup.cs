/*
 * Polls each frame in play mode until the popup manager reports no current popup, then finishes
 * and fires finishEvent; nothing happens while the manager is unavailable.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("팝업이 제거됐는지를 체크")]
    public class CheckClosePopup : FsmStateAction
    {
        [RequiredField]
        [Tooltip("팝업이 제거됐으면, 호출될 이벤트")]
        public FsmEvent finishEvent;

        public override void OnUpdate()
        {
            if (Application.isPlaying && MonoSingleton<UIPopupManager>.available)
            {
                if(MonoSingleton<UIPopupManager>.instance.CurPopup == null)
                {
                    Finish();
                    Fsm.Event(finishEvent);
                }
            }
        }
    }
}
