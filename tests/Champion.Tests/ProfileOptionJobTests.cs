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
	/// The main menu's Profile and Option buttons as a player uses them: the profile scene shows the server's
	/// name and level; the option popup's vibration toggle and sound step are stored as the player's options.
	/// </summary>
	[Collection("Engine")]
	public class ProfileOptionJobTests
	{
		static bool Run(Func<bool> cond, int maxFrames = 100000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			for (int i = 0; !cond() && i < maxFrames && watch.Elapsed < TimeSpan.FromSeconds(30); i++)
			{
				EngineLoop.Step();
				Thread.Sleep(2);
			}
			return cond();
		}

		static string[] Labels()
		{
			return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
		}

		void StartAtMainMenu()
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
			Assert.True(Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(Run(() => Champion.Start.Screen.Find("MainPanel") != null));
		}

		[Fact]
		public void ProfileShowsThePlayersNameAndLevel()
		{
			StartAtMainMenu();
			Champion.Start.Screen.Click("Profile");
			Assert.True(Run(() => Champion.Start.Screen.Find("ProfilePanel") != null));
			Assert.True(Run(() => Labels().Contains("Rookie") && Labels().Contains("Lv.1")));
			Assert.Null(Champion.Start.Screen.Find("MainPanel"));
			EngineLoop.Clear();
		}

		[Fact]
		public void OptionPopupStoresTheVibrationToggleAndSoundStep()
		{
			StartAtMainMenu();
			Champion.Start.Screen.Click("Option");
			Assert.True(Run(() => Champion.Start.Screen.Find("OptionPopup") != null));
			Run(() => false, 5);   // the tab takes input once its saved values are shown
			Assert.Equal(1f, PlayerPrefs.GetFloat("Options/SoundVolume", 1f));
			Champion.Start.Screen.Click("Vibration");
			Champion.Start.Screen.Click("SoundMinus");
			Assert.Equal(0, PlayerPrefs.GetInt("Options/Vibration", 1));
			Assert.Equal(0.9f, PlayerPrefs.GetFloat("Options/SoundVolume", 1f), 3);
			Champion.Start.Screen.Click("Close");
			Assert.True(Run(() => Champion.Start.Screen.Find("OptionPopup") == null));
			EngineLoop.Clear();
		}
	}
}
