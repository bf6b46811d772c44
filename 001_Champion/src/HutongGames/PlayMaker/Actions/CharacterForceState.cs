/*
 * Copies four force settings into the player or the enemy character on entry, so a tutorial can
 * force block breaks, clinches, mega punches and groggy states. Nothing is undone on exit. As the
 * tooltips say, a later state has to release these settings. Reset starts all four at Invalid.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("캐릭터의 특정상태를 강제합니다. ")]
    public class CharacterForceState : FsmStateAction
    {
        [RequiredField]
        [Tooltip("체크해야할 캐릭터 타입")]
        public CharacterType attackerType;
        [Tooltip("블럭 브레이크를 발생여부를 강제합니다. 적용 후, 해제 필요")]
        public ForceState blockBreakState;
        [Tooltip("클린치 발생여부를 강제합니다. 활성화는 1회만, 비활성화는 해제 필요")]
        public ForceState clinchState;
        [Tooltip("메가펀치의 발생여부를 강제합니다. 활성화는 1회만, 비활성화는 해제 필요")]
        public ForceState megaPunchState;
        [Tooltip("그로기의 발생여부를 강제합니다. 활성화는 1회만, 비활성화는 해제 필요")]
        public ForceState groggyState;

        public override void Reset()
        {
            blockBreakState = ForceState.Invalid;
            clinchState = ForceState.Invalid;
            megaPunchState = ForceState.Invalid;
            groggyState = ForceState.Invalid;
        }

        public override void OnEnter()
        {
            // Any attacker type other than Player or Enemy leaves both characters unchanged.
            switch (attackerType)
            {
                case CharacterType.Player:
                    GameManager.player.blockBreakState  = blockBreakState;
                    GameManager.player.clinchState = clinchState;
                    GameManager.player.megaPunchState = megaPunchState;
                    GameManager.player.groggyForceState = groggyState;
                    break;
                case CharacterType.Enemy:
                    GameManager.enemy.blockBreakState = blockBreakState;
                    GameManager.enemy.clinchState = clinchState;
                    GameManager.enemy.megaPunchState = megaPunchState;
                    GameManager.enemy.groggyForceState = groggyState;
                    break;
            }
        }
    }
}
