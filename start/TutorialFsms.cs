// The tutorials' objects and state machines (PlayMaker FSMs saved in the engine's scene and prefabs, not shipped), in
// their plainest form, made of the program's own tutorial actions: the intro tutorial's steps, which the tutorial
// fight's scene hands IntroTutorialManager (its _inGameTutorials), each a step class of the program (JabReviewFlow,
// HookReviewFlow) whose FSM takes only the command it asks for (InputActivation, KeyRestrictions), waits until the
// player has given it twice, the count the step classes name (CheckSingleCommandState, then the step's own
// OnCurrent...Count), and moves on (NextTutorialItem; after the last step IntroTutorialManager finishes the tutorial);
// and the practice tutorials' FSM (the prefabs Tutorial/InGame<N>Tutorial that InGameTutorialMode.ShowTutorial loads),
// which starts the practice bout (TutorialRoundStart).
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace Champion.Start
{
    static class TutorialFsms
    {
        /// <summary>The intro tutorial's manager and its steps, objects of the tutorial fight's scene (under its mode's object).</summary>
        public static void IntroTutorial(GameObject scene)
        {
            var go = new GameObject("IntroTutorialManager");
            go.transform.SetParent(scene.transform, false);
            IntroTutorialManager manager = go.AddComponent<IntroTutorialManager>();
            var steps = new List<TutorialBase>
            {
                Step<JabReviewFlow>(go, "JabReview", CommandID.Jab_L, "OnCurrentJabCount"),
                Step<HookReviewFlow>(go, "HookReview", CommandID.Hook_L, "OnCurrentHookCount"),
            };
            Fsms.Set(manager, "_inGameTutorials", steps);
        }

        /// <summary>A step (off until the manager turns it on): the command it asks for, given twice, then the next step.</summary>
        static T Step<T>(GameObject manager, string name, CommandID command, string countMethod) where T : TutorialBase
        {
            var go = new GameObject(name);
            go.transform.SetParent(manager.transform, false);
            go.SetActive(false);
            Fsm fsm = go.AddComponent<PlayMakerFSM>().Fsm;
            fsm.Name = name;
            const int times = 2;
            for (int i = 1; i <= times; i++)
            {
                FsmState wait = fsm.AddState(command + " " + i);
                if (i == 1)
                    wait.AddAction(new InputActivation { isActive = true })
                        .AddAction(new KeyRestrictions { keyRestrictions = command });
                wait.AddAction(new CheckSingleCommandState
                    {
                        successEvent = FsmEvent.GetFsmEvent("DONE"), characterType = CharacterType.Player, commandID = command, attackState = AttackState.Invalid,
                    })
                    .AddTransition("DONE", "Count " + i);
                fsm.AddState("Count " + i).AddAction(Fsms.Send(null, countMethod, i))
                    .AddTransition("FINISHED", i < times ? command + " " + (i + 1) : "Next");
            }
            fsm.AddState("Next").AddAction(new NextTutorialItem());
            return go.AddComponent<T>();
        }

        /// <summary>A practice tutorial's FSM: it starts the practice bout as a normal round (TutorialRoundStart, not the infinite mode).</summary>
        public static void Practice(PlayMakerFSM component)
        {
            Fsm fsm = component.Fsm;
            fsm.Name = "InGameTutorial";
            fsm.AddState("RoundStart").AddAction(new TutorialRoundStart { isInfiniteMode = false });
        }
    }

    /// <summary>The FSM of a practice tutorial prefab (start/Resources/Tutorial/InGame&lt;N&gt;Tutorial.prefab), made as its copy wakes.</summary>
    public class PracticeTutorialFsm : MonoBehaviour
    {
        void Awake()
        {
            TutorialFsms.Practice(GetComponent<PlayMakerFSM>());
        }
    }
}
