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
		[Fact]
		public void AMessagesGloveLeadsToGearManagementWhereEquipAndUnequipMoveTheMark()
		{
			FromTheStart.ToMainMenu();
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("MessagePreview")));

			Champion.Start.Screen.Click("MessagePreview");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GameMessageListItem1")));
			Champion.Start.Screen.Click("GameMessageListItem1");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearDetailPopup/OK")));
			Champion.Start.Screen.Click("GearDetailPopup/OK");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearManagementPanel") && FromTheStart.Shown("98_99_30002")));
			Assert.True(FromTheStart.Shown("99_99_30001/Gear/Equipped") && !FromTheStart.Shown("98_99_30002/Gear/Equipped"));
			Assert.Contains("Blue Glove", Object.FindObjectsOfType<UILabel>().Select(l => l.text));

			Champion.Start.Screen.Click("Equip");
			Champion.Start.Screen.Click("Slot2");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("98_99_30002/Gear/Equipped")));
			Assert.False(FromTheStart.Shown("99_99_30001/Gear/Equipped"));

			Champion.Start.Screen.Click("99_99_30003");
			Champion.Start.Screen.Click("Equip");
			Champion.Start.Screen.Click("Slot3");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("99_99_30003/Gear/Equipped")));
			Champion.Start.Screen.Click("99_99_30003");
			Champion.Start.Screen.Click("Unequip");
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("99_99_30003/Gear/Equipped")));
			Assert.True(FromTheStart.Shown("98_99_30002/Gear/Equipped"));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheArmorTabListsTheArmourAndEquipsAGuardInTheGuardSlot()
		{
			FromTheStart.ToGearManagement();

			Champion.Start.Screen.Click("GearManagementPanel/ArmorTab");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("99_99_31001") && FromTheStart.Shown("Slot6")));
			Assert.False(FromTheStart.Shown("Slot2"));
			Champion.Start.Screen.Click("99_99_31001");
			Champion.Start.Screen.Click("Equip");
			Champion.Start.Screen.Click("Slot6");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("99_99_31001/Gear/Equipped")));
			EngineLoop.Clear();
		}
	}
}
