/*
 * Polls in play mode until the popup manager has a current popup and its showing flag is false,
 * then finishes and fires finishEvent; nothing happens while the manager is unavailable.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("팝업이 떴는지 체크한다.")]
    public class CheckShowPopup : FsmStateAction
    {
        [RequiredField]
        [Tooltip("팝업이 떴으면 호출될 이벤트")]
        public FsmEvent finishEvent;

        public override void OnUpdate()
        {
            if (Application.isPlaying && MonoSingleton<UIPopupManager>.available)
            {
                if (MonoSingleton<UIPopupManager>.instance.CurPopup != null && !MonoSingleton<UIPopupManager>.instance.showing)
                {
                    Finish();
                    Fsm.Event(finishEvent);
                }
            }
        }
    }
}
