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
		static string Labels(string under)
		{
			GameObject root = Champion.Start.Screen.Find(under);
			return root == null ? "" : string.Join("|", root.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)).Select(l => l.text));
		}

		[Fact]
		public void MainMenuShopShowsTheServersProductsAndAnUnpaidPurchaseShowsTheErrorPopup()
		{
			ShopService.ResetShopProductData();
			FromTheStart.NewPlayer();

			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Champion.Start.Screen.Click("Shop");
			Assert.True(FromTheStart.Run(() => Labels("ShopPanel").Contains("Gold Chest")));
			Assert.Equal("Shop|Handful of Stars|x100|1|Bag of Stars|x550|5|Gold Pouch|x1000|50|Gold Chest|x12000|500|Silver|Silver Box|A time box, open at once|300|Bronze|Bronze Box|A time box, open at once|1000", Labels("ShopPanel"));

			Champion.Start.Screen.Click("Buy");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Assert.Contains("code 98601", Labels("CommonPopup"));
			EngineLoop.Clear();
		}

		[Fact]
		public void ABoxDearerThanThePlayersStarsIsRefused()
		{
			ShopService.ResetShopProductData();
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Champion.Start.Screen.Click("Shop");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("BoxBuy") != null));

			Champion.Start.Screen.Click("BoxBuy");
			Assert.True(FromTheStart.Run(() => Labels("RewardBoxPopup").Contains("Silver Box")));
			Champion.Start.Screen.Click("Open");
			Assert.True(FromTheStart.Run(() => Labels("CommonPopup").Contains("Not enough Stars")));
			EngineLoop.Clear();
		}

		[Fact]
		public void GoldBoughtWithStarsShowsTheNewMoneyAndADearerPackIsRefused()
		{
			ShopService.ResetShopProductData();
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Champion.Start.Screen.Click("Shop");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ShopProductGOLD(Clone)/Buy") != null));

			Champion.Start.Screen.Click("ShopProductGOLD(Clone)/Buy");
			Assert.True(FromTheStart.Run(() => Labels("UI Root").Contains("6000|50")));

			// the Gold Chest (500 Stars), the second gold pack
			Champion.Start.Screen.Find("ShopPanel").GetComponentsInChildren<UIShopProductGold>()[1].OnClickBuyItem();
			Assert.True(FromTheStart.Run(() => Labels("CommonPopup").Contains("Not enough Stars")));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheLobbysStarButtonOpensTheInAppPanel()
		{
			ShopService.ResetShopProductData();
			FromTheStart.NewPlayer();
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("GuestLogin") != null));
			Champion.Start.Screen.Click("GuestLogin");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("MainPanel") != null));
			Champion.Start.Screen.Click("StarPlus");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("InAppPanel") != null));
			Assert.True(FromTheStart.Run(() => ShopService.GetShopProductList(Evdebex.Shop.ShopCategory.BOX).Count == 2));
			EngineLoop.Clear();
		}
	}
}
