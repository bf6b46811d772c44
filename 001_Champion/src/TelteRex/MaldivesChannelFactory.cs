/*
 * Picks the channel component: each call returns a new MaldivesGlobal, whatever isGuest is.
 */
using UnityEngine;

using TelteRex.Util;
using TelteRex.Core;
using TelteRex.LitJson;
using TelteRex.Channel;

namespace TelteRex
{
	public class MaldivesChannelFactory
	{
		private MaldivesChannelFactory()
		{
		}

		public static MaldivesChannelComponent GetCurChannel(bool isGuest)
		{
			return new Channel.MaldivesGlobal();
		}
	}
}
