/*
 * Shows how far one sponsor grade's unlock achievement has progressed, as a count label and a
 * progress bar, and can animate newly earned progress as an IPlayable. Set stores the sponsor and
 * grade, picks the style (Locked when the previous grade is still locked, otherwise Progressing)
 * and computes the counts. New counts reported by the sponsor notification are left off the bar,
 * so Play can tween from the current count to current plus new, taking longer for more new items.
 * The finished callback fires once, whether the tween completes, there is nothing to animate, or
 * Play throws.
 */
using DG.Tweening;
using Evdebex.Achievement;
using Evdebex.Vip;
using UnityEngine;

namespace Champion.UI.Sponsor
{
    /// <summary>
    /// 스폰서 달성도가 표시되는 UI
    /// </summary>
    public class UISponsorProgress : MonoBehaviour, IPlayable
    {
        [SerializeField]
        UIWidgetStyleController style;
        [SerializeField]
        UILabelHelper labelProgress;
        [SerializeField]
        UIProgressBar barProgress;
        [SerializeField]
        float duration = 0.1f;

        [SerializeField]
        string scoringAudioName;

        /// <summary>
        /// Status names are passed to style.Select as strings, so renaming a member changes the
        /// style key it selects.
        /// </summary>
        enum ProgressStatus
        {
            Invalid,
            Locked,
            Progressing,
        }

        VipInfo sponsorInfo;
        VipGradeType grade;
        
        /// <summary>
        /// Reports the number of new items, so a container treats zero as nothing to play.
        /// </summary>
        int IPlayable.Count { get { return numNew; } }
        PlayableCallback onFinished;

        int numCurrent;
        int numTotal;
        int numNew;

        float fromValue;
        float toValue;

        public void Set(VipInfo sponsorInfo, VipGradeType grade)
        {
            this.sponsorInfo = sponsorInfo;
            this.grade = grade;

            UpdateStyle();
            UpdateProgress();
        }

        /// <summary>
        /// 스타일을 갱신한다.
        /// </summary>
        void UpdateStyle()
        {
            if (style == null)
                return;

            // 기본 상태는 진행 중이라고 판단한다.
            ProgressStatus progressStatus = ProgressStatus.Progressing;

            // Enum arithmetic gives the previous grade; when the result is not above zero, the
            // check is skipped and the lowest grade always shows as progressing.
            var gradeToUnlock = grade - 1;
            if (gradeToUnlock > 0 && sponsorInfo.IsUnlock(gradeToUnlock) == false)
            {
                progressStatus = ProgressStatus.Locked;
            }

            style.Select(progressStatus.ToString());
        }

        /// <summary>
        /// 달성도를 갱신한다.
        /// </summary>
        void UpdateProgress()
        {
            // 바 프로그레스 설정
            float value = 0;

            // Counts are reset on every Set, so stale values from a previous grade cannot leak
            // into Play.
            numCurrent = 0;
            numTotal = 0;
            numNew = 0;

            // 전체 퀘스트 완료 개수를 파악한다.
            var optionData = sponsorInfo.data.GetOptionData(grade);
            var achievCollectionData = AchievementManager.GetCollectionData(optionData.unlockId);
            if (achievCollectionData != null && achievCollectionData.CollectList != null)
            {
                numTotal = achievCollectionData.CollectList.Count;
            }

            // An unlocked grade shows a full bar and keeps numNew at 0, so Play has nothing to
            // animate.
            if (sponsorInfo.IsUnlock(grade))
            {
                numCurrent = numTotal;
                value = 1f;
            }
            else
            {
                // 업적을 조회해 현재 수행한 업적 개수를 가져온다.
                Achievement achievement = MonoSingleton<AchievementManager>.instance.GetAchievement(optionData.unlockId);
                if (achievement != null)
                {
                    numNew = Champion.Game.NotificationExtension.Sponsor.GetNewCount(sponsorInfo.Vip_ID, grade);
                    // New items are held back from the bar: currentCount 7, new 2 and total 10
                    // give numCurrent 5 and a bar at 0.5, and Play later tweens it to (5+2)/10 =
                    // 0.7.
                    numCurrent = Mathf.Clamp(achievement.currentCount - numNew, 0, numTotal);

                    // Guards against dividing by zero when the collection list is empty or
                    // missing.
                    if (numTotal > 0)
                        value = Mathf.Clamp01(numCurrent / (float)numTotal);
                }
            }

            if (barProgress != null)
            {
                barProgress.value = value;
                UpdateProgressText();
            }
        }

        void IPlayable.Play(PlayableCallback finished)
        {
            try
            {
                onFinished = finished;

                fromValue = barProgress.value;
                // The target counts the new items again, so it matches the bar value before the
                // new items were held back.
                toValue = Mathf.Clamp01((float)(numCurrent + numNew) / (float)numTotal);

                if (fromValue == toValue)
                {
                    OnScoringFinished();
                }
                else
                {
                    // 스코어링 시간을 계산한다.
                    var totalDuration = (float)numNew * duration;

                    Tweener tweener = DOVirtual.Float(fromValue, toValue, totalDuration, OnScoringUpdate);
                    tweener.OnComplete(new TweenCallback(OnScoringFinished));

                    // 사운드
                    if (!string.IsNullOrEmpty(scoringAudioName))
                    {
                        AudioController.Play(scoringAudioName);
                    }
                }
            }
            catch
            {
                // Any exception, such as a missing bar reference, still reports finished, so the
                // container waiting on this callback is not left waiting.
                OnScoringFinished();
            }
        }

        void OnScoringUpdate(float p)
        {
            if (barProgress != null)
            {
                barProgress.value = p;

                // UI 갱신
                int current = Mathf.FloorToInt(numTotal * barProgress.value);
                if (numCurrent != current)
                {
                    numCurrent = current;
                    UpdateProgressText();
                }
            }
        }

        void OnScoringFinished()
        {
            if (!string.IsNullOrEmpty(scoringAudioName))
            {
                AudioController.Stop(scoringAudioName);
            }

            if (onFinished != null)
            {
                onFinished(this);
                // Cleared after the call so a later OnScoringFinished cannot report finished
                // twice.
                onFinished = null;
            }
        }

        /// <summary>
        /// 달성도 텍스트를 갱신한다.
        /// </summary>
        void UpdateProgressText()
        {
            if (labelProgress != null)
            {
                labelProgress.DoRefresh(numCurrent, numTotal);
            }
        }
    }
}
