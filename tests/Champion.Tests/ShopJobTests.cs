/*
 * Drives the shop screens of the running program from the main menu or, for the sale popup, from
 * the guest login, then checks the product labels and the popups that the server's answers bring.
 * Each test that opens the shop clears ShopService's product data first and ends with
 * EngineLoop.Clear. Cash purchases come back with code 98601, and star purchases dearer than the
 * player's Stars end in the Not enough Stars popup. The last test builds a reward icon by hand to
 * check its count label.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Champion.Start;
using Evdebex.Rewards;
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
		[Fact]
		public void MainMenuShopShowsTheServersProductsAndAnUnpaidPurchaseShowsTheErrorPopup()
		{
			ShopService.ResetShopProductData();
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Shop");
			// Gold Chest is the last gold product, so waiting for it means the gold rows are
			// filled before the whole text is compared.
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("ShopPanel").Contains("Gold Chest")));
			// The panel's label texts are joined with bars: each product reads name, amount,
			// price, as Gold Pouch, x1000, 50; each box reads tier, name, text, price.
			Assert.EndsWith("|Handful of Stars|x100|1|Bag of Stars|x550|5|Gold Pouch|x1000|50|Gold Chest|x12000|500|Silver|Silver Box|A time box, open at once|300|Bronze|Bronze Box|A time box, open at once|1000|Champion Pass|50 Stars a day for 30 days|5", FromTheStart.Labels("ShopPanel"));

			Champion.Start.Screen.Click("Buy");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Assert.Contains("code 98601", FromTheStart.Labels("CommonPopup"));
			EngineLoop.Clear();
		}

		[Fact]
		public void ABoxDearerThanThePlayersStarsIsRefused()
		{
			ShopService.ResetShopProductData();
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Shop");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("BoxBuy") != null));

			Champion.Start.Screen.Click("BoxBuy");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("RewardBoxPopup").Contains("Silver Box")));
			// The Silver Box costs 300 Stars, more than the player holds.
			Champion.Start.Screen.Click("Open");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").Contains("Not enough Stars")));
			EngineLoop.Clear();
		}

		[Fact]
		public void GoldBoughtWithStarsShowsTheNewMoneyAndADearerPackIsRefused()
		{
			ShopService.ResetShopProductData();
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Shop");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ShopProductGOLD(Clone)/Buy") != null));

			Champion.Start.Screen.Click("ShopProductGOLD(Clone)/Buy");
			// 6000|50 is the money after the Gold Pouch, 1000 gold for 50 Stars, so the player
			// started with 5000 gold and 100 Stars and has 50 Stars left.
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("UI Root").Contains("6000|50")));

			// the Gold Chest (500 Stars), the second gold pack
			Champion.Start.Screen.Find("ShopPanel").GetComponentsInChildren<UIShopProductGold>()[1].OnClickBuyItem();
			// The second gold row is reached through its component because both gold rows are
			// named ShopProductGOLD(Clone), so the path used above cannot single it out; 500 Stars
			// against the 50 left is refused.
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").Contains("Not enough Stars")));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheLobbysStarButtonOpensTheInAppPanel()
		{
			ShopService.ResetShopProductData();
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("StarPlus");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("InAppPanel") != null));
			// The check waits until the BOX category holds two products, as the shop list's Silver
			// and Bronze boxes.
			Assert.True(FromTheStart.Run(() => ShopService.GetShopProductList(Evdebex.Shop.ShopCategory.BOX).Count == 2));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheRotationShopsProductOpensItsPopupAndItsPurchaseIsAnsweredUnpaid()
		{
			ShopService.ResetShopProductData();
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Shop");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("RotationItem") != null));
			// The rotation product leads the panel's text: Glove Tape, x5, for 500.
			Assert.StartsWith("Shop|Glove Tape|x5|500|", FromTheStart.Labels("ShopPanel"));

			Champion.Start.Screen.Click("RotationItem");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ShopRotationPopup") != null));
			// one for 500, the three left for 500 + 1000 + 1500 (ConstantTable RotationProductPriceUpHandler 1)
			Assert.Equal("Glove Tape|Glove Tape|x5|3|500|3|3000", FromTheStart.Labels("ShopRotationPopup"));
			// The path names the popup's Buttons group, so the popup's Buy is clicked and not a
			// shop row's.
			Champion.Start.Screen.Click("Buttons/Buy");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").Contains("code 98601")));
			EngineLoop.Clear();
		}

		[Fact]
		public void AnOpenCRMSaleShowsItsPackPopupAtTheMenuAndAPacksPurchaseIsAnsweredUnpaid()
		{
			// The shipped player bought the sale already; this one has not.
			string data = FromTheStart.DataFile(text => text.Replace("\"buy\": true", "\"buy\": false"));
			// This test logs in as a guest instead of going to the main menu, so the sale popup is
			// met as the menu opens with the edited data.
			FromTheStart.GuestLogin(data);

			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("UICRMPackPopup") != null));
			// Each pack reads name, contents, price, as Gold Pack, 10,000 gold, 10.
			Assert.Equal("Starter Pack|Pick one, today only|Gold Pack|10,000 gold|10|Star Pack|500 Stars|10", FromTheStart.Labels("UICRMPackPopup"));
			Champion.Start.Screen.Click("Pack2/Buy");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").Contains("code 98601")));
			// the queue's next popup: the open sales and their time left, the sale's row again opening its packs
			Assert.StartsWith("Starter Pack|Pick one, today only|", FromTheStart.Labels("CountDownShopAlarmPopup/Sales"));
			EngineLoop.Clear();
		}

		[Fact]
		public void ASubscriptionNotRunningIsForSaleAndItsPurchaseIsAnsweredUnpaid()
		{
			ShopService.ResetShopProductData();
			FromTheStart.ToMainMenu();
			Champion.Start.Screen.Click("Shop");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("Subscribe") != null));
			// An enabled Subscribe button is how the panel shows that no subscription is running.
			Assert.True(Champion.Start.Screen.Find("Subscribe").GetComponent<Champion.UI.UICustomButton>().isEnabled);

			Champion.Start.Screen.Click("Subscribe");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").Contains("code 98601")));
			EngineLoop.Clear();
		}

		[Fact]
		public void ARewardIconOfBoxesShowsHowManyBoxesItHolds()
		{
			FromTheStart.ToMainMenu();   // the string table
			UICommonRewardIcon icon = new GameObject("RewardIcon").AddComponent<UICommonRewardIcon>();
			GameObject countObject = new GameObject("Count");
			countObject.transform.parent = icon.transform;
			UILabel label = countObject.AddComponent<UILabel>();
			// The label and its UILabelHelper share one object, so the helper's Shop_Count text
			// lands on the label checked below.
			UILabelHelper count = countObject.AddComponent<UILabelHelper>();
			count.StringId = "Shop_Count";
			// countText is private, so reflection wires the hand-built helper into the icon for
			// Init to fill.
			typeof(UICommonRewardIcon).GetField("countText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(icon, count);

			// Two reward boxes of amount 1 each: Init shows the count object and writes x2 through
			// the Shop_Count string.
			icon.Init(new List<RewardItem> { new RewardItem(RewardTypes.REWARD_BOX, 1, 1), new RewardItem(RewardTypes.REWARD_BOX, 2, 1) });
			Assert.True(countObject.activeSelf);
			Assert.Equal("x2", label.text);
			EngineLoop.Clear();
		}
	}
}
