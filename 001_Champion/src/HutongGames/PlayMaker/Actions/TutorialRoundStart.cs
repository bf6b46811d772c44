/*
 * PlayMaker FSM action that, on entering its state, starts the round of the running in-game
 * tutorial mode, passing the isInfiniteMode flag to choose an infinite-mode start or a normal
 * round start.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("일반 게임모드로 전환합니다.")]
    public class TutorialRoundStart : FsmStateAction
    {
        [RequiredField]
        [Tooltip("무한대전으로 할것인지 체크")]
        public FsmBool isInfiniteMode;

        /// <summary>
        /// Nothing happens unless the mode manager exists and the current mode's id is
        /// InGameTutorialMode; the as-cast and null check guard the GameStart call as well.
        /// </summary>
        public override void OnEnter()
        {
            if (GameModeManager.available == true)
            {
                if (GameModeManager.instance.curGameMode.ModeId == GameType.InGameTutorialMode)
                {
                    InGameTutorialMode mode = GameModeManager.instance.curGameMode as InGameTutorialMode;
                    if (mode != null)
                    {
                        mode.GameStart(isInfiniteMode.Value);
                    }
                }
            }
        }
    }
}
