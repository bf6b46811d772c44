/*
 * Displays one notification. Set copies a Notification's icon, title, text and audio name into the
 * bound widgets. Play shows the object, restarts the DOTween tweens on tweenTarget and starts the
 * WaitEnd timer. After duration seconds, OnComplete hides the object and raises onComplete. Stop
 * cancels early without raising the event. OnClick stops and then completes, so a tap raises
 * onComplete at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
    public class UINotification : MonoBehaviour
    {
        public delegate void NotificationEvent();
        public NotificationEvent onComplete;

        [SerializeField]
        private float duration = Notification.DefaultDuration;

        [SerializeField]
        private GameObject tweenTarget;

        [SerializeField]
        private UISprite iconSprite;

        [SerializeField]
        private UIResourceTexture iconTexture;

        [SerializeField]
        private UILabelHelper labelTitle;

        [SerializeField]
        private UILabelHelper labelText;

        /// <summary>
        /// Optional: it is looked up on the same GameObject in Awake, and Set skips the audio name
        /// when it is absent.
        /// </summary>
        private UIPlayAudioToolkit audioPlay;

        public bool isPlaying
        {
            get; private set;
        }

        void Awake()
        {
            audioPlay = GetComponent<UIPlayAudioToolkit>();
        }

        private IEnumerator WaitEnd()
        {
            yield return YieldInstructionCache.WaitForSeconds(duration);
            OnComplete();
        }

        public void Set(Notification notification)
        {
            SetIcon(notification);

            if (labelTitle != null)
            {
                labelTitle.Text = notification.title;
            }

            if (labelText != null)
            {
                labelText.Text = notification.text;
            }

            if (audioPlay != null)
            {
                audioPlay.audioName = notification.audioName;
            }
        }

        /// <summary>
        /// The sprite and the texture are alternatives picked by isTexture. The one in use gets the
        /// icon name and an aspect reset, and the other is deactivated and left unchanged.
        /// </summary>
        private void SetIcon(Notification notification)
        {
            if (iconSprite != null)
            {
                iconSprite.gameObject.SetActive(!notification.isTexture);
                if (notification.isTexture == false)
                {
                    iconSprite.spriteName = notification.icon;
                    iconSprite.ResetAspectRatio();
                }
            }

            if (iconTexture != null)
            {
                iconTexture.gameObject.SetActive(notification.isTexture);
                if (notification.isTexture)
                {
                    iconTexture.SetTexture(notification.icon);
                    iconTexture.ResetAspectRatio();
                }
            }
        }

        public void Play()
        {
            if(isPlaying)
            {
                return;
            }
            // Set before anything else, so a second Play during a run returns early instead of
            // stacking another timer.
            isPlaying = true;
            gameObject.SetActive(true);
            if (tweenTarget != null)
            {
                DG.Tweening.DOTween.Restart(tweenTarget, true);
            }
            // Started by string name because StopCoroutine(string) in Stop can only stop
            // coroutines that were started by name.
            StartCoroutine("WaitEnd");
        }

        public void Stop()
        {
            if (!isPlaying)
            {
                return;
            }

            isPlaying = false;
            if (tweenTarget != null)
            {
                // Passing false kills the tweens without jumping them to their end state.
                DG.Tweening.DOTween.Kill(tweenTarget, false);
            }
            StopCoroutine("WaitEnd");
            gameObject.SetActive(false);
        }

        public void OnComplete()
        {
            // Cleared before the callback runs, so a handler can call Play again right away.
            isPlaying = false;
            gameObject.SetActive(false);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Stop does nothing if the timer already ended, but OnComplete still runs, so onComplete
        /// fires on each click.
        /// </summary>
        public void OnClick()
        {
            Stop();
            OnComplete();
        }
    }
}
