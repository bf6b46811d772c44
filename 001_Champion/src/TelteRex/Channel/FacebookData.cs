/*
 * Facebook-shaped channel data: SetMe and SetFriend turn loosely typed dictionaries into
 * FacebookUserData entries, replacing the previous own data or friend map on each call.
 */
using System.Collections.Generic;
using TelteRex.LitJson;
using Evdebex.GameCustomData;
using TelteRex.Util;

namespace TelteRex.Channel
{
	public class FacebookUserData : ChannelUserData
	{
		public FacebookUserData()
		{

		}

		public override bool CanInvite
		{
			get
			{
				// Needs two whole days: 47 hours gives Days 1 and false, 48 hours gives 2 and
				// true; the table term plays no part here.
				return (CommonUtil.UTCNow - lastInviteTime).Days > 1;
			}
		}
	}

	public class FacebookData : ChannelData
	{
		public FacebookData()
		{

		}

		public void SetMe(Dictionary<string, object> ht)
		{
			meData = new FacebookUserData();

			if (ht.ContainsKey("id")) {
				meUid = (string)ht ["id"];
				meData.uid = meUid;
			}

			if (ht.ContainsKey("name")) {
				meData.name = (string)ht ["name"];
			}
		}

		public void SetFriend(Dictionary<string, object> ht)
		{
			friendList = new Dictionary<string, ChannelUserData>();

			List<object> friendData = ht ["data"] as List<object>;
			friendList.Clear();
			// Each item under "data" must be a string-to-object dictionary; items without "id" are
			// built but not stored, and a repeated id makes Dictionary.Add throw.
			foreach (Dictionary<string, object> e in friendData) {
				FacebookUserData userData = new FacebookUserData();

				if (e.ContainsKey("name")) {
					userData.name = (string)e ["name"];
				}

				if (e.ContainsKey("id")) {
					userData.uid = (string)e ["id"];
					userData.profileImageUrl = string.Empty;
					friendList.Add((string)e ["id"], userData);
				}

				if(e.ContainsKey("isGamePlaying")) {
					userData.isGamePlaying = (bool)e["isGamePlaying"];
				}
			}
		}
	}
}
