using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Champion.Start;
using UnityEngine;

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
			{
				data = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N") + ".json");
				File.Copy(Path.Combine(FirstScene.RepoRoot, "stubs", "GameServer", "player.json"), data);
			}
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

		/// <summary>A new player's first start (no stored device data) against a fresh server stand-in.</summary>
		public static void NewPlayer()
		{
			int port = StartServer();
			PlayerPrefs.DeleteAll();
			Start(port);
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
