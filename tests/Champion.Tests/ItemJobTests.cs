using System.Linq;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The gear screens that gear management leads to, reached as the program reaches gear management from the main
	/// menu (the top menu's message preview, a message's glove, its detail popup's button).
	/// </summary>
	[Collection("Engine")]
	public class ItemJobTests
	{
		/// <summary>From the main menu: the Training panel's costume shop, then its Makeup screen.</summary>
		static void ToMakeup()
		{
			// Needs the main menu already up, as after FromTheStart.ToMainMenu. Each click waits
			// until its target shows, because the panels arrive a few frames later.
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("Training")));
			Champion.Start.Screen.Click("Training");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("TrainingPanel/CostumeShop")));
			Champion.Start.Screen.Click("TrainingPanel/CostumeShop");
			// Makeup is clicked only once the training panel has gone, so the click lands on the
			// costume panel after the switch.
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("AvatarDecoPanel/Makeup") && !FromTheStart.Shown("TrainingPanel")));
			Champion.Start.Screen.Click("AvatarDecoPanel/Makeup");
		}

		/// <summary>
		/// Unlike FromTheStart.Shown, which finds an object by name, this matches a label's whole
		/// text anywhere on screen. For example, Showing("10") matches a label reading "10" but not
		/// one reading "100".
		/// </summary>
		static bool Showing(string text)
		{
			return Object.FindObjectsOfType<UILabel>().Any(l => l.text == text && l.gameObject.activeInHierarchy);
		}

		[Fact]
		public void UpgradeRefusesAMaterialBeyondTheGoldThenLevelsUpWithOneWithin()
		{
			FromTheStart.ToGearManagement();
			Champion.Start.Screen.Click("99_99_30001");
			Champion.Start.Screen.Click("Upgrade");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearUpgradePanel") && FromTheStart.Shown("98_99_30002") && FromTheStart.Shown("99_99_30003")));
			Assert.True(Showing("Red Glove") && Showing("Lv.1"));

			// Picking this glove shows its gold cost. Upgrading with it must be refused with the
			// not-enough-gold popup.
			Champion.Start.Screen.Click("98_99_30002");
			Assert.True(Showing("9000 G"));
			Champion.Start.Screen.Click("Upgrade");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("CommonPopup") && Showing("Not enough gold")));
			Champion.Start.Screen.Click("CommonPopup/CancelButton");
			// A second click on the same glove unpicks it, so only 99_99_30003 is the material for
			// the upgrade that follows.
			Champion.Start.Screen.Click("98_99_30002");

			Champion.Start.Screen.Click("99_99_30003");
			Champion.Start.Screen.Click("Upgrade");
			// The level-up is done once Lv.2 shows and the used material has left the list.
			Assert.True(FromTheStart.Run(() => Showing("Lv.2") && !FromTheStart.Shown("99_99_30003")));
			Assert.True(Showing("4500"));
			EngineLoop.Clear();
		}

		[Fact]
		public void UpgradeByRarityPicksOnlyThatRaritysPlainNoneGear()
		{
			FromTheStart.ToGearManagement();
			Champion.Start.Screen.Click("99_99_30001");
			Champion.Start.Screen.Click("Upgrade");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearUpgradePanel") && FromTheStart.Shown("GearUpgradePanel/Rarities/Common")));
			for (int i = 0; i < 5; i++)
				EngineLoop.Step(); // the rarity toggles take their clicks from their Start
			Champion.Start.Screen.Click("GearUpgradePanel/Rarities/Rare"); // the Blue Glove: PremiumGear Normal, not picked
			// The Rare toggle picks nothing, because the Blue Glove's premium kind rules it out.
			Assert.True(Showing("Materials 0/5"));
			Champion.Start.Screen.Click("GearUpgradePanel/Rarities/Common"); // the Green Glove: PremiumGear None
			Assert.True(Showing("Materials 1/5") && Showing("500 G"));
			EngineLoop.Clear();
		}

		[Fact]
		public void UpgradesDetailBeforeAnyMaterialIsPickedOpensNothingAndThrowsNothing()
		{
			FromTheStart.ToGearManagement();
			Champion.Start.Screen.Click("99_99_30001");
			Champion.Start.Screen.Click("Upgrade");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearUpgradePanel/Detail") && FromTheStart.Shown("99_99_30003")));
			// The error count is kept before the click, so any exception logged in the following
			// frames shows as a rise.
			int errors = EngineLoop.errors.Count;
			Champion.Start.Screen.Click("GearUpgradePanel/Detail"); // no material picked yet
			for (int i = 0; i < 10; i++)
				EngineLoop.Step();
			Assert.Equal(errors, EngineLoop.errors.Count);
			// With no material picked, the Detail click must open no glove popup.
			Assert.False(FromTheStart.Shown("UIGloveDetailPopup"));

			// Once a material is picked, the same Detail click opens the popup.
			Champion.Start.Screen.Click("99_99_30003");
			Champion.Start.Screen.Click("GearUpgradePanel/Detail");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("UIGloveDetailPopup")));
			EngineLoop.Clear();
		}

		[Fact]
		public void DismantleListsOnlyGearWithMaxOptionsAndSellListsOnlyUnequippedGear()
		{
			FromTheStart.ToGearManagement();
			// The sell list leaves out 99_99_30001, the glove that gear management shows as
			// equipped.
			Champion.Start.Screen.Click("Sell");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearSellPanel") && FromTheStart.Shown("98_99_30002") && FromTheStart.Shown("99_99_30003")));
			Assert.False(FromTheStart.Shown("99_99_30001"));

			// The dismantle tab narrows the list further: 98_99_30002 stays and 99_99_30003 goes.
			Champion.Start.Screen.Click("DismantleTab");
			Assert.True(FromTheStart.Shown("98_99_30002"));
			Assert.False(FromTheStart.Shown("99_99_30003"));
			Champion.Start.Screen.Click("98_99_30002");
			Assert.True(FromTheStart.Run(() => Showing("10")));
			Champion.Start.Screen.Click("Dismantle");
			// A dismantled glove leaves the list once the server answers.
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("98_99_30002")));

			Champion.Start.Screen.Click("SellTab");
			Champion.Start.Screen.Click("99_99_30003");
			Champion.Start.Screen.Click("Sell");
			// The sold glove leaves the sell list, and the label the fact expects after the sale
			// appears.
			Assert.True(FromTheStart.Run(() => !FromTheStart.Shown("99_99_30003") && Showing("5300")));
			EngineLoop.Clear();
		}

		[Fact]
		public void InventoryExpansionBuysTheNextStepThenRefusesTheOneBeyondTheCash()
		{
			FromTheStart.ToGearManagement();
			Champion.Start.Screen.Click("Expand");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("CommonCostPopup") && Showing("100")));
			Champion.Start.Screen.Click("CommonCostPopup/Pay");
			// The first step is paid, and the popup's OK is clicked before the next Expand so that
			// the two popups do not overlap.
			Assert.True(FromTheStart.Run(() => Showing("4/55") && Showing("Inventory expanded")));
			Champion.Start.Screen.Click("CommonPopup/OkButton");

			Champion.Start.Screen.Click("Expand");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("CommonCostPopup") && Showing("200")));
			Champion.Start.Screen.Click("CommonCostPopup/Pay");
			// The second step costs more than the player has, so the missing-resource popup opens
			// instead.
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("CommonRequireResourcePopup")));
			// The slot count is unchanged, which shows that nothing was bought.
			Assert.True(Showing("4/55"));
			EngineLoop.Clear();
		}
			[Fact]
		public void GradeUpListsTheMaterialsStaysOffShortOfThemAndGradesUpAGloveThatHasThem()
		{
			FromTheStart.ToGearManagement();
			Champion.Start.Screen.Click("Materials");
			// The materials popup must list the one Glove Tape the player holds.
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GradeUpMaterialPopup") && Showing("Glove Tape") && Showing("x1")));
			Champion.Start.Screen.Click("GradeUpMaterialPopup/Close");
			Champion.Start.Screen.Click("99_99_30003");
			Champion.Start.Screen.Click("GradeUp");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearGradeUpPanel") && Showing("1/3 short")));
			Champion.Start.Screen.Click("GradeUp");
			// Run cannot be used here because the wait is for something not to happen. Stepping
			// 100 frames with 10 ms sleeps gives the server time to answer before the effect panel
			// is checked.
			for (int i = 0; i < 100; i++) { EngineLoop.Step(); System.Threading.Thread.Sleep(10); }
			Assert.False(FromTheStart.Shown("GearGradeUpEffectPanel"));

			Champion.Start.Screen.Click("Back");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearManagementPanel") && FromTheStart.Shown("99_99_30001")));
			Champion.Start.Screen.Click("99_99_30001");
			Champion.Start.Screen.Click("GradeUp");
			// 99_99_30001 has all the materials it needs, so GradeUp goes through and shows the
			// effect panel.
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearGradeUpPanel") && Showing("1/1")));
			Champion.Start.Screen.Click("GradeUp");
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("GearGradeUpEffectPanel") && Showing("4000")));
			EngineLoop.Clear();
		}

		[Fact]
		public void CostumeShopsMakeupWearsAnOwnedHairRefusesOneBeyondTheStarsAndBuysOneWithin()
		{
			FromTheStart.ToMainMenu();
			ToMakeup();
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("OutfitPanel/ItemList") && FromTheStart.Shown("CostumeListItem1")));
			// Only one of the three hair costumes is owned at the start.
			Assert.True(Showing("Owned 1 / 3") && Showing("[Hair]"));

			Champion.Start.Screen.Click("CostumeListItem2");
			Assert.True(Showing("Buzz Cut") && Showing("Wear"));
			Champion.Start.Screen.Click("Wear");
			// Wearing the owned Buzz Cut swaps its Wear button for the Worn mark.
			Assert.True(FromTheStart.Run(() => Showing("Worn") && !Showing("Wear")));

			Champion.Start.Screen.Click("CostumeListItem1");
			Assert.True(Showing("Afro") && Showing("500"));
			Champion.Start.Screen.Click("Buy");
			// The Afro costs more than the player has, so Buy opens the missing-resource popup,
			// which is closed before the next pick.
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("CommonRequireResourcePopup")));
			Champion.Start.Screen.Click("CommonRequireResourcePopup/Close");

			Champion.Start.Screen.Click("CostumeListItem0");
			Assert.True(Showing("Mohawk") && Showing("100"));
			Champion.Start.Screen.Click("Buy");
			// The Mohawk is bought: its price goes away, the owned count rises to two, and Wear is
			// offered.
			Assert.True(FromTheStart.Run(() => Showing("Purchase completed") && !Showing("100")));
			Assert.True(Showing("Owned 2 / 3") && Showing("Wear"));
			EngineLoop.Clear();
		}

		[Fact]
		public void ACostumeNotSoldShowsNoPriceAfterOneThatIs()
		{
			// A player without the Buzz Cut, which no costume product sells.
			FromTheStart.ToMainMenu(FromTheStart.DataFile(text => text.Replace("{ \"sn\": 702, \"id\": 50003, \"ITEM_VALUE\": 1 }, ", "")));
			// The edit removes the player's Buzz Cut inventory entry. The text must match the data
			// file exactly, or Replace leaves the file as it is.
			ToMakeup();
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("OutfitPanel/ItemList") && FromTheStart.Shown("CostumeListItem2")));
			Champion.Start.Screen.Click("CostumeListItem0");
			Assert.True(Showing("Mohawk") && Showing("50") && FromTheStart.Shown("Buy"));
			Champion.Start.Screen.Click("CostumeListItem2");
			// Picking the unsold costume right after a priced one must clear the previous price
			// and hide Buy.
			Assert.True(Showing("Buzz Cut") && !Showing("50") && !FromTheStart.Shown("Buy"));
			EngineLoop.Clear();
		}

		[Fact]
		public void CostumeSetIsWornOnlyOnceAllOfItIsOwned()
		{
			foreach (bool whole in new[] { false, true })
			{
				// The loop runs twice, each time from a fresh start. With whole false the data
				// stays as shipped. With whole true the edit adds the set's second piece, sn 712
				// id 60002, right after the first.
				FromTheStart.ToMainMenu(FromTheStart.DataFile(text => !whole ? text : text.Replace("{ \"sn\": 711, \"id\": 60001, \"ITEM_VALUE\": 1 }",
					"{ \"sn\": 711, \"id\": 60001, \"ITEM_VALUE\": 1 }, { \"sn\": 712, \"id\": 60002, \"ITEM_VALUE\": 1 }")));
				ToMakeup();
				Assert.True(FromTheStart.Run(() => FromTheStart.Shown("OutfitPanel/Tab0")));
				Champion.Start.Screen.Click("OutfitPanel/Tab0");
				Assert.True(FromTheStart.Run(() => FromTheStart.Shown("CostumeListItem0")));
				Champion.Start.Screen.Click("CostumeListItem0");
				Assert.True(FromTheStart.Run(() => Showing("Champion Robe") && FromTheStart.Shown("WearSet")));
				Assert.Equal(whole, Champion.Start.Screen.Find("WearSet").GetComponent<Champion.UI.UICustomButton>().isEnabled); // the set is worn only whole
				EngineLoop.Clear();
			}
		}
	}
}
