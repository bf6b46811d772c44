/*
 * Base holder for the user's own uid and data and a uid-keyed friend map, settable only by
 * subclasses.
 */
using System.Collections.Generic;

namespace TelteRex.Channel
{
	public class ChannelData
	{
		public ChannelData()
		{

		}

		public virtual string meUid { get; protected set; }

		public virtual ChannelUserData meData { get; protected set; }

		public virtual Dictionary<string, ChannelUserData> friendList { get; protected set; }
	}
}
