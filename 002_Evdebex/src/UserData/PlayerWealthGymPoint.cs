using System;

namespace Evdebex.UserData
{
	/// <summary>The player's gym points and when they were last charged, as the server sends them.</summary>
	public class PlayerWealthGymPoint
	{
		public int gym_point;
		public DateTime gym_point_charge_time;
	}
}
