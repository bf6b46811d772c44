/*
 * Waits until the chosen character performs one of the listed commands, optionally while in a
 * given attack state, then fires successEvent and finishes. OnEnter clears the character's
 * lastCommand, so only commands issued after entry can match. OnUpdate then tests the condition
 * every frame.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("특정 캐릭터의 커맨드 상태를 체크합니다.")]
    public class CheckCommandState : FsmStateAction
    {
        [RequiredField]
        [Tooltip("성공했을때 호출될 이벤트")]
        public FsmEvent successEvent;
        [RequiredField]
        [Tooltip("체크해야할 캐릭터 타입")]
        public CharacterType characterType;
        [RequiredField]
        [Tooltip("체크할 커맨드 타입")]
        public CommandID[] commandIDs;
        [RequiredField]
        [Tooltip("체크할 공격 타입")]
        public AttackState attackState;

        public override void Reset()
        {
            attackState = AttackState.Invalid;
        }

        public override void OnEnter()
        {
            Character chr = (characterType == CharacterType.Player) ? GameManager.player : GameManager.enemy;
            if (chr != null)
            {
                // Without this reset, a command left over from before the state would satisfy the
                // check on the first frame.
                chr.lastCommand = CommandID.Invalid;
            }
        }

        public override void OnUpdate()
        {
            if (!Application.isPlaying)
                return;

            // Invalid has no character to watch, so the action ends without sending an event.
            if(characterType == CharacterType.Invalid)
            {
                Finish();
                return;
            }

            Character chr = (characterType == CharacterType.Player) ? GameManager.player : GameManager.enemy;
            if (chr != null)
            {
                bool isCondition = false; ;

                // With commands listed, lastCommand must equal a non-Invalid entry, and unless
                // attackState is Invalid the character's attack state must also match. For
                // example, commandIDs {A, B}, lastCommand B and attackState Invalid gives success.
                if(commandIDs != null && commandIDs.Length > 0)
                {
                    foreach (CommandID id in commandIDs)
                    {
                        if (id != CommandID.Invalid && chr.lastCommand == id)
                        {
                            isCondition = true;
                        }
                    }

                    if(isCondition)
                    {
                        if (AttackState.Invalid != attackState && chr.attackState != attackState)
                        {
                            isCondition = false;
                        }
                    }
                }
                else
                {
                    // With no commands listed, only the attack state is tested; if attackState is
                    // also Invalid, the condition can never hold.
                    if (AttackState.Invalid != attackState && chr.attackState == attackState)
                    {
                        isCondition = true;
                    }
                }

                if(isCondition)
                {
                    Fsm.Event(successEvent);
                    Finish();
                }
            }
            else
            {
                // A missing character ends the action without firing successEvent.
                Finish();
            }
        }
    }
}
