/*
 * One reward icon read from XML. XmlSerializer maps the attributes RewardType, RewardIconImage,
 * Value, DescId and DrectionSort onto these fields, whose own names differ from those attribute
 * names.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Evdebex.Rewards
{
	//==========================================
	//
	// 보상 아이콘 정보
	//
	//==========================================
	[Serializable]
	public struct RewardIconData
	{
		[XmlAttribute("RewardType")]
		public string rewardType;

		[XmlAttribute("RewardIconImage")]
		public string iconName;

		[XmlAttribute("Value")]
		public int iconValue;

		[XmlAttribute("DescId")]
		public string descId;

		[XmlAttribute("DrectionSort")]
		public int DrectionSort;
	}
}
