/*
 * Polls the tutorial UI in play mode and, once its restrictions count reaches zero, sends
 * successEvent and finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("제한된 UI가 클릭되었는지 체크한다.")]
    public class CheckRestrictionRelease : FsmStateAction
    {
        [RequiredField]
        [Tooltip("성공했을때 호출될 이벤트")]
        public FsmEvent successEvent;

        public override void OnUpdate()
        {
            if (!Application.isPlaying)
                return;

            if(TutorialUI.instance.restrictionsCount == 0)
            {
                Fsm.Event(successEvent);
                Finish();
            }
        }
    }
}
