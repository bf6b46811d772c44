/*
 * Countdown label. Set stores an expiry time, and a coroutine redraws the remaining time, raising
 * Updated after each redraw and Finished once the time has passed. The coroutine is restarted on
 * Set and on OnEnable, because Unity stops coroutines when the object is deactivated.
 */
using UnityEngine;
using System.Collections;
using System;
using TelteRex.Util;

namespace Champion.UI
{
	public class UIRemainTime : MonoBehaviour
	{
		public event System.Action Updated;
		public event System.Action Finished;

		[SerializeField] private UILabelHelper labelTime;
		[SerializeField] private int digit;

		private DateTime? expireTime;

		void Awake()
		{
			UpdateText();
		}

		void OnEnable()
		{
			if (expireTime.HasValue)
			{
				StartCoroutine(UpdateTime());
			}
		}

		public void Set(DateTime time)
		{
			if (time.IsExpired())
			{
				Reset();
				return;
			}
			expireTime = time;

			// While the object is inactive only the time is stored, and OnEnable starts the loop
			// later.
			if (gameObject.activeInHierarchy)
			{
				StopAllCoroutines();
				StartCoroutine(UpdateTime());
			}
		}

		public void Reset()
		{
			expireTime = null;
			StopAllCoroutines();
		}

		private void UpdateText()
		{
			if (labelTime == null)
			{
				return;
			}
			string timeText = string.Empty;
			if (expireTime.HasValue)
			{
				var remain = expireTime.Value.GetRemainTime();
				timeText = remain.ToString(digit);
			}
			labelTime.DoRefresh(timeText);
		}

		IEnumerator UpdateTime()
		{
			do
			{
				UpdateText();
				if (Updated != null)
				{
					Updated();
				}

				var remain = expireTime.Value.GetRemainTime();
				// When the computed wait is zero or less, the loop re-checks expiry in the same
				// frame without yielding.
				float waitTime = TelteRex.Util.CommonUtil.CalculateUpdateSecond(remain, digit);
				if (waitTime > 0f)
				{
					yield return YieldInstructionCache.WaitForSecondsRealtime(waitTime);
				}
			} while (expireTime.Value.IsExpired() == false);
			// Cleared before Finished, so handlers see no active countdown and OnEnable will not
			// restart it.
			expireTime = null;

			if (Finished != null)
			{
				Finished();
			}
		}
	}
}
