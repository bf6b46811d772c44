/*
 * Each frame, compares the chosen character's remaining DP as a whole percentage with rateValue
 * and sends successEvent when the percentage is at or below it.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("남은 DP량을 체크한다. (비율)")]
    public class CheckRemainDPRate : FsmStateAction
    {
        [RequiredField]
        [Tooltip("검사할 캐릭터 타입")]
        public CharacterType characterType;
        [RequiredField]
        [Tooltip("남은량(%)")]
        public FsmInt rateValue;
        [RequiredField]
        [Tooltip("조건 만족시 호출될 이벤트")]
        public FsmEvent successEvent;

        public override void OnUpdate()
        {
            switch(characterType)
            {
                case CharacterType.Player:
                    // normalizeDP is scaled to a percentage and rounded up, so 0.301 becomes 31,
                    // which passes a threshold of 31 but not 30. Character types other than Player
                    // and Enemy never send the event.
                    if(Mathf.CeilToInt(GameManager.player.normalizeDP * 100f) <= rateValue.Value)
                    {
                        Fsm.Event(successEvent);
                    }
                    break;
                case CharacterType.Enemy:
                    if (Mathf.CeilToInt(GameManager.enemy.normalizeDP * 100f) <= rateValue.Value)
                    {
                        Fsm.Event(successEvent);
                    }
                    break; 
            }
        }
    }
}
