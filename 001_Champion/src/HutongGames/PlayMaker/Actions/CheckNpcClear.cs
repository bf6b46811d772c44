/*
 * Reads whether the given arcade NPC is cleared and sends ClearEvent or NoneClearEvent; when the
 * matching event is unset, the action simply finishes instead.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("아케이드 NPC의 클리어상태를 확인합니다.")]
    public class CheckNpcClear : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Npc ID")]
        public FsmInt NpcID;

        [Tooltip("클리어시 이벤트")]
        public FsmEvent ClearEvent;
        [Tooltip("미클리어시 이벤트")]
        public FsmEvent NoneClearEvent;

        public override void OnEnter() 
        {
            bool clear = MonoSingleton<PCDataManager>.instance.IsClearNpc(NpcID.Value);
            if (clear)
            {
                if (ClearEvent != null)
                    Fsm.Event(ClearEvent);
                else
                    Finish();
            }
            else
            {
                if (NoneClearEvent != null)
                    Fsm.Event(NoneClearEvent);
                else
                    Finish();
            }
        }
    }
}
