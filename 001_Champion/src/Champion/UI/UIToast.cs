/*
 * Shows one toast for a set time: Set copies the text and sound name, and Play shows the object,
 * restarts its tweens and starts a timer that hides it after duration seconds. Stop or OnClick end
 * it early. isPlaying makes Play do nothing while the toast is showing, so a second Play does not
 * restart the timer.
 */
using DG.Tweening;
using UnityEngine;

namespace Champion.UI
{
	public class UIToast : MonoBehaviour
	{
		[SerializeField]
		private GameObject tweenTarget;

		[SerializeField]
		private UILabelHelper labelText;

		private UIPlayAudioToolkit audioPlay;

		[SerializeField]
		private float duration = Toast.DefaultDuration;

		public bool isPlaying { get; private set; }

		private void Awake()
		{
			audioPlay = GetComponent<UIPlayAudioToolkit>();
		}

		private System.Collections.IEnumerator WaitEnd()
		{
			yield return YieldInstructionCache.WaitForSeconds(duration);
			OnComplete();
		}

		public void Set(Toast toast)
		{
			if (labelText != null)
			{
				labelText.Text = toast.text;
			}
			if (audioPlay != null)
			{
				audioPlay.audioName = toast.audioName;
			}
		}

		public void Play()
		{
			if (!isPlaying)
			{
				isPlaying = true;
				base.gameObject.SetActive(true);
				if (tweenTarget != null)
				{
					DOTween.Restart(tweenTarget);
				}
				// Started by name so that Stop can cancel it with StopCoroutine and the same
				// string.
				StartCoroutine("WaitEnd");
			}
		}

		public void Stop()
		{
			if (isPlaying)
			{
				isPlaying = false;
				if (tweenTarget != null)
				{
					DOTween.Kill(tweenTarget);
				}
				StopCoroutine("WaitEnd");
				base.gameObject.SetActive(false);
			}
		}

		public void OnComplete()
		{
			isPlaying = false;
			base.gameObject.SetActive(false);
		}

		public void OnClick()
		{
			Stop();
		}
	}
}
