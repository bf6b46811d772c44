using System.Xml.Serialization;

namespace Evdebex.Gym
{
	/// <summary>One training slot of the gym: open from the start, or bought for UnlockPrice.</summary>
	public class SportsGoodsSlotData
	{
		[XmlAttribute("SlotIdx")] public int SlotIdx;
		[XmlAttribute("InitialUnlock")] public bool InitialUnlock;
		[XmlAttribute("UnlockPrice")] public int UnlockPrice;
	}
}
