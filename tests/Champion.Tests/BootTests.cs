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
		static string Labels()
		{
			return string.Join("|", UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => l.text));
		}

		[Fact]
		public void NewPlayerReachesTheMainMenuThenLogsInAgainAndSeesTheNetworkErrorWithoutServer()
		{
			string data = FromTheStart.DataFile();
			int port = FromTheStart.StartServer(data);
			PlayerPrefs.DeleteAll();

			FromTheStart.Start(port);
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Champion.Start.Screen.Click("OpenMenu");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Rookie")));
			Assert.Contains("5000", Labels());
			Assert.Contains("\"MEMBER_IDX\": 100001", File.ReadAllText(data));

			FromTheStart.Start(port);
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Assert.Null(Champion.Start.Screen.Find("LoginPanel"));
			Assert.Contains("\"NEXT_MEMBER_IDX\": 100002", File.ReadAllText(data));

			PlayerPrefs.DeleteAll();
			FromTheStart.Start(FromTheStart.FreePort());
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Assert.Null(Champion.Start.Screen.Find("MainPanel"));
			EngineLoop.Clear();
		}
	}
}
