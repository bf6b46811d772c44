/*
 * Scoped wait marker: construction registers with UIWaitResponse and Dispose unregisters, each
 * only while UIWaitResponse is available.
 */
using System;
using UnityEngine;

namespace Champion.UI
{
	public class WaitResponseItem : IResponse, IDisposable
	{
		public WaitResponseItem()
		{
			if (UIWaitResponse.available)
			{
				UIWaitResponse.instance.Add(this);
			}
		}

		public void Dispose()
		{
			if (UIWaitResponse.available)
			{
				UIWaitResponse.instance.Remove(this);
			}
		}
	}
}
