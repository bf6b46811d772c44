using TelteRex.Channel;

namespace TelteRex
{
	/// <summary>What the channel manager hands out of its current channel: its player and friend data.</summary>
	public interface IMaldivesChannel
	{
		ChannelData channelData { get; }
	}
}
