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
	/// The program from its start, in-process, as start/run joins it: the server stand-in on a free port of
	/// 127.0.0.1 with a copy of its data file, the first scene, and the frame loop in real time.
	/// </summary>
	static class FromTheStart
	{
		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Starts a server stand-in on data (a copy of the shipped data file when null) serving the repo's resource files; answers its port.</summary>
		public static int StartServer(string data = null)
		{
			if (data == null)
				data = DataFile();
			int port = FreePort();
			string res = Path.Combine(FirstScene.RepoRoot, "001_Champion", "Resources", "res");
			new Thread(() => GameServer.Program.Main(new[] { port.ToString(), res, data })) { IsBackground = true }.Start();
			return port;
		}

		/// <summary>A start of the program: the scene rebuilt, Config pointed at the port.</summary>
		public static void Start(int port)
		{
			EngineLoop.Clear();
			Environment.SetEnvironmentVariable("GAMESERVER_PORT", port.ToString());
			FirstScene.Build();
		}

		/// <summary>A copy of a shipped data file of the server stand-in (stubs/GameServer/file), its text changed by edit when given.</summary>
		public static string DataFile(Func<string, string> edit = null, string file = "player.json")
		{
			string data = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(file) + "-" + Guid.NewGuid().ToString("N") + ".json");
			string text = File.ReadAllText(Path.Combine(FirstScene.RepoRoot, "stubs", "GameServer", file));
			File.WriteAllText(data, edit == null ? text : edit(text));
			return data;
		}

		/// <summary>A new player's first start (no stored device data) against a fresh server stand-in (on data when given).</summary>
		public static void NewPlayer(string data = null)
		{
			int port = StartServer(data);
			PlayerPrefs.DeleteAll();
			Start(port);
		}

		/// <summary>A new player's first start, logged in as a guest.</summary>
		public static void GuestLogin(string data = null)
		{
			NewPlayer(data);
			Assert.True(Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
		}

		/// <summary>A new player's first start, at the main menu with the division ranking it asks for (DivisionLeagueManager.Init), which
		/// the server answers in real time, at times a frame after the panel shows; the league popup reads it once, as it opens.</summary>
		public static void ToMainMenu(string data = null)
		{
			GuestLogin(data);
			Assert.True(Run(() => Champion.Start.Screen.Find("MainPanel") != null && MonoSingleton<DivisionLeagueManager>.available
				&& MonoSingleton<DivisionLeagueManager>.instance.curRanking != null));
		}

		/// <summary>A new player's start, from the main menu through the arcade map's first NPC to the bout's Start.</summary>
		public static void ToArcadeBout(string data = null)
		{
			ToMainMenu(data);
			Champion.Start.Screen.Click("Arcade");
			Assert.True(Run(() => Champion.Start.Screen.Find("Spot1/NpcItem(Clone)") != null));
			Champion.Start.Screen.Click("Spot1/NpcItem(Clone)");
			Champion.Start.Screen.Click("Fight");
			Assert.True(Run(() => Labels("OpponentSearchPanel").Contains("Tommy Hands")));
			Champion.Start.Screen.Click("Start");
		}

		/// <summary>A new player's start, at gear management as the program reaches it (the message preview's glove message, its OK), the message popup closed.</summary>
		public static void ToGearManagement()
		{
			ToMainMenu();
			Assert.True(Run(() => Shown("MessagePreview")));
			Champion.Start.Screen.Click("MessagePreview");
			Assert.True(Run(() => Shown("GameMessageListItem1")));
			Champion.Start.Screen.Click("GameMessageListItem1");
			Assert.True(Run(() => Shown("GearDetailPopup/OK")));
			Champion.Start.Screen.Click("GearDetailPopup/OK");
			Assert.True(Run(() => Shown("GearManagementPanel") && Shown("99_99_30001")));
			Champion.Start.Screen.Click("MessagePopup/Close");
		}

		/// <summary>The texts of the labels under that object, "|" between them.</summary>
		public static string Labels(string under)
		{
			GameObject root = Champion.Start.Screen.Find(under);
			return root == null ? "" : string.Join("|", root.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)).Select(l => l.text));
		}

		/// <summary>Whether the object shows: a name, or a name and a path under it ("A/B/C").</summary>
		public static bool Shown(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			GameObject go = Champion.Start.Screen.Find(parts[0]);
			Transform t = go == null || parts.Length == 1 ? (go != null ? go.transform : null) : go.transform.Find(parts[1]);
			return t != null && t.gameObject.activeInHierarchy;
		}

		/// <summary>Steps frames until cond holds; the server answers in real time, so it waits up to 30 s.</summary>
		public static bool Run(Func<bool> cond)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!cond() && watch.Elapsed < TimeSpan.FromSeconds(30))
			{
				EngineLoop.Step();
				Thread.Sleep(2);
			}
			return cond();
		}
	}
}
