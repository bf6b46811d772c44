// Stand-in for three of PlayMaker's standard actions (namespace HutongGames.PlayMaker.Actions), which the FSMs saved in
// the engine's scenes use to drive their objects: SendMessage (calls a method on a game object, the FSM's own when
// the target is empty), SetStringValue (copies a text into a variable) and Wait (sends an event, FINISHED when none
// is named, after a time).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // The method and its one parameter (none when Parameter is null).
    public class FunctionCall
    {
        public string FunctionName = "";
        public object Parameter;
    }

    public class SendMessage : FsmStateAction
    {
        public FsmGameObject gameObject;
        public FunctionCall functionCall = new FunctionCall();
        public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;

        public override void OnEnter()
        {
            GameObject go = gameObject == null || gameObject.IsNone || gameObject.Value == null ? Owner : gameObject.Value;
            if (go != null)
                go.SendMessage(functionCall.FunctionName, functionCall.Parameter, options);
            Finish();
        }
    }

    public class Wait : FsmStateAction
    {
        public FsmFloat time;
        public FsmEvent finishEvent;
        private float startTime;

        public override void OnEnter()
        {
            startTime = Time.time;
            if (time.Value <= 0f) Done();
        }

        public override void OnUpdate()
        {
            if (Time.time - startTime >= time.Value) Done();
        }

        private void Done()
        {
            Finish();
            if (finishEvent != null) Fsm.Event(finishEvent);
        }
    }

    public class SetStringValue : FsmStateAction
    {
        public FsmString stringVariable;
        public FsmString stringValue;

        public override void OnEnter()
        {
            stringVariable.Value = stringValue.Value;
            Finish();
        }
    }
}
