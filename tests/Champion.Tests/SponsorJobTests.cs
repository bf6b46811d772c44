using System.Linq;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// A sponsor's game message as the program reaches it from the main menu: the top menu's message preview opens
	/// the game messages, the sponsor message's text is built under its type, and a click opens the sponsor's
	/// detail popup with the VipTable row its value names.
	/// </summary>
	[Collection("Engine")]
	public class SponsorJobTests
	{
		static bool Shown(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			GameObject go = Champion.Start.Screen.Find(parts[0]);
			Transform t = go == null || parts.Length == 1 ? (go != null ? go.transform : null) : go.transform.Find(parts[1]);
			return t != null && t.gameObject.activeInHierarchy;
		}

		[Fact]
		public void ASponsorMessageShowsItsTextAndOpensTheSponsorsDetail()
		{
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Shown("GuestLogin")));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Shown("MainPanel") && Shown("MessagePreview")));

			Champion.Start.Screen.Click("MessagePreview");
			Assert.True(FromTheStart.Run(() => Shown("GameMessageListItem0/Offset/Text")));
			Assert.Equal("Slugger signed with the sponsor 'Iron Works'.",
				Champion.Start.Screen.Find("GameMessageListItem0").transform.Find("Offset/Text").GetComponent<UILabel>().text);
			Champion.Start.Screen.Click("GameMessageListItem0");
			Assert.True(FromTheStart.Run(() => Shown("SponsorDetailPopup/Info/Name")));
			var texts = Object.FindObjectsOfType<UILabel>().Select(l => l.text).ToList();
			Assert.Contains("Iron Works", texts);
			Assert.Contains("Platinum", texts);
			EngineLoop.Clear();
		}
	}
}
