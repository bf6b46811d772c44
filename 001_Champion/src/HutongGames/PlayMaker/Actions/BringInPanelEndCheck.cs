/*
 * Waits each frame until a named panel is active and the panel manager is no longer bringing a
 * panel in, then finishes and fires finishEvent. Outside play mode it finishes and fires the event
 * at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 UI패널이 활성화되었는지 체크한다.")]
    public class BringInPanelEndCheck : FsmStateAction
    {
        [RequiredField]
        [Tooltip("검사할 패널 이름")]
        public FsmString panelName;

        [RequiredField]
        [Tooltip("검사할 패널이 활성화되었다면 호출될 이벤트")]
        public FsmEvent finishEvent;

        public override void OnUpdate()
        {
            if (!Application.isPlaying)
            {
                Finish();
                Fsm.Event(finishEvent);
                return;
            }

            if (MonoSingleton<UIPanelManager>.instance.IsPanelActive(panelName.Value))
            {
				// An active panel alone is not enough; the bring-in transition must also be over
				// before the event fires.
				if (!MonoSingleton<UIPanelManager>.instance.isBringing)
				{
					Finish();
					Fsm.Event(finishEvent);
				}
            }
        }   
    }
}
