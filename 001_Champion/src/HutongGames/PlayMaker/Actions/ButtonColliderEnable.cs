/*
 * Copies the FSM string names into a plain array and passes them, with the panel name and the
 * enable-all flag, to TutorialUI.ButtonColliderEnable, then fires finishEvent in the same call.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 버튼을 제외한 모든 콜라이더를 꺼버립니다. 복구안됨.")]
    public class ButtonColliderEnable : FsmStateAction
    {
        [RequiredField]
        [Tooltip("검색할 타겟 패널 이름")]
        public FsmString targetPanelName;
        [RequiredField]
        [Tooltip("Collider를 켜놓을 위젯의 이름들 0개이면 모두  Disable시킴")]
        public FsmString[] ignoreUINames;
        [RequiredField]
        [Tooltip("모든 Collider를 Enable시킬것인지 체크")]
        public FsmBool isAllColliderEnable;
        public FsmEvent finishEvent;

        public override void OnEnter()
        {
            string[] tempStr = null;

            // An empty ignore list gives an empty array, which the tooltip describes as disabling
            // every collider in the panel.
            tempStr = new string[ignoreUINames.Length];
            for (int i=0; i< ignoreUINames.Length; i++)
            {
                tempStr[i] = ignoreUINames[i].Value;
            }

            TutorialUI.instance.ButtonColliderEnable(targetPanelName.Value, tempStr, isAllColliderEnable.Value);
            Fsm.Event(finishEvent);
        }
    }
}
