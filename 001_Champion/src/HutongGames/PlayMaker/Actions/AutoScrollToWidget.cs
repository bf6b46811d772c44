/*
 * Asks the tutorial UI to scroll an NGUI scroll view to a named item, then waits until the scroll
 * ends. OnEnter starts the scroll and records whether it began. OnUpdate then polls
 * isAutoScrollEnd, optionally sends a message to the scrolled object, finishes and raises
 * finishEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("NGUI의 ScrollView 에서 특정 오브젝트로 자동 스크롤 시킨다.")]
    public class AutoScrollToWidget : FsmStateAction
    {
        [RequiredField]
        [Tooltip("검색할 타겟 패널 이름")]
        public FsmString targetPanelName;
        [RequiredField]
        [Tooltip("스크롤뷰 이름")]
        public FsmString scrollViewName;
        [RequiredField]
        [Tooltip("스크롤뷰에 위치한 리스트아이템중 검색할 아이템")]
        public FsmString targetItem;
        [Tooltip("스크롤링이 끝났을때 호출하고싶은 SendMessage")]
        public FsmString sendMessage;
        public FsmEvent finishEvent;
        public FsmEvent failureEvent;

        /// <summary>
        /// Set by OnEnter from the scroll request's result; OnUpdate polls for the end of the
        /// scroll only while this is true.
        /// </summary>
        private bool isSuccessed;

        public override void Reset()
        {
            isSuccessed = false;
        }

        public override void OnEnter()
        {
            if (TutorialUI.instance != null)
            {
                isSuccessed = TutorialUI.instance.AutoScrollToWidget(targetPanelName.Value, scrollViewName.Value, targetItem.Value);
                // A failed start finishes the action and sends failureEvent only when failureEvent
                // is assigned.
                if (!isSuccessed && failureEvent != null)
                {
                    Finish();
                    Fsm.Event(failureEvent);
                }
            }
        }

        public override void OnUpdate()
        {
            if (Application.isPlaying && isSuccessed)
            {
                if (TutorialUI.instance != null && TutorialUI.instance.isAutoScrollEnd)
                {
                    if (!string.IsNullOrEmpty(sendMessage.Value) && TutorialUI.instance.autoScrollObject != null)
                    {
                        // DontRequireReceiver means a message name with no matching method on the
                        // object is ignored rather than reported as an error.
                        TutorialUI.instance.autoScrollObject.SendMessage(sendMessage.Value, SendMessageOptions.DontRequireReceiver);
                    }

                    Finish();
                    if (finishEvent != null)
                    {
                        Fsm.Event(finishEvent);
                    }
                }
            }
        }
    }
}
