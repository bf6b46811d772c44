using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Evdebex.UserData;
using TelteRex;
using TelteRex.Consts;
using TelteRex.LitJson;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The network layer through the program's own code: SendPacket against a small HTTP server
	/// on 127.0.0.1 (driven by the engine's frame loop), and an Intent made from an ack given to a
	/// manager. The engine is one per process, so these cases share one class.
	/// </summary>
	[Collection("Engine")]
	public class CoreBootTests
	{
		/// <summary>Steps frames until cond holds; HTTP answers come in real time, so it also waits.</summary>
		static bool Run(Func<bool> cond)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!cond() && watch.Elapsed < TimeSpan.FromSeconds(20))
			{
				EngineLoop.Step();
				Thread.Sleep(2);
			}
			return cond();
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>The scene's Config, pointed at 127.0.0.1:port (its URL source is the config's host and port).</summary>
		static void PointConfigAt(int port)
		{
			Config config = UnityEngine.Object.FindObjectOfType<Config>();
			if (config == null)
			{
				config = new GameObject("Config").AddComponent<Config>();
				Set(config, "_stringTable", new TextAsset("{}"));
			}
			Set(config, "_accountServerPort", port);
			Assert.Same(config, MonoSingleton<Config>.instance);
			Assert.Equal("http://127.0.0.1:" + port, config.accountServerUrl);
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>Answers as the game's server does: path, SESSION_KEY header and body are noted; the path picks the answer.</summary>
		static HttpListener Serve(int port, List<string> seen, Func<string, string> answer)
		{
			HttpListener server = new HttpListener();
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			Thread thread = new Thread(() =>
			{
				try
				{
					while (server.IsListening)
					{
						HttpListenerContext ctx = server.GetContext();
						string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
						string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
						lock (seen)
							seen.Add(string.Format("{0} {1} {2} {3}", ctx.Request.HttpMethod, path, ctx.Request.Headers["SESSION_KEY"], body));
						byte[] bytes = Encoding.UTF8.GetBytes(answer(path));
						ctx.Response.ContentType = "application/json";
						ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
						ctx.Response.Close();
					}
				}
				catch (Exception)
				{
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return server;
		}

		[Fact]
		public void SendPacketPostsJsonAndTurnsTheAnswerIntoAResult()
		{
			int port = FreePort();
			List<string> seen = new List<string>();
			MaldivesResult result = null;
			JsonData ack = null;
			TelteRex.Core.MaldivesWWW.ResultListener listener = (r, q, a) => { result = r; ack = a; };

			using (HttpListener server = Serve(port, seen, path => path == "GameAuth/Login"
				? "{\"RESULT_CODE\":0,\"RESULT_MSG\":\"\",\"ACK\":{\"SESSION_KEY\":77,\"MEMBER_IDX\":5,\"GAME_TOKEN\":\"tok\"}}"
				: "{\"RESULT_CODE\":15002,\"RESULT_MSG\":\"name taken\",\"ACK\":{}}"))
			{
				PointConfigAt(port);
				JsonData login = new JsonData();
				login["LOGIN_PARAM"] = "guest";
				TelteRexController.Instance.SendPacket("GameAuth/Login", login, listener);
				Assert.True(Run(() => result != null));
				Assert.True(result.isSuccess, result.ToString());
				Assert.Equal(77L, (long)ack["SESSION_KEY"]);
				TelteRexController.Instance.OnLogin();

				// A server error code; the request now carries the session from the login ack.
				result = null;
				TelteRexController.Instance.SendPacket("Character/RequestCheckDuplicatedName", null, listener);
				Assert.True(Run(() => result != null));
				Assert.False(result.isSuccess);
				Assert.Equal(MaldivesResult.ErrorTag.SERVER, result.errorTag);
				Assert.Equal(15002, result.errorCode);
				Assert.Equal("name taken", result.detailMessage);
				Assert.Equal(new[] { "POST GameAuth/Login  {\"LOGIN_PARAM\":\"guest\"}", "POST Character/RequestCheckDuplicatedName 77 {}" }, seen.ToArray());
				server.Stop();
			}

			// Nothing listens any more: a client error, not an exception.
			result = null;
			TelteRexController.Instance.SendPacket("Game/requestGameData", new JsonData(), listener);
			Assert.True(Run(() => result != null));
			Assert.Equal(MaldivesResult.ErrorTag.CLIENT, result.errorTag);
			Assert.True(result.Equals(ClientErrorResultCode.NetworkError), result.ToString());
			Assert.Null(ack);
		}

		[Fact]
		public void AnIntentMadeFromTheGameDataAckFillsAManager()
		{
			// The ack section as Game/requestGameData gives it, mapped the way GameService.LoadGameData does.
			JsonData ack = JsonMapper.ToObject("{\"PLAY_RECORD\":[{\"Type\":1,\"SubType\":0,\"Value\":12},{\"Type\":2,\"SubType\":3,\"Value\":4}]}");
			Intent intent = new Intent();
			intent["PLAY_RECORD"] = JsonMapper.ToObject<List<PlayLog>>(ack["PLAY_RECORD"].ToJson());
			intent.AddIntentData("SEASON", 3);
			Assert.True(intent.Contains("PLAY_RECORD"));
			Assert.False(intent.Contains("USER_DATA"));
			Assert.Null(intent["USER_DATA"]);
			Assert.Equal(3L, intent.GetValue<long>("SEASON"));

			// The manager's own Init() asks the server for the record; nothing answers on this port.
			PointConfigAt(FreePort());
			PlayLogManager manager = MonoSingleton<PlayLogManager>.instance;
			manager.Init(intent);
			Assert.Equal(2, manager.LogList.Count);
			Assert.Equal(12L, manager.LogList[0].Value);
			Assert.Equal((short)3, manager.LogList[1].Subtype);
			Assert.Same(manager, MonoSingleton<PlayLogManager>.instance);
		}
	}
}
