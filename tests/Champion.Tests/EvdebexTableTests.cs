/*
 * Builds the game's static data tables from small XML strings and checks the rules that read them.
 * WriteXml puts each string in its own temp folder under the table's file name, and XmlUtil turns
 * that file into the container type. The table's Build then checks and indexes the container,
 * reporting problems in message. Most cases release the tables they touch before and after, since
 * every case shares the same static instances. Several rules read values from ConstantTable, which
 * BuildConstants fills first.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.DivisionLeague;
using Evdebex.GameCustomData;
using Evdebex.GameItem;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using MatchType = Evdebex.MatchRound.MatchType;
using Evdebex.Npc;
using Evdebex.NpcMission;
using Evdebex.Skill;
using Evdebex.Steal;
using Evdebex.StringTable;
using Evdebex.Xml;
using Xunit;

namespace Champion.Tests
{
    /// <summary>
    /// 002's tables built from small XML files in their containers' schema, read by XmlUtil and
    /// built by the table's own Build, then the shared rules on that data. The tables are static,
    /// so these cases share one class and run one after another, and not beside the program's runs (which load them).
    /// </summary>
    [Collection("Engine")]
    public class EvdebexTableTests
    {
        static string WriteXml(string name, string xml)
        {
            // A new folder per call lets the file carry the exact name the table expects without
            // clashing with another case's file.
            string dir = Path.Combine(Path.GetTempPath(), "evdebex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, xml);
            return path;
        }

        static bool Build<TContainer>(IDataTable table, string xml, ref string message)
        {
            // Build gets the container object directly and returns false, with the reasons in
            // message, when the data breaks a rule.
            object container = XmlUtil.Deserialize(typeof(TContainer), WriteXml(table.XmlFileName, xml));
            Assert.NotNull(container);
            return table.Build(ref message, container, true);
        }

        static void BuildConstants(params string[] typeValuePairs)
        {
            // Arguments come in Type, Value pairs: ("StealRateHandler", "10000") gives one
            // Constant row with that type and value.
            string rows = "";
            for (int i = 0; i < typeValuePairs.Length; i += 2)
                rows += string.Format("<Constant Type=\"{0}\" Value=\"{1}\" />", typeValuePairs[i], typeValuePairs[i + 1]);
            // Releases first so that earlier rows are gone; the steal case shows that a second
            // build without Release fails as a duplicate.
            ConstantTable.Instance.Release();
            string message = "";
            Assert.True(Build<ConstantContainer>(ConstantTable.Instance, "<ConstantTable><Constants>" + rows + "</Constants></ConstantTable>", ref message), message);
        }

        [Fact]
        public void ConstantTableBuildsFromXmlAndDrivesThePriceRules()
        {
            ConstantTable.Instance.Release();
            string path = WriteXml("ConstantTable.xml", "<ConstantTable><Constants>"
                + "<Constant Type=\"CurrencyExchangeDiaHandler\" Value=\"0.015\" />"
                + "<Constant Type=\"NoSuchConstant\" Value=\"9\" />"
                + "</Constants></ConstantTable>");
            XmlUtil.Deserialize(typeof(ConstantContainer), path);
            string message = "";
            // The loaded container is found through XmlUtil, as the game's loader does.
            Assert.True(ConstantTable.Instance.Build(ref message, UsingFlags.Client, true), message);
            // An unknown Type is only reported in message; the build still succeeds.
            Assert.Contains("NoSuchConstant", message);
            Assert.Equal(0.015, ConstantTable.Instance[ConstantsType.CurrencyExchangeDiaHandler]);
            // MaxLostGoldRate is absent from the XML yet reads 80.0, a value the table supplies on
            // its own.
            Assert.Equal(80.0, ConstantTable.Instance[ConstantsType.MaxLostGoldRate]);

            // Dia cost = price * handler, rounded up.
            Assert.Equal(15, CommonLogicFunc.GetCurrencyExchangeDiaCost(1000));
            // 1001 x 0.015 is 15.015, so rounding up gives 16, while 1000 gives exactly 15.
            Assert.Equal(16, CommonLogicFunc.GetCurrencyExchangeDiaCost(1001));
            // One unit per started 600 s, plus the gold part rounded up (5000 gold adds 3).
            Assert.Equal(3, CommonLogicFunc.GetImmediatlyPrice(1500));
            // 1500 s is 2.5 periods of 600 s, which makes 3 started periods; adding the gold part
            // gives 6.
            Assert.Equal(6L, CommonLogicFunc.GetImmediatlyPriceWithGoldPrice(5000, 1500));

            ConstantTable.Instance.Release();
            message = "";
            Assert.False(Build<ConstantContainer>(ConstantTable.Instance, "<ConstantTable><Constants>"
                + "<Constant Type=\"StealRateHandler\" Value=\"1\" /><Constant Type=\"StealRateHandler\" Value=\"2\" />"
                + "</Constants></ConstantTable>", ref message));
            // Two rows with the same Type make the whole build fail.
            Assert.Contains("Duplicate", message);
        }

        [Fact]
        public void ChallengerMissionIsTheOneItsAnalyticsNameNotTheLastArcadeOnes()
        {
            // Every constant at 1, so the analytics can score a fight.
            BuildConstants(Enum.GetNames(typeof(ConstantsType)).Where(n => n != "None").SelectMany(n => new[] { n, "1" }).ToArray());
            NpcMissionTable.Instance.Release();
            ArcadeNpcTable.Instance.Release();
            string message = "";
            // Four Win missions with ids 1 to 4 are built before the NPC table, which is read from
            // the shipped ArcadeNpcTable.xml.
            Assert.True(Build<NpcMissionContainer>(NpcMissionTable.Instance, "<NpcMissionTable><NpcMission>" + string.Concat(Enumerable.Range(1, 4).Select(i =>
                "<Data NpcMission_Idx=\"" + i + "\" Mission_Type=\"Win\" Reward_Type=\"GOLD\" />")) + "</NpcMission></NpcMissionTable>", ref message), message);
            Assert.True(Build<ArcadeNpcContainer>(ArcadeNpcTable.Instance, File.ReadAllText(Path.Combine(Champion.Start.FirstScene.RepoRoot,
                "001_Champion", "Resources", "XML", "ArcadeNpcTable.xml")), ref message), message);

            // An arcade match against NPC 101 that the player wins is expected to pass the mission
            // check.
            Assert.True(MissionAnalytics.Analysis(new ArcadeMatchAnalytics { NpcID = 101, Winner = eWinnerType.PLAYER,
                PlayerAnalytics = new GameResultAttribute(), EnemyAnalytics = new GameResultAttribute() }, MatchType.ARCADE));
            // The challenger match names no mission: the arcade match's Win mission is not its own.
            Assert.False(MissionAnalytics.Analysis(new ChallengerMatchAnalytics { Winner = eWinnerType.PLAYER,
                PlayerAnalytics = new GameResultAttribute(), EnemyAnalytics = new GameResultAttribute() }, MatchType.CHALLENGER));
            // Tables are released in the reverse order of building, leaving no static rows for the
            // next case.
            ArcadeNpcTable.Instance.Release();
            NpcMissionTable.Instance.Release();
            ConstantTable.Instance.Release();
        }

        [Fact]
        public void GameCustomRatesReadTheSameOnACommaDecimalDevice()
        {
            GameCustomTable.Instance.Release();
            string message = "";
            Assert.True(Build<GameCustomContainer>(GameCustomTable.Instance, "<GameCustomTable><GameCustom>"
                + "<Data item_key=\"TC_ALBA_GOLD_RATE\" item_value=\"1.5\" item_value_type=\"float\" item_active=\"Y\" />"
                + "</GameCustom></GameCustomTable>", ref message), message);
            // The build happens before the culture switch; only the read runs under the comma
            // culture, and it must still give 1.5.
            OnACommaDecimalDevice(() => Assert.Equal(1.5f, GameCustomTable.Instance.GetAlbaGoldRate()));
            GameCustomTable.Instance.Release();
        }

        /// <summary>Runs act with a culture whose decimal separator is a comma, then puts the device's back.</summary>
        internal static void OnACommaDecimalDevice(Action act)
        {
            CultureInfo device = CultureInfo.CurrentCulture;
            // InvariantCulture cannot be changed, so a clone is edited; starting from it keeps
            // every other format setting fixed whatever the machine's culture.
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            // With the dot as group separator, text such as 1.5 parsed under this culture does not
            // fail but reads as 15, so a culture-dependent read shows up as a wrong number.
            comma.NumberFormat.NumberGroupSeparator = ".";
            try
            {
                CultureInfo.CurrentCulture = comma;
                act();
            }
            finally
            {
                // The culture is restored in finally, so a failing assertion inside act does not
                // leave the comma culture on for later cases on this thread.
                CultureInfo.CurrentCulture = device;
            }
        }

        [Fact]
        public void StealTableLimitsTheStolenGold()
        {
            // Sets minimum rate 5, handler 10000 dividing the target's gold, and max value 10; the
            // worked cases below use these three.
            BuildConstants("StealRate_MinReviseValue", "5", "StealRateHandler", "10000", "StealRate_MaxValue", "10");
            StealTable.Instance.Release();
            string message = "";
            Assert.True(Build<StealContainer>(StealTable.Instance, "<StealTable><StealData>"
                + "<Data Level=\"10\" StealableGoldPC=\"5000\" StealableGoldNPC=\"3000\" StealableGoldMIN=\"100\" />"
                + "<Data Level=\"20\" StealableGoldPC=\"8000\" StealableGoldNPC=\"6000\" StealableGoldMIN=\"200\" />"
                + "</StealData></StealTable>", ref message), message);
            Assert.Equal(6000, StealTable.Instance.GetStealableGoldNPC(20));
            // Level 99 has no row, and the lookup answers 0 instead of failing.
            Assert.Equal(0, StealTable.Instance.GetStealableGoldPC(99));

            // 35000 gold: rate 5 + floor(3.5) = 8%, 2800, plus the level-20 minimum 200.
            Assert.Equal(3000L, CommonLogicFunc.CalcPcStealableGold(10, 35000, 20));
            // The NPC form gives the same 8% share without the level minimum. In the rich case
            // below, 1,000,000 / 10000 is 100, far past the max value 10, and even the capped
            // share exceeds 5000.
            Assert.Equal(2800L, CommonLogicFunc.CalcNpcStealableGold(10, 35000, 20));
            // A rich target hits the extra-rate cap and then the player's level-10 cap of 5000.
            Assert.Equal(5000L, CommonLogicFunc.CalcPcStealableGold(10, 1000000, 20));

            message = "";
            // No Release precedes this build, so level 10 is still held from the build above, and
            // the build fails with a Duplicate message.
            Assert.False(Build<StealContainer>(StealTable.Instance, "<StealTable><StealData>"
                + "<Data Level=\"10\" StealableGoldPC=\"1\" StealableGoldNPC=\"1\" StealableGoldMIN=\"1\" />"
                + "</StealData></StealTable>", ref message));
            Assert.Contains("Duplicate", message);
        }

        [Fact]
        public void DivisionLeagueServerRewardAsksTheDivisionsOwnPlayCount()
        {
            DivisionLeagueTable.Instance.Release();
            string message = "";
            // Division 1 asks no plays and division 2 asks 10 (RewardCondition); the only reward
            // row is for cycle 1, division 2, range 10.
            Assert.True(Build<DivisionLeagueContainer>(DivisionLeagueTable.Instance, "<DivisionLeagueTable><DivisionLeagueCreate>"
                + "<Data DivisionGrade=\"1\" StartScore=\"0\" RewardCondition=\"0\" />"
                + "<Data DivisionGrade=\"2\" StartScore=\"1000\" RewardCondition=\"10\" />"
                + "</DivisionLeagueCreate><DivisionLeagueReward>"
                + "<Data RewardCycle=\"1\" DivisionGrade=\"2\" RewardRange=\"10\" RewardPackageID=\"1\" />"
                + "</DivisionLeagueReward></DivisionLeagueTable>", ref message), message);
            // Division 2 asks 10 plays: with 3, the server gives the first place nothing.
            Assert.Empty(DivisionLeagueTable.Instance.GetRewardItem(1, 2, 1, 3, true));
            DivisionLeagueTable.Instance.Release();
        }

        const string SkillXmlHead = "<SkillTable><SkillData>";
        /// <summary>
        /// Ability 11 has level 2 listed before level 1, so the ordered list asserted below comes
        /// from the table, not from the file.
        /// </summary>
        const string SkillXmlTail = "</SkillData><AbilityData>"
            + "<Data AbilityID=\"11\" Level=\"2\" AbilityValue=\"7.5\" />"
            + "<Data AbilityID=\"11\" Level=\"1\" AbilityValue=\"5\" />"
            + "<Data AbilityID=\"12\" Level=\"1\" AbilityValue=\"1\" />"
            + "</AbilityData><BuffData /><SkillPresetData><Data PresetIdx=\"0\" Type=\"ABSENCE\" /></SkillPresetData>"
            + "<SlotData /><IdleAnimation /><EffectData /><SkillSpecialData /><ClanSkillUnlock /></SkillTable>";

        [Fact]
        public void SkillTableJoinsSkillsToTheirAbilities()
        {
            SkillTable.Instance.Release();
            string message = "";
            // Ability_01 lists two ids separated by a comma. The -1 in Ability_02 and Ability_03
            // does not fail the build the way a missing ability does.
            Assert.True(Build<SkillContainer>(SkillTable.Instance, SkillXmlHead
                + "<Data Skill_ID=\"101\" Ability_01=\"11,12\" Ability_02=\"-1\" Ability_03=\"-1\" />"
                + SkillXmlTail, ref message), message);

            SkillItemData skill = SkillTable.Instance.GetSkillItemData(101);
            Assert.Equal(new[] { 11, 12 }, skill.listAbilityId_1.ConvertAll(id => (int)id).ToArray());
            Assert.Equal(2, SkillTable.Instance.GetAbilityMaxLevel(11));
            // Level 2 is the maximum for ability 11, and its rows come back sorted by level, 1
            // then 2.
            Assert.Equal(new[] { 1, 2 }, SkillTable.Instance.GetAbilityList(11).ConvertAll(a => a.Level).ToArray());
            Assert.Equal(7.5f, SkillTable.Instance.GetSkillAbilityItemData(11, 2).AbilityValue);
            // An unknown skill id gives null, not an exception.
            Assert.Null(SkillTable.Instance.GetSkillItemData(999));

            // A skill naming an ability that the table lacks fails the build.
            SkillTable.Instance.Release();
            message = "";
            Assert.False(Build<SkillContainer>(SkillTable.Instance, SkillXmlHead
                + "<Data Skill_ID=\"102\" Ability_01=\"13\" Ability_02=\"-1\" Ability_03=\"-1\" />"
                + SkillXmlTail, ref message));
            // The message names the column and the missing id.
            Assert.Contains("Not Found Ability01(13)", message);
            SkillTable.Instance.Release();
        }

        [Fact]
        public void MatchBotSkillsKeepTheirLevelsPastAnUnknownSkill()
        {
            SkillTable.Instance.Release();
            string message = "";
            Assert.True(Build<SkillContainer>(SkillTable.Instance, SkillXmlHead
                + "<Data Skill_ID=\"101\" Ability_01=\"11\" Ability_02=\"-1\" Ability_03=\"-1\" />"
                + SkillXmlTail, ref message), message);

            // Skill 999 is not in the table: its three levels are passed over, 101 takes 2, 0, 0.
            var bot = new MatchBotData { _skillSet = "999,101", _skillSetLevel = "1,0,0,2,0,0" };
            // Single also asserts that the unknown skill left no entry in skills.
            Assert.Equal(2, bot.skills.Single().AbilityLevel_1);
            SkillTable.Instance.Release();
        }

        [Fact]
        public void GearOptionChangePriceIsRoundedUpFromTheExactProduct()
        {
            GearOptionChangeTable.Instance.Release();
            string message = "";
            Assert.True(Build<GearOptionChangeContainer>(GearOptionChangeTable.Instance, "<GearOptionChangeTable><GearOptionChange />"
                + "<GearOptionFixRate><Data Grade=\"2\" PixOption=\"1\" PriceRate=\"1.1\" OCoinRate=\"1.1\" /></GearOptionFixRate>"
                + "</GearOptionChangeTable>", ref message), message);

            // 100 x 1.1 is 110, not the 111 that the double product's noise rounds up to.
            GearOptionFixRate rate = GearOptionChangeTable.Instance.GetGearOptionFixRate(2, 1);
            // PriceRate and OCoinRate are both 1.1 here, so both come to 110.
            Assert.Equal(110, GearOptionChangeTable.Instance.CalcPrice(rate, 100));
            Assert.Equal(110, GearOptionChangeTable.Instance.CalcOCoin(rate, 100));
            GearOptionChangeTable.Instance.Release();
        }

        [Fact]
        public void BannedWordTableWithAnEmptyEntryStillMasksText()
        {
            BannedWordTable.Instance.Release();
            string message = "";
            Assert.True(Build<BannedWordContainer>(BannedWordTable.Instance,
                "<BannedWordTable><Items><Data>bad</Data><Data></Data></Items></BannedWordTable>", ref message), message);
            string masked = null;
            // Replace runs on its own background thread, so a Replace that never returns fails the
            // test after 5 seconds instead of hanging the run.
            var masking = new System.Threading.Thread(() => masked = BannedWordTable.Instance.Replace("so bad")) { IsBackground = true };
            masking.Start();
            Assert.True(masking.Join(5000), "Replace did not end");
            // The empty entry changes nothing, and the three letters of bad become ***.
            Assert.Equal("so ***", masked);
            BannedWordTable.Instance.Release();
        }
    }
}
