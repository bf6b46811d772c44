/*
 * Branches a PlayMaker state on a bool variable each time an attack result changes. While the
 * state is active, the action is registered with the event delegate manager for
 * ChangeAttackResult. OnChangeAttackResult filters by characterType and then sends isTrue or
 * isFalse according to boolVariable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
    [Tooltip("공격결과에 대한 루틴처리")]
    public class AttackResultBoolTest : FsmStateAction, IChangeAttackResultEvent
    {
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The Bool variable to test.")]
		public FsmBool boolVariable;
		
		[Tooltip("Event to send if the Bool variable is True.")]
		public FsmEvent isTrue;
		
		[Tooltip("Event to send if the Bool variable is False.")]
		public FsmEvent isFalse;

		[Tooltip("Check Character Type")]
		public CharacterType characterType;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
		
		public override void Reset()
		{
			boolVariable = null;
			isTrue = null;
			isFalse = null;
			everyFrame = true;
		}

        public override void OnEnter()
        {
            base.OnEnter();

            // Registration lasts only while the state is active; OnExit detaches the same
            // listener, so later attack results do not send events into a state that has been
            // left.
            MonoSingleton<EventDelegateManager>.instance.AddListener(EventExecuteID.ChangeAttackResult, this);
        }

        public override void OnExit()
        {
            base.OnExit();

            MonoSingleton<EventDelegateManager>.instance.DetachListener(EventExecuteID.ChangeAttackResult, this);
        }
        
        public void OnChangeAttackResult(bool isPlayer)
        {
            // Player reacts only to player results, Enemy only to enemy results, and Invalid to
            // both; for example, isPlayer false with Player selected sends nothing.
            switch (characterType)
            {
                case CharacterType.Player:
                    if (isPlayer)
                        Fsm.Event(boolVariable.Value ? isTrue : isFalse);
                    break;
                case CharacterType.Enemy:
                    if (!isPlayer)
                        Fsm.Event(boolVariable.Value ? isTrue : isFalse);
                    break;
                case CharacterType.Invalid:
                    Fsm.Event(boolVariable.Value ? isTrue : isFalse);
                    break;
            }
        }
    }
}
