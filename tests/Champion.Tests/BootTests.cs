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
	/// The program's start as a new player tries it: the first scene, the login panel's guest button, the boot's
	/// resources info, tables, login and game data from the server stand-in, then the main menu; a second start
	/// with the stored token; a start with no server.
	/// </summary>
	[Collection("Engine")]
	public class BootTests
	{
		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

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

		static string Labels()
		{
			return string.Join("|", UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => l.text));
		}

		static void Start(int port)
		{
			EngineLoop.Clear();
			Environment.SetEnvironmentVariable("GAMESERVER_PORT", port.ToString());
			FirstScene.Build();
		}

		[Fact]
		public void NewPlayerReachesTheMainMenuThenLogsInAgainAndSeesTheNetworkErrorWithoutServer()
		{
			string data = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N") + ".json");
			File.Copy(Path.Combine(FirstScene.RepoRoot, "stubs", "GameServer", "player.json"), data);
			int port = FreePort();
			var server = new Thread(() => GameServer.Program.Main(new[] { port.ToString(), "", data })) { IsBackground = true };
			server.Start();
			PlayerPrefs.DeleteAll();

			Start(port);
			Assert.True(Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Champion.Start.Screen.Click("OpenMenu");
			Assert.True(Run(() => Labels().Contains("Rookie")));
			Assert.Contains("5000", Labels());
			Assert.Contains("\"MEMBER_IDX\": 100001", File.ReadAllText(data));

			Start(port);
			Assert.True(Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Assert.Null(Champion.Start.Screen.Find("LoginPanel"));
			Assert.DoesNotContain("100003", File.ReadAllText(data));

			PlayerPrefs.DeleteAll();
			Start(FreePort());
			Assert.True(Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Assert.Null(Champion.Start.Screen.Find("MainPanel"));
			EngineLoop.Clear();
		}
	}
}
