using System;
using System.Linq;
using Champion.Start;
using TelteRex;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// A new player's first start and the account and credit screens, from the start as the program reaches them.
	/// </summary>
	[Collection("Engine")]
	public class SocialJobTests
	{
		static string[] Labels()
		{
			return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
		}

		/// <summary>A player who has made no character yet (stubs/GameServer/newplayer.json) starts as a guest.</summary>
		static string StartWithoutCharacter()
		{
			string data = FromTheStart.DataFile(null, "newplayer.json");
			FromTheStart.GuestLogin(data);
			return data;
		}

		[Fact]
		public void NewPlayerStartsTheIntroTutorialWhoseSkipGoesToTheTutorialFight()
		{
			StartWithoutCharacter();
			Assert.True(FromTheStart.Run(() => MonoSingleton<GameManager>.instance.sceneManager.SceneName == "IntroTutorialMode"));
			Assert.Null(Champion.Start.Screen.Find("MainPanel"));
			Champion.Start.Screen.Click("Skip");
			Assert.True(FromTheStart.Run(() => MonoSingleton<GameManager>.instance.sceneManager.SceneName == "TutorialFightMode"));
			EngineLoop.Clear();
		}

		[Fact]
		public void NewPlayerPicksAFaceAndCreatesTheCharacterAndATakenNicknameIsRefused()
		{
			string data = StartWithoutCharacter();
			Assert.True(FromTheStart.Run(() => MonoSingleton<GameManager>.instance.sceneManager.SceneName == "IntroTutorialMode"));
			// The tutorial fight after the cut-scene: each step takes only the command it asks for, twice (pressed until the step
			// moves on: a press spent on recovering from a groggy state does not count); the last one's end plays the outro, then character creation.
			Champion.Start.Screen.Click("Skip");
			IntroTutorialManager tutorial = MonoSingleton<IntroTutorialManager>.instance;
			foreach (string step in new[] { "JabReview Jab_L 1", "JabReview Jab_L 2", "HookReview Hook_L 1", "HookReview Hook_L 2" })
			{
				Func<string> now = () => tutorial.use ? tutorial.currentinGameTutorial.name + " " + tutorial.currentinGameTutorial.GetComponent<PlayMakerFSM>().ActiveStateName : "";
				Assert.True(FromTheStart.Run(() => now() == step));
				Assert.True(FromTheStart.Run(() =>
				{
					if (!GameManager.player.CheckState(Evdebex.InGame.BoxerState.Attack))
						Input.Press(step.Split(' ')[0] == "JabReview" ? "Jab" : "Hook", 0f, false);
					return now() != step;
				}));
			}
			Assert.True(FromTheStart.Run(() => MonoSingleton<GameManager>.instance.sceneManager.SceneName == "TutorialOutro"));
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("Contents/Nickname") != null));
			UIInput nickname = Champion.Start.Screen.Find("Contents/Nickname").GetComponent<UIInput>();
			Assert.True(FromTheStart.Run(() => nickname.value.Length > 0));   // Character/RequestRecommendNickname
			// The picker starts on the default face (ConstantTable DEFAULT_FACE_ITEM); the second one's pick shows its name and gauges.
			Assert.True(FromTheStart.Run(() => Labels().Contains("Classic")));   // once the intro cut-scene shows the contents
			Champion.Start.Screen.Click("CostumePickerItem(Clone)#2");
			Assert.Equal("Rugged", Champion.Start.Screen.Find("Contents/Face/Ethnicity").GetComponent<UILabel>().text);
			Assert.Equal("5", Champion.Start.Screen.Find("Contents/Face/Damage").GetComponent<UILabel>().text);

			Champion.Start.Screen.Type("Contents/Nickname", "Champion");
			Champion.Start.Screen.Click("Submit");
			Assert.True(FromTheStart.Run(() => Labels().Contains("This name is already taken.")));
			Champion.Start.Screen.Click("OkButton");

			Champion.Start.Screen.Type("Contents/Nickname", "NewBoxer");
			Champion.Start.Screen.Click("Submit");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Assert.Equal("NewBoxer", MonoSingleton<PCDataManager>.instance.userName);
			Assert.Matches("\"FACE_ID\": *10012", System.IO.File.ReadAllText(data));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheFriendPopupsGiftPointTabListsTheServersPointMails()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Friend");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("GiftPointTab") != null));
			// The tab hands its panel a parcel (Mail/DownloadFriendPointMailList answers from player.json).
			Champion.Start.Screen.Click("GiftPointTab");
			Assert.True(FromTheStart.Run(() => Labels().Contains("+10 points")));
			Assert.Contains("Rocky Jab", Labels());
			Assert.Contains("1 gifts waiting", Labels());
			EngineLoop.Clear();
		}

		[Fact]
		public void APlayerWithEveryTimeBoxSlotFullIsAskedForAReviewOnce()
		{
			string data = FromTheStart.DataFile(text => text
				.Replace("\"box3_id\": 0, \"box3_state\": 1", "\"box3_id\": 1, \"box3_state\": 2")
				.Replace("\"box4_id\": 0, \"box4_state\": 1", "\"box4_id\": 1, \"box4_state\": 2"));
			FromTheStart.ToMainMenu(data);
			// The boxes come after the menu is first shown (TimeBox/RequestTimeBoxInfo); back at the menu the prompt is queued.
			Assert.True(FromTheStart.Run(() => ReviewController.CheckShow()));
			Champion.Start.Screen.Click("Profile");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ProfilePanel") != null));
			Champion.Start.Screen.Click("Back");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ReviewPopup") != null));
			Champion.Start.Screen.Click("Good");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ReviewPopup") == null));
			Assert.False(ReviewController.CheckShow());
			EngineLoop.Clear();
		}
	}
}
