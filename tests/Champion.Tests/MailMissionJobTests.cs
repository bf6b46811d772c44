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
		static bool Shown(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			GameObject go = Champion.Start.Screen.Find(parts[0]);
			Transform t = go == null || parts.Length == 1 ? (go != null ? go.transform : null) : go.transform.Find(parts[1]);
			return t != null && t.gameObject.activeInHierarchy;
		}

		[Fact]
		public void MailboxReadsAMailAndMissionsClaimTheCompletedOne()
		{
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Shown("GuestLogin")));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Shown("MainPanel")));

			Champion.Start.Screen.Click("Mail");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Coach Mickey")));
			Assert.Contains("Your first fight purse", Labels());
			Champion.Start.Screen.Click("MailListItem0/Receive");
			Assert.True(FromTheStart.Run(() => Labels().Contains("5500")));
			Champion.Start.Screen.Click("Close");
			Assert.True(FromTheStart.Run(() => !Shown("MailPopup")));

			Champion.Start.Screen.Click("Mission");
			Assert.True(FromTheStart.Run(() => Shown("MissionListItem2")));
			Assert.True(Shown("MissionListItem0/Claim/Ready") && Shown("MissionListItem1/Claim/InProgress") && Shown("MissionListItem3/Done"));
			Champion.Start.Screen.Click("MissionListItem0/Claim");
			Assert.True(FromTheStart.Run(() => Labels().Count(t => t == "Done") == 2));
			Assert.True(Shown("MissionListItem0/Claim/InProgress"));
			EngineLoop.Clear();
		}

		[Fact]
		public void ALeagueCountMissionInProgressShowsItsCollection()
		{
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Shown("GuestLogin")));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Shown("MainPanel")));
			Champion.Start.Screen.Click("Mission");
			Assert.True(FromTheStart.Run(() => Shown("MissionListItem2")));

			// the third row, "Collect the hairstyles": its collection, AchievementTable's AchievementCollect 104, is two costumes
			Champion.Start.Screen.Click("MissionListItem2/Claim/InProgress");
			Assert.True(FromTheStart.Run(() => Shown("UIMissionCollectPopup/Costumes/List/CostumeListItem1")));
			Champion.Start.Screen.Click("CostumeListItem1");
			Assert.True(FromTheStart.Run(() => Shown("UIMissionCollectPopup/Info")));
			Assert.Contains("Afro", Labels());
			EngineLoop.Clear();
		}

		[Fact]
		public void TheOtherTabsAllListsTheWeeklyMissions()
		{
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Shown("GuestLogin")));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Shown("MainPanel")));
			Champion.Start.Screen.Click("Mission");
			Assert.True(FromTheStart.Run(() => Shown("OtherTab")));

			// All calls MissionOtherTab.SetTab(0, MissionTab.Main) with its tabID: the weekly mission 201 of AchievementTable
			Champion.Start.Screen.Click("OtherTab");
			Champion.Start.Screen.Click("All");
			Assert.True(FromTheStart.Run(() => Shown("Other/List/MissionListItem0")));
			Assert.Contains("Win 10 bouts this week", Labels());
			EngineLoop.Clear();
		}

		[Fact]
		public void AnAdminMailWithoutARewardIsDeletedOnceAgreed()
		{
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Shown("GuestLogin")));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Shown("MainPanel")));
			Champion.Start.Screen.Click("Mail");
			Assert.True(FromTheStart.Run(() => Shown("More")));

			Champion.Start.Screen.Click("More");
			Assert.True(FromTheStart.Run(() => Shown("MailAgreedPopup")));
			Assert.Contains("Rounds are now three minutes long.", Labels());
			Champion.Start.Screen.Click("OK");   // off until Agree
			Assert.True(Shown("MailAgreedPopup"));
			Champion.Start.Screen.Click("Agree");
			Champion.Start.Screen.Click("OK");
			Assert.True(FromTheStart.Run(() => !Shown("MailAgreedPopup") && !Labels().Contains("Boxing Federation") && Labels().Contains("Promoter")));
			EngineLoop.Clear();
		}
	}
}
