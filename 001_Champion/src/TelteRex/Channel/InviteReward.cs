/*
 * LitJson mapping types for invite rewards: JsonAttrib binds each public field to a server key,
 * and InviteRewardItem exposes its fields through read-only properties.
 */
using System.Collections.Generic;
using TelteRex.LitJson;

namespace TelteRex.Channel
{
	public class InviteRewardItem:IInviteReward
	{
		public InviteRewardItem()
		{

		}

		#region JSON 데이터..

		[JsonAttrib(Name = "REWARD_TYPE")]
		public string _rewardType;

		[JsonAttrib(Name = "REWARD_AMOUNT")]
		public int _amount;

		[JsonAttrib(Name = "REWARD_GAMEITEM_ID")]
		public int _gameitemId;
		#endregion


		public string rewardType
		{
			get
			{
				return _rewardType;
			}
		}

		public int amount
		{
			get
			{
				return _amount;
			}
		}

		public int gameitemId
		{
			get
			{
				return _gameitemId;
			}
		}
	}

	public class InviteReward
	{
		#region Json 데이터

		[JsonAttrib(Name = "INVITE_REACHING_POINT")]
		public int inviteCount;

		/// <summary>
		/// Together with inviteCount forms one entry: the items under INVITE_REWARD_ARRAY that go
		/// with the value under INVITE_REACHING_POINT.
		/// </summary>
		[JsonAttrib(Name = "INVITE_REWARD_ARRAY")]
		public List<InviteRewardItem> rewardList;

		#endregion
	}
}
