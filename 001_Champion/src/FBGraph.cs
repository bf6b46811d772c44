using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Requests to the social network's graph through its SDK: the player's friends, requests sent
/// to a friend, and the game invite.
/// </summary>
public static class FBGraph
{
	public static void SendFacebookMessage(string toId, string title, string message, FacebookDelegate<IResult> callback)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		form["to"] = toId;
		form["title"] = title;
		form["message"] = message;
		FB.API("/me/apprequests", HttpMethod.POST, r =>
		{
			if (callback != null)
				callback(r);
		}, form);
	}

	/// <summary>Reads a page of the player's friends into FBManager's friend list.</summary>
	public static void GetFacebookFriends(int limit, int offset, Action onDone)
	{
		FB.API(string.Format("/me/friends?fields=id&limit={0}&offset={1}", limit, offset), HttpMethod.GET, r =>
		{
			object data;
			if (string.IsNullOrEmpty(r.Error) && r.ResultDictionary != null && r.ResultDictionary.TryGetValue("data", out data))
				foreach (object item in (IEnumerable<object>)data)
				{
					IDictionary<string, object> friend = item as IDictionary<string, object>;
					object id;
					if (friend != null && friend.TryGetValue("id", out id))
						FBManager.friendIds.Add(id.ToString());
				}
			if (onDone != null)
				onDone();
		});
	}

	public static void SendInviteMessage(Action<bool> callback)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		form["message"] = Evdebex.StringTable.StringTable.Instance.Format("FriendInvite_DeepLink_DefaultMassage", MonoSingleton<PCDataManager>.instance.userName);
		FB.API("/me/apprequests", HttpMethod.POST, r =>
		{
			bool ok = string.IsNullOrEmpty(r.Error) && !r.Cancelled;
			if (ok)
				FBManager.todayInviteCount++;
			if (callback != null)
				callback(ok);
		}, form);
	}
}
