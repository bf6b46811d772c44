/*
 * A PlayMaker action that reads the current popup data from HealthClubManager and fires one of
 * three events. It fires repair when durability is 0, install and grade-up when goods_level is 0,
 * and max otherwise. With no popup data it finishes without firing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Animation)]
    [Tooltip("Sends Events based on the comparison of 2 Integers.")]
    public class KhariAnimationCheck : FsmStateAction
    {
        [Tooltip("설치과 등급업이 되는 상황")]
        public FsmEvent installAndGradeUpState;

        [Tooltip("맥스인 상황")]
        public FsmEvent maxState;

        [Tooltip("굿즈를 고쳐야 되는 상황")]
        public FsmEvent repairState;


        /// <summary>
        /// Clears the event slots so a newly added action starts with none assigned.
        /// </summary>
        public override void Reset()
        {
            installAndGradeUpState = null;
            maxState = null;
            repairState = null;
        }

        public override void OnEnter()
        {
            var hakari = MonoSingleton<global::HealthClubManager>.instance.curPopupData;
            if (hakari != null)
            {
                // Durability is checked first, so broken goods go to repair even when goods_level
                // is also 0.
                if (hakari.durability == 0)
                {
                    Fsm.Event(repairState);
                }
                else if (hakari.goods_level == 0)
                {
                    Fsm.Event(installAndGradeUpState);
                }
                else
                {
                    Fsm.Event(maxState);
                }

                hakari = null;
            }
            else
            {
                Finish();
            }
        }
    }
}
