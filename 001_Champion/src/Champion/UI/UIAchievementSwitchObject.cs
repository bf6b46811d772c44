/*
 * Shows or hides its own GameObject depending on whether a set of achievements has been rewarded,
 * and checks this each time the object is enabled. IsCompleted combines the AchievementManager
 * rewarded flags with And or Or. Refresh inverts that result in Hide mode and passes it to
 * SetActive. When the UIPanelManager reports a panel exit, ResetObject turns the object back on.
 * During that call isDoingReset makes OnEnable skip Refresh, so the object stays visible until its
 * next enable evaluates it again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Champion.UI
{
    public class UIAchievementSwitchObject : MonoBehaviour
    {
        [SerializeField]
        private ShowHide showHide = ShowHide.Hide;

        [SerializeField]
        private AndOr andOr;

        [SerializeField]
        private List<int> achievements;

        /// <summary>
        /// Set only while ResetObject runs. SetActive(true) on an inactive object calls OnEnable
        /// inside that call, and this flag lets OnEnable tell that the enable came from a reset.
        /// </summary>
        private bool isDoingReset = false;

        public enum ShowHide { Show, Hide }

        public enum AndOr { And, Or }

        void Awake()
        {
            // The handler is added only when the manager exists at Awake. OnDestroy removes it
            // under the same check.
            if (MonoSingleton<UIPanelManager>.available)
            {
                MonoSingleton<UIPanelManager>.instance.onExit += OnExitPanel;
            }
        }

        void OnEnable()
        {
            // onExit 콜백을 받은 직후 set active를 부르는 경우를 막는다.
            if (isDoingReset)
            {
                return;
            }

            Refresh();
        }

        void OnDestroy()
        {
            if (MonoSingleton<UIPanelManager>.available)
            {
                MonoSingleton<UIPanelManager>.instance.onExit -= OnExitPanel;
            }
        }

        void Refresh()
        {
            bool show = IsCompleted();

            // Show 타입일 경우애만 show 상태를 판단합니다.
            // Hide 타입의 경우 무조건 반대가 된다.
            if (showHide == ShowHide.Hide)
            {
                show = !show;
            }

            gameObject.SetActive(show);
        }

        public bool IsCompleted()
        {
            // 전체 도전과제의 컴플리트 유무를 체크한다.
            bool isComplete = false;

            // and 타입일 경우 모조건 true 를 넣어준다.
            if (andOr == AndOr.And)
            {
                isComplete = true;
            }
            // or 타입일 경우 unlocked 개체 유무를 판단해 show 상태를 지정해주어야 한다.
            else if (andOr == AndOr.Or)
            {
                isComplete = false;
            }

            // The loop stops at the first achievement that decides the result. Example with And
            // and ids [3, 7] where only 3 is rewarded: the result starts true, 3 passes, and 7
            // sets it to false. An empty list gives true for And and false for Or.
            for (int i = 0; i < achievements.Count; i++)
            {
                bool rewarded = MonoSingleton<AchievementManager>.instance.IsRewarded(achievements[i]);

                // and인 경우
                if (!rewarded && andOr == AndOr.And)
                {
                    isComplete = false;
                    break;
                }

                if (rewarded && andOr == AndOr.Or)
                {
                    isComplete = true;
                    break;
                }
            }

            return isComplete;
        }

        void OnExitPanel(UIPanelActivity panel)
        {
            ResetObject();
        }

        void ResetObject()
        {
            isDoingReset = true;
            gameObject.SetActive(true);
            isDoingReset = false;
        }
    }
}
