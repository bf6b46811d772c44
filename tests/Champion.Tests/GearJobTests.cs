using System.Linq;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// Gear management as the program reaches it from the main menu: the top menu's message preview opens the
	/// game messages, a message's glove opens its detail popup, and the owned glove's button goes to the
	/// GearManagementMode scene, which lists the player's gloves; Equip then a glove slot equips the selected one.
	/// </summary>
	[Collection("Engine")]
	public class GearJobTests
	{
		static bool Shown(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			GameObject go = Champion.Start.Screen.Find(parts[0]);
			Transform t = go == null || parts.Length == 1 ? (go != null ? go.transform : null) : go.transform.Find(parts[1]);
			return t != null && t.gameObject.activeInHierarchy;
		}

		[Fact]
		public void AMessagesGloveLeadsToGearManagementWhereEquipAndUnequipMoveTheMark()
		{
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Shown("GuestLogin")));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Shown("MainPanel") && Shown("MessagePreview")));

			Champion.Start.Screen.Click("MessagePreview");
			Assert.True(FromTheStart.Run(() => Shown("GameMessageListItem1")));
			Champion.Start.Screen.Click("GameMessageListItem1");
			Assert.True(FromTheStart.Run(() => Shown("GearDetailPopup/OK")));
			Champion.Start.Screen.Click("GearDetailPopup/OK");
			Assert.True(FromTheStart.Run(() => Shown("GearManagementPanel") && Shown("98_99_30002")));
			Assert.True(Shown("99_99_30001/Gear/Equipped") && !Shown("98_99_30002/Gear/Equipped"));
			Assert.Contains("Blue Glove", Object.FindObjectsOfType<UILabel>().Select(l => l.text));

			Champion.Start.Screen.Click("Equip");
			Champion.Start.Screen.Click("Slot2");
			Assert.True(FromTheStart.Run(() => Shown("98_99_30002/Gear/Equipped")));
			Assert.False(Shown("99_99_30001/Gear/Equipped"));

			Champion.Start.Screen.Click("99_99_30003");
			Champion.Start.Screen.Click("Equip");
			Champion.Start.Screen.Click("Slot3");
			Assert.True(FromTheStart.Run(() => Shown("99_99_30003/Gear/Equipped")));
			Champion.Start.Screen.Click("99_99_30003");
			Champion.Start.Screen.Click("Unequip");
			Assert.True(FromTheStart.Run(() => !Shown("99_99_30003/Gear/Equipped")));
			Assert.True(Shown("98_99_30002/Gear/Equipped"));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheArmorTabListsTheArmourAndEquipsAGuardInTheGuardSlot()
		{
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Shown("GuestLogin")));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Shown("MainPanel") && Shown("MessagePreview")));
			Champion.Start.Screen.Click("MessagePreview");
			Assert.True(FromTheStart.Run(() => Shown("GameMessageListItem1")));
			Champion.Start.Screen.Click("GameMessageListItem1");
			Assert.True(FromTheStart.Run(() => Shown("GearDetailPopup/OK")));
			Champion.Start.Screen.Click("GearDetailPopup/OK");
			Assert.True(FromTheStart.Run(() => Shown("GearManagementPanel/ArmorTab")));
			Champion.Start.Screen.Click("MessagePopup/Close");

			Champion.Start.Screen.Click("GearManagementPanel/ArmorTab");
			Assert.True(FromTheStart.Run(() => Shown("99_99_31001") && Shown("Slot6")));
			Assert.False(Shown("Slot2"));
			Champion.Start.Screen.Click("99_99_31001");
			Champion.Start.Screen.Click("Equip");
			Champion.Start.Screen.Click("Slot6");
			Assert.True(FromTheStart.Run(() => Shown("99_99_31001/Gear/Equipped")));
			EngineLoop.Clear();
		}
	}
}
