/*
 * Shows a timed message. Show activates the container, sets the label and starts a coroutine that
 * hides the container after the duration and then raises Complete. Calling Show while the dialog
 * is visible restarts the container's DOTween tweens and cancels the pending timer, so only the
 * newest timer runs. Hide deactivates the container and cancels the timer without raising
 * Complete.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using Evdebex;

namespace Champion
{
    public class UIDialog : MonoBehaviour
    {
        [SerializeField]
        private GameObject container;
        [SerializeField]
        private UILabel labelMessage;
        [SerializeField]
        private float duration;

        public event Action Complete;

        /// <summary>
        /// Starts hidden, so the dialog appears only once Show is called.
        /// </summary>
        private void Awake()
        {
            Hide();
        }

        /// <summary>
        /// Uses the duration set in the inspector.
        /// </summary>
        public void Show(string text)
        {
            Show(text, duration);
        }

        public void Show(string text, float duration)
        {
            if (container != null)
            {
                if (container.activeSelf)
                {
                    DOTween.Restart(container, true);
                    // Stops the earlier timer so it cannot hide this newer message early.
                    StopAllCoroutines();
                }
                else
                {
                    container.SetActive(true);
                }
            }

            if (labelMessage != null)
            {
                labelMessage.text = text;
            }

            StartCoroutine(UpdateComplete(duration));
        }

        public void Hide()
        {
            if (container != null)
            {
                container.SetActive(false);
            }

            StopAllCoroutines();
        }

        private IEnumerator UpdateComplete(float duration)
        {
            // A duration of zero or less skips the wait, so the container hides and Complete fires
            // at once, inside the Show call that started the coroutine.
            if (duration > 0)
            {
                yield return YieldInstructionCache.WaitForSeconds(duration);   
            }

            if (container != null)
            {
                container.SetActive(false);
            }

            if (Complete != null)
            {
                Complete();
            }
        }
    }
}
