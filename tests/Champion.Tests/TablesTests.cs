/*
 * Fills the table singletons from XML text and queries them. Build writes the XML to a fresh
 * temporary directory under the table's own XmlFileName, deserializes it into the container type,
 * and hands the result to the table's Build. The message Build fills in becomes the assertion
 * text, so a failed build shows its reason. Each test calls Release before building so rows from
 * an earlier load do not mix with its own.
 */
using System;
using System.IO;
using Evdebex.GearSelect;
using Evdebex.Gym;
using Evdebex.GympointProduct;
using Evdebex.KnockOutGame;
using Evdebex.ProfileItem;
using Evdebex.Stat;
using Evdebex.Xml;
using Xunit;

namespace Champion.Tests
{
    /// <summary>
    /// The tables 001 reads that 002 lacked, each built from a small XML file in its container's
    /// schema, then asked what 001 asks of it.
    /// </summary>
    [Collection("Engine")]
    public class TablesTests
    {
        static void Build<TContainer>(IDataTable table, string xml)
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call gets its own
            // directory name.
            string dir = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, table.XmlFileName);
            File.WriteAllText(path, xml);
            string message = "";
            Assert.True(table.Build(ref message, XmlUtil.Deserialize(typeof(TContainer), path), true), message);
        }

        [Fact]
        public void GymTableGivesGoodsLevelsCapsCostsAndExp()
        {
            GymTable.Instance.Release();
            Build<GymContainer>(GymTable.Instance, "<GymTable>"
                + "<Characters><Data CharacterID=\"7\" StatMaxLevels=\"POWER_JAB:5\" /></Characters>"
                + "<Goods><Data GoodsID=\"1\" GoodsLevel=\"1\" KindEnum=\"Sandbag\" TrainingPower=\"40\" Stats=\"POWER_JAB\" StatsCapacity=\"3\" />"
                + "<Data GoodsID=\"1\" GoodsLevel=\"2\" KindEnum=\"Sandbag\" TrainingPower=\"60\" Stats=\"POWER_JAB\" StatsCapacity=\"6\" />"
                + "<Data GoodsID=\"2\" GoodsLevel=\"1\" TrainingPower=\"10\" /></Goods>"
                + "<Slots><Data SlotIdx=\"1\" InitialUnlock=\"true\" /><Data SlotIdx=\"2\" UnlockPrice=\"500\" /></Slots>"
                + "<StatsLevelExp><Data Key=\"1\" Value=\"100\" /><Data Key=\"2\" Value=\"120\" /></StatsLevelExp>"
                + "<TrainingCost><Data Key=\"1\" Value=\"10\" /><Data Key=\"3\" Value=\"25\" /></TrainingCost>"
                + "<Synergy><Data GoodsID=\"1\" WithGoodsID=\"2\" Percent=\"50\" /></Synergy>"
                + "</GymTable>");

            var gym = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance;
            // Goods 1 has two level rows; level 2's row is the one asked for here.
            Assert.Equal("Sandbag", gym.GetTrainingGoodsData(1, 2).KindEnum);
            // Goods 1 has rows for levels 1 and 2, so its count is 2; goods 2 has one row.
            Assert.Equal(2, gym.GetTrainingGoodsDataMaxCount(1));
            Assert.Equal(500, gym.SportsGoodsSlot[2].UnlockPrice);
            Assert.Equal(120, gym.TrainingStatsLevelExp[2]);
            // TrainingCost has no row for key 2, only keys 1 and 3, and the asserted result 10 is
            // key 1's value.
            Assert.Equal(10, gym.GetRequiredGymPointForTraining(2));
            // Goods 1 is the only goods whose Stats list POWER_JAB; goods 2 lists none.
            Assert.Equal(1, gym.GetGoodsID(StatType.POWER_JAB));
            // Level 3 is the goods' cap at goods level 1, level 5 the character's.
            Assert.Equal(GymError.OVER_MAX, gym.IsStatMaxLevel(7, StatType.POWER_JAB, 3, 1));
            // At goods level 2 the capacity is 6, so stat level 3 is below both the goods cap and
            // the character's cap of 5.
            Assert.Equal(GymError.NONE, gym.IsStatMaxLevel(7, StatType.POWER_JAB, 3, 2));
            Assert.Equal(GymError.IS_MAX, gym.IsStatMaxLevel(7, StatType.POWER_JAB, 5, 2));
            // 60 power, raised half by goods 2 in another slot; a broken piece gives nothing.
            var last = new System.Collections.Generic.Dictionary<int, int>();
            // Worked number: 60 training power × 1.5 (the 50 percent synergy of goods 1 with goods
            // 2) = 90. The same call writes 150 into last under key 0.
            Assert.Equal(90.0, gym.GetExpAfterTrainingByClient(last, new System.Collections.Generic.List<int> { 1, 2 }, 0, 2, 10, 1));
            Assert.Equal(150, last[0]);
            Assert.Equal(0.0, gym.GetExpAfterTrainingByClient(last, new System.Collections.Generic.List<int> { 1, 2 }, 0, 2, 0, 1));
        }

        [Fact]
        public void KnockOutGameTableGivesStepsAndRewardTiers()
        {
            KnockOutGameTable.Instance.Release();
            Build<KnockOutGameContainer>(KnockOutGameTable.Instance, "<KnockOutGameTable>"
                + "<KnockOutGame><Data OpIdx=\"1\" KnockOutStadium=\"Stadium_A\" IntervalRewardPackageID=\"0\" />"
                + "<Data OpIdx=\"2\" KnockOutStadium=\"Stadium_B\" IntervalRewardPackageID=\"9\" /></KnockOutGame>"
                + "<KnockOutReward><Data Percent=\"10\" WinnerRange=\"10%\" /><Data RankFrom=\"1\" RankTo=\"1\" WinnerRange=\"1\" />"
                + "<Data RankFrom=\"2\" RankTo=\"3\" WinnerRange=\"2-3\" /></KnockOutReward>"
                + "</KnockOutGameTable>");

            Assert.Equal("Stadium_B", KnockOutGameTable.Instance.GetKoutData(2).KnockOutStadium);
            // An OpIdx with no row returns null rather than throwing.
            Assert.Null(KnockOutGameTable.Instance.GetKoutData(3));
            var tiers = KnockOutGameTable.Instance.GetSortedRewards();
            // The percent tier comes first in the XML but is sorted after the two rank tiers.
            Assert.Equal(new[] { "1", "2-3", "10%" }, tiers.ConvertAll(t => t.WinnerRange).ToArray());
            // For the 10% tier with 1000 as the second argument, 50 is inside and 101 outside,
            // which matches a cutoff at rank 100.
            Assert.True(tiers[2].Contains(50, 1000));
            Assert.False(tiers[2].Contains(101, 1000));
        }

        [Fact]
        public void ProfileGymPointAndGearSelectTablesByItemId()
        {
            ProfileItemTable.Instance.Release();
            Build<ProfileItemContainer>(ProfileItemTable.Instance, "<ProfileItemTable><ProfileItem>"
                + "<Data ItemID=\"300\" Img=\"profile/p1.png\" ImgUrl=\"http://cdn.example/profile/p1.png\" PurchaceType=\"B\" PriceValue=\"50\" />"
                + "</ProfileItem></ProfileItemTable>");
            Assert.Equal(50, ProfileItemTable.Instance.GetProfileImageData(300).PriceValue);
            // The path is taken from either URL form: a different host and scheme on the next line
            // yields its path too, without the leading slash.
            Assert.Equal("profile/p1.png", ProfileItemTable.Instance.ParsingUrl2Path("http://cdn.example/profile/p1.png"));
            Assert.Equal("a/b.png", ProfileItemTable.Instance.ParsingUrl2Path("https://other.host/a/b.png"));

            GympointProductTable.Instance.Release();
            Build<GympointProductContainer>(GympointProductTable.Instance, "<GympointProductTable><GympointProduct>"
                + "<Data ProductID=\"41\" ItemCount=\"100\" BuyCount=\"3\" PriceAmount=\"20\" /></GympointProduct></GympointProductTable>");
            Assert.Equal(3, GympointProductTable.Instance.Get(41).BuyCount);

            GearSelectTable.Instance.Release();
            Build<GearSelectContainer>(GearSelectTable.Instance, "<GearSelectTable><GearSelect>"
                + "<Data ItemID=\"800\" GroupID=\"5\" Grade=\"Common_Grade_S\" /></GearSelect></GearSelectTable>");
            Assert.Equal(5, GearSelectTable.Instance.GetGearSelectData(800).GroupID);
            // An unknown group ID gives an empty collection, not null.
            Assert.Empty(GearSelectTable.Instance.GetItemsByGroupID(99));
        }
    }
}
