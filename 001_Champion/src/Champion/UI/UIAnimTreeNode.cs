/*
 * Makes a row of line sprites fill one after another by tweening each sprite's fillAmount from 0
 * to 1. PlayLine applies the enabled style, starts one fill tween per line with delays that stack,
 * and attaches completion only to the last tween. That completion clears Playing, stops the audio
 * and runs the onAnimComplete delegates. SetLine sets every line straight to full or empty, kills
 * their tweens and resets the same state. Awake uses SetLine to choose the starting look from
 * awakeOn.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace Champion.UI
{
    public class UIAnimTreeNode : MonoBehaviour
    {
        /// <summary>
        /// True from the moment PlayLine creates at least one tween until the last tween completes
        /// or SetLine resets it. PlayLine ignores calls while it is set.
        /// </summary>
        public bool Playing { get; private set; }

        [SerializeField]
        private UIBasicSprite[] lines;

        [SerializeField]
        private bool awakeOn;
        [SerializeField]
        private float startDelay;
        [SerializeField]
        private float duration;

        [SerializeField]
        private string animAudioName;

        [HideInInspector]
        public List<EventDelegate> onAnimComplete = new List<EventDelegate>();

        protected virtual void Awake()
        {
            SetLine(awakeOn);
        }

        [ContextMenu("Reset Line")]
        void ResetLine()
        {
            SetLine(false);
        }

        [ContextMenu("Play Line")]
        public void PlayLine()
        {
            if (Playing)
            {
                return;
            }

            Apply(eTreeLineStyle.tournament_win_enabled);

            // Each line waits for the ones before it. With startDelay 0.2 and duration 0.5, three
            // lines start at 0.2, 0.7 and 1.2 seconds, and the last one ends at 1.7.
            float delay = startDelay;

            Tweener tweener = null;

            foreach (UIBasicSprite line in lines)
            {
                if (line == null)
                {
                    continue;
                }

                line.fillAmount = 0;

                // SetTarget(line) ties the tween to its sprite so that SetLine can kill it through
                // that sprite.
                tweener = DOVirtual.Float(0, 1, duration, (float p) => { line.fillAmount = p; }).SetTarget(line);

                // With a startDelay of 0 the first line starts at once, without a SetDelay call.
                if (delay > 0)
                {
                    tweener.SetDelay(delay);
                }

                delay += duration;
            }

            // tweener holds the tween of the last non-null line, which also finishes last because
            // the delays stack. If every entry is null, nothing plays and Playing stays false.
            if (tweener != null)
            {
                Playing = true;
                tweener.OnComplete(OnPlayComplete);

                if (!string.IsNullOrEmpty(animAudioName))
                {
                    AudioController.Play(animAudioName);
                }
            }
        }

        void OnPlayComplete()
        {
            Playing = false;

            if (!string.IsNullOrEmpty(animAudioName))
            {
                AudioController.Stop(animAudioName);
            }

            EventDelegate.Execute(onAnimComplete);
        }

        public void SetLine(bool on)
        {
            // Lines jump straight to fully drawn or empty, with no animation.
            float amount = on ? 1f : 0f;

            if (lines != null)
            {
                foreach (var line in lines)
                {
                    if (line == null)
                    {
                        continue;
                    }
                    line.fillAmount = amount;

                    // The fill tweens are created through DOVirtual with their line set as the
                    // target, so killing by line stops them.
                    DOTween.Kill(line, false);
                }
            }

            Playing = false;

            if (!string.IsNullOrEmpty(animAudioName))
            {
                AudioController.Stop(animAudioName);
            }
        }

        public virtual void Apply(eTreeLineStyle style)
        {
            TreeLineStyle styleData = TreeLineStyle.Get(style);
            // An unknown style leaves the lines unchanged.
            if (styleData == null)
            {
                return;
            }

            if (lines != null)
            {
                foreach (var line in lines)
                {
                    if (line == null)
                    {
                        continue;
                    }
                    line.color = styleData.Color;
                    // The style's Size is applied as the widget height of every line.
                    line.height = styleData.Size;
                }
            }
        }
    }
}
