using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Champion.Start;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The main menu's Mail and Mission buttons as a player uses them: the mailbox lists the server's mail and
	/// reading one takes its reward; the daily missions show their state and a completed one is claimed.
	/// </summary>
	[Collection("Engine")]
	public class MailMissionJobTests
	{
		static string[] Labels()
		{
			return UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => l.text).ToArray();
		}

		/// <summary>An object on screen: "Row/Child/..." is a path below the object named Row.</summary>
		[Fact]
		public void MailboxReadsAMailAndMissionsClaimTheCompletedOne()
		{
			FromTheStart.ToMainMenu();

			Champion.Start.Screen.Click("Mail");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Coach Mickey")));
			Assert.Contains("Your first fight purse", Labels());
			Champion.Start.Screen.Click("MailListItem0/Receive");
			Assert.True(FromTheStart.Run(() => Labels().Contains("5500")));
			Champion.Start.Screen.Click("Close");
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("MailPopup")));

			Champion.Start.Screen.Click("Mission");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("MissionListItem2")));
			Assert.True(FromTheStart.Shown("MissionListItem0/Claim/Ready") && FromTheStart.Shown("MissionListItem1/Claim/InProgress") && FromTheStart.Shown("MissionListItem3/Done"));
			Champion.Start.Screen.Click("MissionListItem0/Claim");
			Assert.True(FromTheStart.Run(() => Labels().Count(t => t == "Done") == 2));
			Assert.True(FromTheStart.Shown("MissionListItem0/Claim/InProgress"));
			EngineLoop.Clear();
		}

		[Fact]
		public void ALeagueCountMissionInProgressShowsItsCollection()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Mission");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("MissionListItem2")));

			// the third row, "Collect the hairstyles": its collection, AchievementTable's AchievementCollect 104, is two costumes
			Champion.Start.Screen.Click("MissionListItem2/Claim/InProgress");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("UIMissionCollectPopup/Costumes/List/CostumeListItem1")));
			Champion.Start.Screen.Click("CostumeListItem1");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("UIMissionCollectPopup/Info")));
			Assert.Contains("Afro", Labels());
			EngineLoop.Clear();
		}

		[Fact]
		public void TheOtherTabsAllListsTheWeeklyMissions()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Mission");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("OtherTab")));

			// All calls MissionOtherTab.SetTab(0, MissionTab.Main) with its tabID: the weekly mission 201 of AchievementTable
			Champion.Start.Screen.Click("OtherTab");
			Champion.Start.Screen.Click("All");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("Other/List/MissionListItem0")));
			Assert.Contains("Win 10 bouts this week", Labels());
			EngineLoop.Clear();
		}

		[Fact]
		public void AnAdminMailWithoutARewardIsDeletedOnceAgreed()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Mail");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("More")));

			Champion.Start.Screen.Click("More");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("MailAgreedPopup")));
			Assert.Contains("Rounds are now three minutes long.", Labels());
			Champion.Start.Screen.Click("OK");   // off until Agree
			Assert.True(FromTheStart.Shown("MailAgreedPopup"));
			Champion.Start.Screen.Click("Agree");
			Champion.Start.Screen.Click("OK");
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("MailAgreedPopup") && !Labels().Contains("Boxing Federation") && Labels().Contains("Promoter")));
			EngineLoop.Clear();
		}
	}
}
