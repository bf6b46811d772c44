using System;
using System.Linq;
using System.Text.Json.Nodes;
using Champion.SceneManagement;
using Champion.Start;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
	/// <summary>
	/// The clan job from the start: the clan main scene (the name the program's own code goes to, GameSceneType.ClanMainMode;
	/// no main menu button reaches it) shows a new player, who has no clan, the recommended clans of the server stand-in;
	/// the create popup keeps OK off for a one-letter name, and a proper name creates the clan through Clan/CreateClan, after
	/// which the screen shows the clan and its one member from Clan/GetMyClanInfo.
	/// </summary>
	[Collection("Engine")]
	public class ClanJobTests
	{
		/// <summary>A new player (member 100001) whose server data already holds the clan Champs (1001) with the given master,
		/// and the given other members, at the clan screen.</summary>
		static void StartAtMyClan(long master = 100001, string others = "", bool rewards = false, string donationAck = null)
		{
			string data = FromTheStart.DataFile(text =>
			{
				JsonNode state = JsonNode.Parse(text);
				state["GAME_DATA"]["USER_DATA"]["CLAN_IDX"] = 1001;
				state["CLAN"] = JsonNode.Parse("{\"CLAN_INFO\":{\"ClanIdx\":1001,\"MasterMemberIdx\":" + master + ",\"MasterMembmerName\":\"Rookie\",\"Name\":\"Champs\",\"SymbolMarkId\":\"clanmark1\","
					+ "\"Notice\":\"Welcome to the clan!\",\"MemberCount\":" + (1 + others.Split(new[] { '{' }).Length - 1) + "},"
					+ "\"CLAN_MEMBER_LIST\":[{\"MemberIdx\":100001,\"Name\":\"Rookie\"}" + others + "]}");
				if (rewards)
					state["ACKS"]["Clan/GetMyClanInfo"]["CLAN_REWARD"] = JsonNode.Parse("{\"HasDailyReward\":true,\"HasDonationReward\":true,\"LastDonationPoint\":150}");
				if (donationAck != null)
					state["ACKS"]["Clan/RequestDonationReward"] = JsonNode.Parse(donationAck);
				return state.ToJsonString();
			});
			FromTheStart.ToMainMenu(data);
			MonoSingleton<GameManager>.instance.Goto(GameSceneType.ClanMainMode.ToString());
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanMemberListItem0") != null));
		}

		[Fact]
		public void ClanMainShowsRecommendedClansAndCreatesAClanWithAProperName()
		{
			FromTheStart.ToMainMenu();
			MonoSingleton<GameManager>.instance.Goto(GameSceneType.ClanMainMode.ToString());
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanListItem1") != null));
			Assert.Equal("Iron Fists|Daily sparring, all welcome|12/30|Night Owls|Late fighters only|7/30", FromTheStart.Labels("Recommend/List"));

			Champion.Start.Screen.Click("CreateClan");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanCreatePopup") != null));
			Champion.Start.Screen.Type("ClanCreatePopup/Name", "C");
			Champion.Start.Screen.Click("ClanCreatePopup/OK");
			Assert.False(Champion.Start.Screen.Find("ClanCreatePopup/OK").GetComponent<UIButton>().isEnabled);
			Champion.Start.Screen.Type("ClanCreatePopup/Name", "Champs");
			Assert.True(Champion.Start.Screen.Find("ClanCreatePopup/OK").GetComponent<UIButton>().isEnabled);
			Champion.Start.Screen.Click("ClanCreatePopup/OK");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanMemberListItem0") != null));
			Assert.Null(Champion.Start.Screen.Find("ClanCreatePopup"));
			Assert.StartsWith("Champs|1/30|", FromTheStart.Labels("Join/Info"));
			Assert.Equal("Rookie", FromTheStart.Labels("ClanMemberListItem0").Split('|')[0]);
			EngineLoop.Clear();
		}
	

		[Fact]
		public void ClanChatListsTheClansMessagesAndSendsOneWithoutBrackets()
		{
			StartAtMyClan();
			Champion.Start.Screen.Click("ChatOpen");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanChatListItem0") != null));
			Champion.Start.Screen.Type("Chat/Input", "[hi]");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Assert.Null(Champion.Start.Screen.Find("ClanChatListItem1"));
			Champion.Start.Screen.Click("OkButton");
			Champion.Start.Screen.Type("Chat/Input", "Hello clan");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanChatListItem1") != null));
			Assert.Equal(new[] { "Who is up for sparring?", "Hello clan" }, Champion.Start.Screen.Find("Chat/List").GetComponentsInChildren<UILabel>()
				.Where(l => l.name == "Message").Select(l => l.text));
			EngineLoop.Clear();
		}
	

		[Fact]
		public void TheChatInputIsClearedWhenSelectedAndShowsItsPromptWhenLeft()
		{
			StartAtMyClan();
			Champion.Start.Screen.Click("ChatOpen");
			Assert.Equal("Write a message", FromTheStart.Labels("Chat/Input"));
			Champion.Start.Screen.Find("Chat/Input").GetComponent<UIInput>().value = "Hel";
			Champion.Start.Screen.Click("Chat/Input");   // OnInputSelect
			Assert.Equal("", Champion.Start.Screen.Find("Chat/Input").GetComponent<UIInput>().value);
			Champion.Start.Screen.Find("Chat/Input").GetComponent<UIInput>().value = "Hello";   // OnInputChat
			Assert.Equal("Hello", FromTheStart.Labels("Chat/Input"));
			Champion.Start.Screen.Click("Chat/List");   // OnChatInputDeselect
			Assert.Equal("Write a message", FromTheStart.Labels("Chat/Input"));
			EngineLoop.Clear();
		}

		[Fact]
		public void ARecommendedClansInfoRefusesAJoinBelowItsConditionAndJoinsAnOpenClan()
		{
			FromTheStart.ToMainMenu();
			MonoSingleton<GameManager>.instance.Goto(GameSceneType.ClanMainMode.ToString());
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanListItem1") != null));
			Champion.Start.Screen.Click("ClanListItem1");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanInfoPopup") != null));
			Assert.Equal("Night Owls|Late fighters only|7/30|Slugger", FromTheStart.Labels("ClanInfoPopup"));
			Champion.Start.Screen.Click("Join");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("CommonPopup").StartsWith("Can't join")));
			Champion.Start.Screen.Click("OkButton");
			Champion.Start.Screen.Click("ClanInfoPopup/Close");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanInfoPopup") == null));

			Champion.Start.Screen.Click("ClanListItem0");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanInfoPopup") != null));
			Champion.Start.Screen.Click("Join");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanMemberListItem1") != null));
			Assert.StartsWith("Welcome", FromTheStart.Labels("CommonPopup"));
			Assert.StartsWith("Iron Fists|13/30|", FromTheStart.Labels("Join/Info"));
			Assert.Equal(new[] { "IronFist", "Rookie" }, Champion.Start.Screen.Find("Members/List").GetComponentsInChildren<UILabel>()
				.Where(l => l.name == "Name").Select(l => l.text));
			EngineLoop.Clear();
		}
	

		[Fact]
		public void ClanRankingTabListsTheLeaderBoardsClans()
		{
			StartAtMyClan();
			Champion.Start.Screen.Click("Join/RankTab");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanRankListItem2") != null));
			Assert.Equal("#1|Golden Gloves|52000 pts|Top of the ring|30/30", FromTheStart.Labels("ClanRankListItem0"));
			Assert.Equal(new[] { "#2", "#3" }, new[] { "ClanRankListItem1/Rank", "ClanRankListItem2/Rank" }.Select(n => FromTheStart.Labels(n)));
			EngineLoop.Clear();
		}
	

		[Fact]
		public void AMemberWhoIsNotTheMasterLeavesTheClanOnceConfirmed()
		{
			StartAtMyClan(100002);
			Champion.Start.Screen.Click("Join/Leave");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Champion.Start.Screen.Click("OkButton");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanListItem1") != null));
			Assert.Null(Champion.Start.Screen.Find("Join"));
			Assert.Equal(0L, MonoSingleton<PCDataManager>.instance.ClanIdx);
			EngineLoop.Clear();
		}
	

		[Fact]
		public void MyClansInfoPopupShowsTheClanWithoutAJoinButton()
		{
			StartAtMyClan();
			Champion.Start.Screen.Click("MyClanInfo");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanInfoPopup") != null));
			Assert.Equal("Champs|Welcome to the clan!|1/30|Rookie", FromTheStart.Labels("ClanInfoPopup"));
			Assert.Null(Champion.Start.Screen.Find("ClanInfoPopup/Join"));
			EngineLoop.Clear();
		}
	

		[Fact]
		public void ClanSearchNeedsTwoToSixteenCharactersAndShowsTheFoundClan()
		{
			FromTheStart.ToMainMenu();
			MonoSingleton<GameManager>.instance.Goto(GameSceneType.ClanMainMode.ToString());
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanListItem1") != null));
			Champion.Start.Screen.Type("Recommend/Search", "N");
			Assert.False(Champion.Start.Screen.Find("SearchButton").GetComponent<UIButton>().isEnabled);
			Champion.Start.Screen.Type("Recommend/Search", "night owls");
			Champion.Start.Screen.Click("SearchButton");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanInfoPopup") != null));
			Assert.StartsWith("Night Owls|", FromTheStart.Labels("ClanInfoPopup"));
			EngineLoop.Clear();
		}
	

		[Fact]
		public void TheMastersManagementPanelRenamesTheClanChangesItsEmblemAndAcceptsAWaitingPlayer()
		{
			StartAtMyClan();
			Champion.Start.Screen.Click("Join/Manage");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("Tabs/Info") == "Champs|Welcome to the clan!"));
			Champion.Start.Screen.Click("NameChange");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanNameChangePopup") != null));
			Champion.Start.Screen.Type("ClanNameChangePopup/Name", "C");
			Assert.False(Champion.Start.Screen.Find("ClanNameChangePopup/Submit").GetComponent<UIButton>().isEnabled);
			Champion.Start.Screen.Type("ClanNameChangePopup/Name", "Champions");
			Assert.True(Champion.Start.Screen.Find("ClanNameChangePopup/Submit").GetComponent<UIButton>().isEnabled);
			Champion.Start.Screen.Click("ClanNameChangePopup/Submit");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanNameChangePopup") == null));
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("Tabs/Info") == "Champions|Welcome to the clan!"));
			Champion.Start.Screen.Click("MarkChange");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanMarkChangePopup") != null));
			Assert.NotNull(Champion.Start.Screen.Find("0/Before"));
			Assert.False(Champion.Start.Screen.Find("ClanMarkChangePopup/Change").GetComponent<UIButton>().isEnabled);
			Champion.Start.Screen.Click("Marks/2");
			Champion.Start.Screen.Click("ClanMarkChangePopup/Change");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanMarkChangePopup") == null));
			Assert.Equal("clanmark3", MonoSingleton<ClanManager>.instance.clanInfo.SymbolMarkId);
			Champion.Start.Screen.Click("WaitTab");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanManagementWaitItem0") != null));
			Assert.Equal("Southpaw", FromTheStart.Labels("ClanManagementWaitItem0/Name"));
			Champion.Start.Screen.Click("ClanManagementWaitItem0/Accept");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("Wait/Members") == "2/30"));
			Assert.Null(Champion.Start.Screen.Find("ClanManagementWaitItem0"));
			Champion.Start.Screen.Click("MasterTab");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanManagementMasterItem1") != null));
			Assert.Equal(new[] { "Rookie", "Southpaw" }, Champion.Start.Screen.Find("Master/List").GetComponentsInChildren<UILabel>()
				.Where(l => l.name == "Name").Select(l => l.text));
			EngineLoop.Clear();
		}

	

		[Fact]
		public void TheMasterRejectsARequestExpelsAMemberAndHandsTheClanOn()
		{
			StartAtMyClan(100001, ",{\"MemberIdx\":100005,\"Name\":\"Jabber\"},{\"MemberIdx\":100006,\"Name\":\"Hooker\"}");
			Champion.Start.Screen.Click("Join/Manage");
			Champion.Start.Screen.Click("WaitTab");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanManagementWaitItem0") != null));
			Champion.Start.Screen.Click("ClanManagementWaitItem0/Reject");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanManagementWaitItem0") == null));
			Assert.Equal("3/30", FromTheStart.Labels("Wait/Members"));
			Champion.Start.Screen.Click("MasterTab");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanManagementMasterItem2") != null));
			Champion.Start.Screen.Click("Buttons/Expel");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Champion.Start.Screen.Click("OkButton");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("Master/Members") == "2/30"));
			Assert.Equal(new[] { "Rookie", "Hooker" }, Champion.Start.Screen.Find("Master/List").GetComponentsInChildren<UILabel>()
				.Where(l => l.name == "Name").Select(l => l.text));
			Champion.Start.Screen.Click("Buttons/ChangeMaster");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("CommonPopup") != null));
			Champion.Start.Screen.Click("OkButton");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("Join/Leave") != null));
			Assert.Null(Champion.Start.Screen.Find("Join/Manage"));
			Assert.Equal(100006L, MonoSingleton<ClanManager>.instance.clanInfo.MasterMemberIdx);
			EngineLoop.Clear();
		}

	

		[Fact]
		public void TheClansDailyAndDonationBoxesAreClaimedOnce()
		{
			StartAtMyClan(rewards: true);
			Assert.True(Champion.Start.Screen.Find("DayBox").GetComponent<UIButton>().isEnabled);
			Assert.Null(Champion.Start.Screen.Find("DayBox/Done"));
			Champion.Start.Screen.Click("DayBox");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("DayBox/Done") != null));
			Assert.False(Champion.Start.Screen.Find("DayBox").GetComponent<UIButton>().isEnabled);
			Assert.Null(Champion.Start.Screen.Find("DayBox/Ready"));
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("DonationBox") != null));
			Champion.Start.Screen.Click("DonationBox");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("DonationBox") == null));
			Assert.False(MonoSingleton<ClanManager>.instance.clanRewardInfo.HasDonationReward);
			EngineLoop.Clear();
		}

		[Fact]
		public void ADonationBoxAnsweredWithoutARewardListLeavesTheDonationGaugeShown()
		{
			StartAtMyClan(rewards: true, donationAck: "{}");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("DonationBox") != null));
			Champion.Start.Screen.Click("DonationBox");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("DonationBox") == null));
			Assert.True(FromTheStart.Run(() => FromTheStart.Shown("ClanMainPanel/_objDonation")));
			EngineLoop.Clear();
		}

		[Fact]
		public void TheWaitTabIsEnteredWithoutAnError()
		{
			StartAtMyClan();
			Champion.Start.Screen.Click("Join/Manage");
			Assert.True(FromTheStart.Run(() => FromTheStart.Labels("Tabs/Info") == "Champs|Welcome to the clan!"));
			Champion.Start.Screen.Click("WaitTab");
			Assert.True(FromTheStart.Run(() => Champion.Start.Screen.Find("ClanManagementWaitItem0") != null));
			Assert.DoesNotContain(EngineLoop.errors, e => e.StackTrace != null && e.StackTrace.Contains("UIClanManagementWaitTab"));
			EngineLoop.Clear();
		}
	}
}
