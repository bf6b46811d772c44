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
		[Fact]
		public void ASponsorMessageShowsItsTextAndOpensTheSponsorsDetail()
		{
			FromTheStart.ToMainMenu();
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("MessagePreview")));

			Champion.Start.Screen.Click("MessagePreview");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GameMessageListItem0/Offset/Text")));
			Assert.Equal("Slugger signed with the sponsor 'Iron Works'.",
				Champion.Start.Screen.Find("GameMessageListItem0").transform.Find("Offset/Text").GetComponent<UILabel>().text);
			Champion.Start.Screen.Click("GameMessageListItem0");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("SponsorDetailPopup/Info/Name")));
			var texts = Object.FindObjectsOfType<UILabel>().Select(l => l.text).ToList();
			Assert.Contains("Iron Works", texts);
			Assert.Contains("Platinum", texts);
			EngineLoop.Clear();
		}
	}
}
