using System;

namespace Evdebex.Gym
{
	/// <summary>The player's state of one piece of sports goods, as the server sends it.</summary>
	public class SportingGoods
	{
		public int goods_id;
		public int goods_level;
		public int durability;
		public DateTime repair_time;
	}
}
