/*
 * Runs the program's services against a local HTTP endpoint. The constructor finds a free loopback
 * port, starts an HttpListener on it with a background thread in Answer, and uses reflection to
 * point the Config singleton's account server host and port at it. Each test first fills acks (and
 * codes for error answers), then calls a service and pumps engine frames through Run until its
 * callback has fired. It then checks the parsed result and the "path body" lines recorded in seen.
 * xUnit builds a new instance for each test, so every test gets its own listener and empty
 * dictionaries, and Dispose closes the listener.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Champion.UI;
using Evdebex.DailyMission;
using Evdebex.Mail;
using Evdebex.UserData;
using TelteRex;
using TelteRex.Consts;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The screens' first requests through the program's own services and managers, answered by
	/// a small HTTP server on 127.0.0.1 and driven by the engine's frame loop.
	/// </summary>
	[Collection("Engine")]
	public class ServiceTests : IDisposable
	{
		readonly HttpListener server = new HttpListener();
		/// <summary>"path body" of each request, in order.</summary>
		readonly List<string> seen = new List<string>();
		/// <summary>The ACK object by path; a path not here is answered with its code from codes, or an empty ack.</summary>
		readonly Dictionary<string, string> acks = new Dictionary<string, string>();
		readonly Dictionary<string, int> codes = new Dictionary<string, int>();

		public ServiceTests()
		{
			// Binding to port 0 makes the OS pick a free port; the probe is stopped at once so the
			// HttpListener can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			// A background thread keeps Answer's blocking GetContext loop from holding the test
			// process open after the tests finish.
			Thread thread = new Thread(Answer);
			thread.IsBackground = true;
			thread.Start();

			// The scene's UI root (the UI manager that hears of profile changes sits on it) and Config.
			if (UnityEngine.Object.FindObjectOfType<UIRoot>() == null)
			{
				GameObject root = new GameObject("UI Root");
				root.AddComponent<UIRoot>();
				GameObject camera = new GameObject("Camera");
				camera.transform.SetParent(root.transform, false);
				camera.AddComponent<Camera>();
				camera.AddComponent<UICamera>();
			}
			// A Config already in the scene is reused; a new one gets an empty JSON object as its
			// string table.
			Config config = UnityEngine.Object.FindObjectOfType<Config>();
			if (config == null)
			{
				config = new GameObject("Config").AddComponent<Config>();
				Set(config, "_stringTable", new TextAsset("{}"));
			}
			Set(config, "_accountServer", AccountServerUrlSource.GetFromConfig);
			Set(config, "_accountServerHost", "127.0.0.1");
			Set(config, "_accountServerPort", port);
			// Services read MonoSingleton<Config>.instance, so this must be the same object whose
			// account server fields were just set.
			Assert.Same(config, MonoSingleton<Config>.instance);
		}

		public void Dispose()
		{
			// Closing the listener makes the pending GetContext in Answer throw; the empty catch
			// then ends the loop and the thread.
			server.Close();
		}

		void Answer()
		{
			try
			{
				while (server.IsListening)
				{
					HttpListenerContext ctx = server.GetContext();
					// The leading slash is dropped, so a request to /Shop/RequestShopProductList
					// is recorded and looked up as "Shop/RequestShopProductList", the form used as
					// keys in acks and codes (matched case-sensitively).
					string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
					string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					string ack;
					int code;
					lock (seen)
					{
						seen.Add(path + " " + body);
						// A path with no entry in codes answers with code 0, which the services
						// treat as success; codes["Character/requestCheckValidateNickname"] =
						// 15003 comes back as the result's errorCode 15003.
						code = codes.TryGetValue(path, out code) ? code : 0;
						ack = acks.TryGetValue(path, out ack) ? ack : "{}";
					}
					// The ACK text is pasted into the envelope unescaped, so every value in acks
					// must itself be a valid JSON value.
					byte[] bytes = Encoding.UTF8.GetBytes("{\"RESULT_CODE\":" + code + ",\"RESULT_MSG\":\"\",\"ACK\":" + ack + "}");
					ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					ctx.Response.Close();
				}
			}
			catch (Exception)
			{
			}
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>
		/// Runs until cond holds or 20 seconds pass. The final Assert checks cond again, so a
		/// timeout fails the test instead of returning silently; the short sleep gives the server
		/// thread time to answer between frames.
		/// </summary>
		static void Run(Func<bool> cond)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!cond() && watch.Elapsed < TimeSpan.FromSeconds(20))
			{
				EngineLoop.Step();
				Thread.Sleep(2);
			}
			Assert.True(cond());
		}

		[Fact]
		public void ShopListIsAskedOnceAndHandedToTheCaller()
		{
			acks["Shop/RequestShopProductList"] = "{\"PRODUCT_LIST\":[{\"order\":1,\"productId\":101,\"sale\":true,\"price\":300}],\"ROTATION_LIST\":[]}";
			// The product list is cached across calls, so it is cleared first to make this test's
			// call really send a request.
			ShopService.ResetShopProductData();
			ShopService.ShopProductInfo info = null;
			ShopService.RequestShopProductData((result, i) => info = i);
			Run(() => info != null);
			Assert.Equal(101, info.products[0].productId);
			Assert.Equal(300, info.products[0].price);

			// The list is kept: the next shop visit is answered without a request.
			ShopService.ShopProductInfo again = null;
			// Answered from the cache without pumping frames: the same object comes back, and seen
			// still holds only the first request.
			ShopService.RequestShopProductData((result, i) => again = i);
			Assert.Same(info, again);
			Assert.Equal(new[] { "Shop/RequestShopProductList {\"RESET_ROTATION\":false}" }, seen.ToArray());
		}

		[Fact]
		public void MailboxDownloadsTheListAndDropsADeletedMail()
		{
			acks["Mail/DownloadMailList"] = "{\"MAIL_LIST\":[{\"MailIdx\":7,\"MailSubType\":3},{\"MailIdx\":8,\"MailSubType\":3}]}";
			MaldivesMailPost post = MaldivesMailPost.Instance;
			MaldivesResult loaded = null;
			post.LoadMail(r => loaded = r);
			Run(() => loaded != null);
			Assert.True(loaded.isSuccess);
			Assert.Equal(2, post.MailCount);

			MaldivesResult deleted = null;
			// MailList[0] is mail 7, the first in the downloaded list, so deleting it leaves only
			// mail 8; seen[0] is the download and seen[1] the delete.
			MailService.DeleteMail(post.MailList[0], r => deleted = r);
			Run(() => deleted != null);
			Assert.Equal(8L, Assert.Single(post.MailList).MailIdx);
			Assert.Equal("Mail/DeleteMail {\"MAIL_IDX\":7}", seen[1]);
		}

		[Fact]
		public void MissionRewardClaimSendsTheIdsAndReturnsTheMissionValues()
		{
			acks["DailyMission/RequestCompletedDailyMission"] = "{\"MISSION_DATA\":{\"MissionValue1\":5,\"MissionValue2\":1}}";
			DailyMissionStatus status = null;
			AchievementManager.RequestMissionRewarded(new[] { 3, 4 }, (result, s) => status = s);
			Run(() => status != null);
			Assert.Equal(5, status.MissionValue1);
			Assert.Equal("DailyMission/RequestCompletedDailyMission {\"MISSION_ID_LIST\":[3,4]}", Assert.Single(seen));
		}

		[Fact]
		public void ClanIsCreatedWithAName()
		{
			// A logged-in player (member 5, 1000 gold); the ack takes the clan's price off.
			MonoSingleton<PCDataManager>.instance.InitProfile(new ProfileData { MemberIdx = 5, Gold = 1000 });
			// The ack's GOLD of 700 replaces the profile's 1000, which is why money reads 700
			// afterwards.
			acks["Clan/CreateClan"] = "{\"USER_DATA\":{\"GOLD\":700},\"CLAN_INFO\":{\"ClanIdx\":41,\"Name\":\"Champs\"},\"CLAN_MEMBER_LIST\":[{\"MemberIdx\":5}]}";
			ClanManager clans = MonoSingleton<ClanManager>.instance;
			bool done = false;
			clans.CreateClan(false, "Champs", "clanmark1", "hello", true, () => done = true);
			Run(() => done);
			Assert.Equal(41L, clans.ClanIdx);
			Assert.Equal("Champs", clans.clanInfo.Name);
			Assert.Equal(5L, clans.myClanMemberInfo.MemberIdx);
			Assert.Equal(41L, MonoSingleton<PCDataManager>.instance.ClanIdx);
			Assert.Equal(700L, MonoSingleton<PCDataManager>.instance.money);
			Assert.StartsWith("Clan/CreateClan {\"CLAN_NAME\":\"Champs\",\"SYMBOL_MARK_ID\":\"clanmark1\"", Assert.Single(seen));
		}

		[Fact]
		public void ClanCreatePopupRefusesANameOutsideTwoToSixteenCharacters()
		{
			GameObject go = new GameObject("ClanCreatePopup");
			UIClanCreatePopup popup = go.AddComponent<UIClanCreatePopup>();
			UIInput input = new GameObject("Name").AddComponent<UIInput>();
			UICustomButton ok = new GameObject("Ok").AddComponent<UICustomButton>();
			Set(popup, "_nameInput", input);
			Set(popup, "_okBtn", ok);
			// "C" has 1 character and "ChampionsOfTheRing" has 18, both outside the range;
			// "Champs" has 6 and enables the button.
			foreach (string name in new[] { "C", "ChampionsOfTheRing" })
			{
				input.value = name;
				popup.OnInputText();
				Assert.False(ok.isEnabled, name);
			}
			input.value = "Champs";
			popup.OnInputText();
			Assert.True(ok.isEnabled);
			UnityEngine.Object.Destroy(go);
		}

		[Fact]
		public void CharacterCreationRecommendsANameRefusesADuplicateAndCreates()
		{
			acks["Character/RequestRecommendNickname"] = "{\"USER_NAME\":\"Rocky12\"}";
			codes["Character/requestCheckValidateNickname"] = 15003;
			acks["Character/RequestCreateCharacter"] = "{\"FACE_ID\":9}";
			string recommended = null;
			CharacterService.RequestRecommentNickname((result, name) => recommended = name);
			Run(() => recommended != null);
			Assert.Equal("Rocky12", recommended);

			MaldivesResult check = null;
			CharacterService.RequestCheckDuplicatedName("Taken", r => check = r);
			Run(() => check != null);
			Assert.False(check.isSuccess);
			Assert.Equal(15003, check.errorCode);

			int face = 0;
			// A failed result maps to -1 rather than 0, so Run's face != 0 condition still ends on
			// failure and the Assert below reports the wrong value.
			CharacterService.RequestCreateCharacter("Rocky12", "hi", "US", 2, (result, f) => face = result.isSuccess ? f : -1);
			Run(() => face != 0);
			Assert.Equal(9, face);
			// seen[0] is the nickname recommendation; the check request's path keeps its lowercase
			// first letter, matching the codes key above.
			Assert.Equal("Character/requestCheckValidateNickname {\"USER_NAME\":\"Taken\"}", seen[1]);
			Assert.StartsWith("Character/RequestCreateCharacter {\"USER_NAME\":\"Rocky12\",\"COUNTRY\":\"US\"", seen[2]);
		}
	}
}
