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
	/// The shop job from the start: the main menu's Shop button opens the shop, whose product list comes from the
	/// server stand-in; buying a cash pack reaches the server, which answers unpaid, and the program's error popup shows.
	/// </summary>
	[Collection("Engine")]
	public class ShopJobTests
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

		static string Labels(string under)
		{
			GameObject root = Champion.Start.Screen.Find(under);
			return root == null ? "" : string.Join("|", root.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)).Select(l => l.text));
		}

		[Fact]
		public void MainMenuShopShowsTheServersProductsAndAnUnpaidPurchaseShowsTheErrorPopup()
		{
			string data = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N") + ".json");
			File.Copy(Path.Combine(FirstScene.RepoRoot, "stubs", "GameServer", "player.json"), data);
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			new Thread(() => GameServer.Program.Main(new[] { port.ToString(), "", data })) { IsBackground = true }.Start();
			PlayerPrefs.DeleteAll();
			ShopService.ResetShopProductData();
			EngineLoop.Clear();
			Environment.SetEnvironmentVariable("GAMESERVER_PORT", port.ToString());
			FirstScene.Build();

			Assert.True(Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Champion.Start.Screen.Click("Shop");
			Assert.True(Run(() => Labels("ShopPanel").Contains("Gold Chest")));
			Assert.Equal("Shop|Handful of Stars|x100|1|Bag of Stars|x550|5|Gold Pouch|x1000|50|Gold Chest|x12000|500", Labels("ShopPanel"));

			Champion.Start.Screen.Click("Buy");
			Assert.True(Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Assert.Contains("code 98601", Labels("CommonPopup"));
			EngineLoop.Clear();
		}
	}
}
