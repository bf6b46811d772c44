using System.Linq;
using Champion.Start;
using TelteRex;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The friends job from the start: the main menu's Friend button opens the friend popup, whose list comes from the
	/// server stand-in (SocialSystem/EnterFriend); a gift to a resting friend, once confirmed, reaches the server and
	/// stamps that friend's last gift time; the channel answers a send to someone not in the friend list with an error.
	/// </summary>
	[Collection("Engine")]
	public class FriendJobTests
	{
		[Fact]
		public void MainMenuFriendListsTheServersFriendsAndAConfirmedGiftReachesTheServer()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Friend");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("FriendListItem1") != null));
			GameObject list = Champion.Start.Screen.Find("FriendListPopup");
			Assert.Equal(new[] { "Rocky Jab", "Iron Mia" }, list.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text));

			Champion.Start.Screen.Click("FriendListItem1/Send");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("UIRestFriendSendPopup") != null));
			Assert.Equal(System.DateTime.MinValue, MaldivesFriend.Find(202L).lastGameFriendGiftAPTime);
			Champion.Start.Screen.Click("OK");
			Assert.True(FromTheStart.Run(() => MaldivesFriend.Find(202L).lastGameFriendGiftAPTime > System.DateTime.MinValue));
			EngineLoop.Clear();
		}

		[Fact]
		public void AMatchResultForSomeoneNotInTheFriendListIsAnsweredWithAnError()
		{
			MaldivesResult answer = null;
			MaldivesChannelFactory.GetCurChannel(false).SocialMatchResultWin(999L, result => answer = result);
			Assert.False(answer.isSuccess);
		}
	}
}
