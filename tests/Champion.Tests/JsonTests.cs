/*
 * Checks how TelteRex.LitJson maps the game's data types to and from JSON. It covers wire names
 * and null members, marked and unmarked members, custom importers, and JsonData used to build
 * requests and read acks. No engine or server is started, so these facts are outside the Engine
 * collection.
 */
using System;
using Evdebex.AI;
using Evdebex.GameAuth;
using Evdebex.GameItem;
using Evdebex.Social;
using Evdebex.UserData;
using TelteRex.LitJson;
using Xunit;

namespace Champion.Tests
{
    public class JsonTests
    {
        [Fact]
        public void LoginParamReadsAndWritesItsWireNames()
        {
            // The text also carries an Unknown member holding an array. Reading must skip it
            // without failing, and the null PlatformToken must be accepted.
            const string text = "{\"GameToken\":\"tok\",\"OS\":1,\"PurchaseMarket\":2,\"TimeZone\":9,\"Language\":\"ko\","
                + "\"PlatformInfo\":{\"PlatformId\":\"p1\",\"PlatformToken\":null},\"Unknown\":[1,2]}";
            LoginParam p = JsonMapper.ToObject<LoginParam>(text);
            Assert.Equal("tok", p.gameToken);
            Assert.Equal(OSType.IOS, p.OS);
            Assert.Equal(MarketType.ONE_STORE, p.PurchaseMarket);
            Assert.Equal((short)9, p.TimeZone);
            Assert.Equal("p1", p.platformInfo.PlatformId);
            // DeviceToken is absent from the text, so the member stays null.
            Assert.Null(p.deviceToken);

            // Writing and reading back as JsonData lets the written keys be inspected by name.
            JsonData back = JsonMapper.ToObject(JsonMapper.ToJson(p));
            Assert.Equal("tok", (string)back["GameToken"]);
            Assert.Equal(1, (int)back["OS"]);
            Assert.Equal("p1", (string)back["PlatformInfo"]["PlatformId"]);
            Assert.True(back.ContainsKey("DeviceToken"));           // null, but written
            Assert.False(back.ContainsKey("gameToken"));            // only the wire name
            Assert.False(back.ContainsKey("isValidGameToken"));     // unmarked computed member stays out
        }

        [Fact]
        public void NullValueIgnoreOmitsANullMemberAndMarkedGetOnlyMembersAreWritten()
        {
            // defaultAttack is left null, so the NullValueIgnore member is left out of the output.
            GamePlayData data = new GamePlayData { evade_clinch = 3 };
            JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(data));
            Assert.Equal(3, (int)json["evade_clinch"]);
            Assert.False(json.ContainsKey("DefaultAttack"));
            data.defaultAttack = new AiAttackData { jab = 4 };
            Assert.Equal(4, (int)JsonMapper.ToObject(JsonMapper.ToJson(data))["DefaultAttack"]["Jab"]);

            InventoryItem item = new InventoryItem { sn = 5, ItemValue = 2, PurchasedDateTime = new DateTime(2020, 1, 2) };
            JsonData itemJson = JsonMapper.ToObject(JsonMapper.ToJson(item));
            // The date is written under its wire name as a tick count and read back as a long.
            Assert.Equal(new DateTime(2020, 1, 2).Ticks, (long)itemJson["PURCHASED_DATETIME"]);
            Assert.False(itemJson.ContainsKey("PurchasedDateTime"));
            Assert.Equal(2, JsonMapper.ToObject<InventoryItem>(itemJson.ToJson()).ItemValue);
        }

        [Fact]
        public void ARentalGloveReadsItsMainOptionApartFromItsFirstOption()
        {
            // The main option and the first option hold different values, 11 and 21, so reading
            // one into the other would fail the asserts.
            RentalGloveData glove = JsonMapper.ToObject<RentalGloveData>("{\"ITEM_ID\":300,\"MainOption_ID\":11,\"GloveOption1_ID\":21}");
            Assert.Equal(11, glove.MainOption_ID);
            Assert.Equal(21, glove.GloveOption1_ID);
        }

        [Fact]
        public void ARegisteredImporterIsUsedForItsJsonKind()
        {
            // The importer turns the lowercase "guest" into PlatformType.GUEST. Any other string
            // goes to Enum.Parse, which throws on names it does not know.
            JsonMapper.RegisterImporter<string, PlatformType>(s => s == "guest" ? PlatformType.GUEST : (PlatformType)Enum.Parse(typeof(PlatformType), s));
            PlatformInfo info = JsonMapper.ToObject<PlatformInfo>("{\"PlatformType\":\"guest\"}");
            Assert.Equal(PlatformType.GUEST, info.PlatformType);
        }

        [Fact]
        public void JsonDataBuildsRequestsAndReadsAcks()
        {
            JsonData req = new JsonData();
            JsonData ids = new JsonData();
            ids.DeclareArray();
            req["IDS"] = ids;
            // 5000000000 is beyond the int range, so it must be written whole as a long.
            req["N"] = 5000000000L;
            req.AddObject("WHEN", new DateTime(2021, 3, 4));
            // An array declared but left empty is written as [], and the date is written as a
            // round-trip ISO string.
            Assert.Equal("{\"IDS\":[],\"N\":5000000000,\"WHEN\":\"2021-03-04T00:00:00.0000000\"}", req.ToJson());

            JsonData ack = JsonMapper.ToObject("{\"A\":1,\"L\":[{\"sn\":1},{\"sn\":2}],\"S\":\"x\",\"B\":true}");
            Assert.Null(ack["MISSING"]);
            // A missing key reads as null when indexed and as 0 through GetValue.
            Assert.Equal(0, ack.GetValue<int>("MISSING"));
            Assert.Equal(1, ack.GetValue<int>("A"));
            Assert.True((bool)ack["B"]);
            Assert.Equal(2, ack["L"].ParseArray<GameItem>()[1].sn);
            Assert.True(JsonExtension.ContainsKey(ack, "S") && !JsonExtension.ContainsKey(null, "S"));
            Assert.Throws<JsonException>(() => JsonMapper.ToObject("{bad"));
        }
    }
}
