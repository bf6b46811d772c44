/*
 * While enabled, refreshes the label once a second with the time left until the next daily reward;
 * disabling stops the loop.
 */
using System;
using System.Collections;
using Evdebex.GameCustomData;
using Evdebex.Xml;
using TelteRex.Util;
using UnityEngine;

public class UIClanDailyWaitTimer : MonoBehaviour
{
	[SerializeField] private UILabelHelper _label;
	
	private void OnEnable()
	{
		StartCoroutine("UpdateTick");
	}

	private IEnumerator UpdateTick()
	{
		while (true)
		{
			long seconds = GameCustomTable.Instance.GetNextDailyReward(CommonUtil.UTCNow);
			// Seconds are cast to int; for example, 3725 becomes a span of 1 h 2 min 5 s.
			TimeSpan time = new TimeSpan(0, 0, (int) seconds);

			if (_label != null)
			{
				_label.DoRefresh(time.ToString(UIUtil.CommonHHMMSSTimeFormat));
			}

			yield return YieldInstructionCache.WaitForSeconds(1f);
		}
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}
}
