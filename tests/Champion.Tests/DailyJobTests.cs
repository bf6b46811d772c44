using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The main menu's daily jobs as a player uses them: the time box slots and their box popup, and the option
	/// popup's coupon entry.
	/// </summary>
	[Collection("Engine")]
	public class DailyJobTests
	{
		[Fact]
		public void TimeBoxSlotShowsItsBoxAndOpenStartsIt()
		{
			FromTheStart.ToMainMenu();
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("BoxSlot1") == "3h 30m|Bronze"));
			Assert.Equal("8h 15m|Silver", FromTheStart.Labels("BoxSlot2"));

			Champion.Start.Screen.Click("BoxSlot1");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("RewardBoxPopup") != null));
			Assert.Contains("Bronze Box", FromTheStart.Labels("RewardBoxPopup"));
			Champion.Start.Screen.Click("RewardBoxPopup/Open");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("BoxSlot1") == "Free"));

			// the started box's time cut: OpenNow opens it at once through TimeBox/RequestTimeBoxOpen
			Champion.Start.Screen.Click("BoxSlot1");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("RewardBoxPopup/OpenNow") != null));
			Champion.Start.Screen.Click("RewardBoxPopup/OpenNow");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("RewardBoxOpenPopup") == "Bronze Box"));
			EngineLoop.Clear();
		}

		[Fact]
		public void AFinishedTimeBoxIsCollectedAndItsRewardShown()
		{
			FromTheStart.ToMainMenu();
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("BoxSlot3/Open") != null && Champion.Start.Screen.Find("BoxSlot3/Open").activeInHierarchy));
			Champion.Start.Screen.Click("BoxSlot3");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("RewardBoxOpenPopup") == "Bronze Box"));
			Champion.Start.Screen.Click("TapBox");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("ItemName") == "Red Glove"));
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("BoxSlot3/Empty").activeInHierarchy));
			EngineLoop.Clear();
		}

		[Fact]
		public void AMissionInProgressShowsHowToFinishIt()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Mission");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("Claim/InProgress") != null));
			Champion.Start.Screen.Click("Claim/InProgress");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup") == "How to finish|Train in the Training menu.|OK"));
			EngineLoop.Clear();
		}

		[Fact]
		public void CouponRefusesAnEmptyCodeAndAUsedOneOpensTheMailbox()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Option");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("SupportTabButton") != null));
			Champion.Start.Screen.Click("SupportTabButton");
			Champion.Start.Screen.Click("Coupon");
			Champion.Start.Screen.Click("CouponOK");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").Contains("Enter a coupon code.")));
			Champion.Start.Screen.Click("OkButton");

			Champion.Start.Screen.Type("CouponCode", "BOXING2026");
			Champion.Start.Screen.Click("CouponOK");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").Contains("sent to your mailbox")));
			Champion.Start.Screen.Click("OkButton");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MailPopup") != null));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheMessagePopupListsTheServersNotices()
		{
			FromTheStart.ToMainMenu();
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MessagePreview") != null));
			Champion.Start.Screen.Click("MessagePreview");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("System") == "Double gold weekend starts Friday!|Server upkeep on Monday at 02:00."));
			EngineLoop.Clear();
		}

		[Fact]
		public void ALoginEventsRewardDayShowsTheEventPopupWithItsTicketAndLoginTabs()
		{
			// The shipped player took today's reward (REWARD_DAY 0); this one has day 2's waiting.
			string data = FromTheStart.DataFile(text => text.Replace("\"REWARD_DAY\": 0", "\"REWARD_DAY\": 2"));
			FromTheStart.GuestLogin(data);

			// The ticket event's tab comes first: the player's tickets from Event/RequestTicketEventInfo; a reward picked, Buy
			// exchanges tickets through Event/RequestChangeTicket.
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("EventPopup").Contains("30 tickets")));
			Assert.Equal("[Ticket Rush]|Welcome Week|Ticket Rush|12/1/2026 - 1/1/2099|Today 2/5|30 tickets|Win 1 bout|2 tickets|Train 3 times|1 tickets|20 tickets|x2000|40 tickets|x30", FromTheStart.Labels("EventPopup"));
			Champion.Start.Screen.Click("TicketReward0");
			Champion.Start.Screen.Click("TicketBuy");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("Tickets") == "10 tickets"));

			UICamera.Click(UnityEngine.Object.FindObjectsOfType<UITabButton>().Single(b => b._buttonText[0].text == "Welcome Week").gameObject);
			Assert.Equal("Ticket Rush|[Welcome Week]|Come 3 days for a prize|12/1/2026 - 1/1/2099|2/3 days|Day 1|x300|300 Gold|Attended|Day 2|x600|600 Gold|Today|Day 3|x10|x50", FromTheStart.Labels("EventPopup"));
			EngineLoop.Clear();
		}
	}
}
