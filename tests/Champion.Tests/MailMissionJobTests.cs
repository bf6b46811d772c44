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
		static bool Run(Func<bool> cond)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!cond() && watch.Elapsed < TimeSpan.FromSeconds(30))
			{
				EngineLoop.Step();
				Thread.Sleep(2);
			}
			return cond();
		}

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
			string data = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N") + ".json");
			File.Copy(Path.Combine(FirstScene.RepoRoot, "stubs", "GameServer", "player.json"), data);
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			new Thread(() => GameServer.Program.Main(new[] { port.ToString(), "", data })) { IsBackground = true }.Start();
			PlayerPrefs.DeleteAll();
			EngineLoop.Clear();
			Environment.SetEnvironmentVariable("GAMESERVER_PORT", port.ToString());
			FirstScene.Build();
			Assert.True(Run(() => Shown("GuestLogin")));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(Run(() => Shown("MainPanel")));

			Champion.Start.Screen.Click("Mail");
			Assert.True(Run(() => Labels().Contains("Coach Mickey")));
			Assert.Contains("Your first fight purse", Labels());
			Champion.Start.Screen.Click("MailListItem0/Receive");
			Assert.True(Run(() => Labels().Contains("5500")));
			Champion.Start.Screen.Click("Close");
			Assert.True(Run(() => !Shown("MailPopup")));

			Champion.Start.Screen.Click("Mission");
			Assert.True(Run(() => Shown("MissionListItem2")));
			Assert.True(Shown("MissionListItem0/Claim/Ready") && Shown("MissionListItem1/Claim/InProgress") && Shown("MissionListItem2/Done"));
			Champion.Start.Screen.Click("MissionListItem0/Claim");
			Assert.True(Run(() => Labels().Count(t => t == "Done") == 2));
			Assert.True(Shown("MissionListItem0/Claim/InProgress"));
			EngineLoop.Clear();
		}
	}
}
