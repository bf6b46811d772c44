using TelteRex.LitJson;

namespace TelteRex.Core.MaldivesWWW
{
	/// <summary>Answer of TelteRexController.SendPacket: the result, the request sent and the ack.</summary>
	public delegate void ResultListener(MaldivesResult result, JsonData req, JsonData ack);
}
