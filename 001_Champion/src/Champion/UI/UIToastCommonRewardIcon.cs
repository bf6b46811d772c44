/*
 * Shows a reward toast that works like UIToast but adds a reward icon under _commonRewardIconPos.
 * Set picks the sound, fills the icon and the label, and then Play, Stop and the timer coroutine
 * show and hide the object. The icon object is created once from a Resources prefab and reused by
 * later Set calls.
 */
using DG.Tweening;
using UnityEngine;

namespace Champion.UI
{
	public class UIToastCommonRewardIcon : MonoBehaviour
	{
		[SerializeField]
		private Transform _commonRewardIconPos;

		[SerializeField]
		private UILabelHelper _labelText;

		[SerializeField]
		private GameObject tweenTarget;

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

		public void Set(ToastCommonRewardIcon toast)
		{
			if (audioPlay != null)
			{
				// A null or empty audio name falls back to a fixed sound name.
				if (string.IsNullOrEmpty(toast.audioName))
				{
					audioPlay.audioName = "Global_UI_Skill_Unlock";
				}
				else
				{
					audioPlay.audioName = toast.audioName;
				}
			}
			// Only the first child is reused, and if it has no UICommonRewardIcon the rewards are
			// not shown.
			if (_commonRewardIconPos.transform.childCount != 0)
			{
				UICommonRewardIcon rewardIcon = _commonRewardIconPos.GetChild(0).GetComponent<UICommonRewardIcon>();
				if (rewardIcon != null)
				{
					rewardIcon.Init(toast.rewards);
				}
			}
			else
			{
				string path = "Prefabs/UI/UIItems/CommonRewardIcon";
				GameObject iconObject = Object.Instantiate(Resources.Load<GameObject>(path));
				UICommonRewardIcon rewardIcon = iconObject.GetComponent<UICommonRewardIcon>();
				if (rewardIcon != null)
				{
					rewardIcon.Init(toast.rewards);
				}
				// SetParent keeps the world transform by default, so rotation, position and scale
				// are reset afterwards to sit exactly on the anchor.
				iconObject.transform.SetParent(_commonRewardIconPos.transform);
				iconObject.transform.localEulerAngles = Vector3.zero;
				iconObject.transform.localPosition = Vector3.zero;
				iconObject.transform.localScale = Vector3.one;
			}
			if (_labelText != null)
			{
				// With no text, the label is refreshed instead of being overwritten.
				if (string.IsNullOrEmpty(toast.text))
				{
					_labelText.DoRefresh();
				}
				else
				{
					_labelText.Text = toast.text;
				}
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
