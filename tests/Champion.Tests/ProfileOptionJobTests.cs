/*
 * Drives the running program from the main menu through its Profile and Option screens by clicking
 * named objects, then checks what the screens show and what was stored in PlayerPrefs, the
 * notification settings and the login state. Each screen test starts with FromTheStart.ToMainMenu
 * and ends with EngineLoop.Clear, and a condition that is met only after later frames is checked
 * through FromTheStart.Run. The last test calls ProfilePictureService directly, with no screen.
 */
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
		/// <summary>
		/// Only labels active in the hierarchy are collected, so text left on hidden panels or tabs
		/// cannot satisfy a check.
		/// </summary>
		static string[] Labels()
		{
			return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
		}

		[Fact]
		public void ProfileShowsThePlayersNameAndLevel()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Profile");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ProfilePanel") != null));
			Assert.True(FromTheStart.Run(() => Labels().Contains("Rookie") && Labels().Contains("Lv.1")));
			// MainPanel is no longer found once the profile shows, so the profile is not drawn
			// over the main menu.
			Assert.Null(Champion.Start.Screen.Find("MainPanel"));
			EngineLoop.Clear();
		}

		[Fact]
		public void OptionPopupStoresTheVibrationToggleAndSoundStep()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Option");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("OptionPopup") != null));
			EngineLoop.RunFrames(5);   // the tab takes input once its saved values are shown
			// The default of 1 makes a missing key read as full volume, so this holds whether or
			// not a volume was saved before.
			Assert.Equal(1f, PlayerPrefs.GetFloat("Options/SoundVolume", 1f));
			Champion.Start.Screen.Click("Vibration");
			Champion.Start.Screen.Click("SoundMinus");
			// With a default of 1, reading 0 proves the click wrote vibration off rather than
			// leaving the key absent.
			Assert.Equal(0, PlayerPrefs.GetInt("Options/Vibration", 1));
			// One SoundMinus step from 1.0 gives 0.9; comparing to three decimals absorbs float
			// rounding in the stored value.
			Assert.Equal(0.9f, PlayerPrefs.GetFloat("Options/SoundVolume", 1f), 3);
			Champion.Start.Screen.Click("Close");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("OptionPopup") == null));
			EngineLoop.Clear();
		}

		[Fact]
		public void OptionTabsNotificationsOffAccountIdRefusedLinkAndWithdrawBackToTheLogin()
		{
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Option");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("OptionPopup") != null));
			Champion.Start.Screen.Click("NotificationTabButton");
			EngineLoop.RunFrames(5);   // the tab takes input once its saved values are shown
			// Notifications start allowed for ALL, and one click on All turns the whole set off.
			Assert.True(TelteRex.MaldivesNotification.Instance.IsAllowedNotification(Evdebex.Notification.NotificationTypes.ALL));
			Champion.Start.Screen.Click("All");
			Assert.False(TelteRex.MaldivesNotification.Instance.IsAllowedNotification(Evdebex.Notification.NotificationTypes.ALL));

			Champion.Start.Screen.Click("SupportTabButton");
			// The Support tab's label is built from the UID that PCDataManager holds.
			Assert.Equal("Account ID: " + PCDataManager.instance.UID, Champion.Start.Screen.Find("AccountId").GetComponent<UILabel>().text);

			// Linking Facebook: its sign-in answers an error, and the program's own popup says so.
			Champion.Start.Screen.Click("GameTabButton");
			Champion.Start.Screen.Click("LinkFacebook");
			Assert.True(FromTheStart.Run(() => Labels().Contains("The account could not be signed in.")));
			Champion.Start.Screen.Click("OkButton");
			// The error popup must be gone before Withdraw is clicked, so the next CommonPopup
			// text that is seen is the confirmation's.
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("CommonPopup") == null));
			Champion.Start.Screen.Click("Withdraw");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Delete this account and all its progress?")));
			// This OK confirms the deletion; the next one dismisses the answer and sends the
			// player back to the login screen.
			Champion.Start.Screen.Click("OkButton");
			Assert.True(FromTheStart.Run(() => Labels().Contains("Your account has been deleted.")));   // GameAuth/Withdraw
			Champion.Start.Screen.Click("OkButton");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("GuestLogin") != null));   // GameAuth/Logout, the game restarted
			// After the logout, no game token is kept.
			Assert.False(GameService.hasGameToken);
			EngineLoop.Clear();
		}

		[Fact]
		public void NotificationTypeCannotBeTurnedOnWhileAllIsOff()
		{
			TelteRex.MaldivesNotification.Instance.InitNotifications(null);   // a new process's settings: another test may have changed them
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Option");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("OptionPopup") != null));
			Champion.Start.Screen.Click("NotificationTabButton");
			EngineLoop.RunFrames(5);
			UIToggle skill = Champion.Start.Screen.Find("Notification/SkillTraining").GetComponent<UIToggle>();
			// The toggle's starting value is read rather than assumed, so the check holds for
			// either stored setting.
			bool before = skill.value;
			Champion.Start.Screen.Click("Notification/SkillTraining");   // OnSkillTrainingChanged stores it
			Assert.Equal(!before, skill.value);
			Assert.Equal(!before, TelteRex.MaldivesNotification.Instance.IsAllowedNotification(Evdebex.Notification.NotificationTypes.SKILL_TRAIN_DONE));
			// This click leaves All off, which the next click depends on.
			Champion.Start.Screen.Click("Notification/All");
			Champion.Start.Screen.Click("Notification/DefenceResult");   // OnDefenceResultChanged pushes it back off
			// Both the toggle on screen and the stored permission stay off.
			Assert.False(Champion.Start.Screen.Find("Notification/DefenceResult").GetComponent<UIToggle>().value);
			Assert.False(TelteRex.MaldivesNotification.Instance.IsAllowedNotification(Evdebex.Notification.NotificationTypes.DEFENCE_RESULT));
			EngineLoop.Clear();
		}

		[Fact]
		public void AProfilePictureFromALocalPathIsHandedToTheCallback()
		{
			bool called = false;
			// No frames are stepped between this call and the assert, so the callback must run
			// within the call and report success for the given path.
			ProfilePictureService.SetProfilePicture((Texture2D)null, "Textures/Profile/Default", false, null, (result, texture) => called = result.isSuccess);
			Assert.True(called);
		}
	}
}
