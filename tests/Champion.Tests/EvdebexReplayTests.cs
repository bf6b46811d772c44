/*
 * Checks the replay data's JSON and file forms and its validity rule. It then checks that a move
 * event's recorded arguments are written and read back with dots on a device that uses decimal
 * commas. ReplayJson is the shared input, and the validity cases edit its text to drop the records
 * or the player's skills.
 */
using System;
using System.IO;
using Champion.NewReplay;
using Evdebex.NewReplay;
using UnityEngine;
using Xunit;

namespace Champion.Tests
{
    public class EvdebexReplayTests
    {
        const string ReplayJson = "{\"IS_VALID\":false,\"BACKGROUND_NAME\":\"ring_01\","
            + "\"PLAYER_PROFILE\":{\"MemberIdx\":7,\"UserName\":\"Kim\",\"Skills\":[],\"SkillSlots\":[]},"
            + "\"ENEMY_PROFILE\":{\"MemberIdx\":8,\"UserName\":\"Lee\",\"SkillSlots\":[]},"
            + "\"RECORDS\":[{\"TYPE\":3,\"TIME\":1.5,\"ARGS\":[\"jab\",\"2\"]},{\"TYPE\":4,\"TIME\":2.25,\"ARGS\":[]}]}";

        [Fact]
        public void AReplayLoadsFromJsonAndFromItsSavedFileAndValidates()
        {
            string err = null;
            NewReplayData replay = NewReplayData.LoadReplayJson(ReplayJson, ref err);
            Assert.Equal("ring_01", replay.backgroundName);
            Assert.Equal("Lee", replay.enemyProfile.UserName);
            Assert.Equal(2, replay.records.Count);
            Assert.Equal(1.5f, replay.records[0].fireTime);
            Assert.Equal(new[] { "jab", "2" }, replay.records[0].args);
            // The JSON says IS_VALID false, but SetValidateFlag recomputes the flag from the
            // content, which here has records and a Skills list, so it becomes true.
            replay.SetValidateFlag();
            Assert.True(replay.IsValid);

            // Saved in the binary string form and read back.
            string file = Path.Combine(Path.GetTempPath(), "replay-" + Guid.NewGuid().ToString("N") + ".bytes");
            Assert.Equal("success", NewReplayData.SaveReplayFile(file, replay));
            NewReplayData loaded = NewReplayData.LoadReplayFile(file, ref err);
            Assert.True(loaded != null, err);
            Assert.True(loaded.IsValid);
            Assert.Equal(4, loaded.records[1].type);

            // Without records, or without the player's skills, a replay is not valid.
            NewReplayData empty = NewReplayData.LoadReplayJson(ReplayJson.Replace("\"RECORDS\"", "\"X\""), ref err);
            empty.SetValidateFlag();
            Assert.False(empty.IsValid);
            // Only the player profile has a Skills key. Removing it fails validation, while the
            // empty list in the first case passed.
            NewReplayData noSkills = NewReplayData.LoadReplayJson(ReplayJson.Replace("\"Skills\":[],", ""), ref err);
            noSkills.SetValidateFlag();
            Assert.False(noSkills.IsValid);
        }

        [Fact]
        public void AMoveRecordedOnACommaDecimalDeviceKeepsItsDirectionInTheInvariantFormAndReadsItBack()
        {
            EvdebexTableTests.OnACommaDecimalDevice(() =>
            {
                NewReplayRecordEvent record = new NewReplayEventMove(2f, true, new Vector3(1.5f, -0.25f, 0f), 3.5f, 0.75f).ToRecord();
                // args[1] holds the direction, written with dots and with commas between its
                // parts, even though the current culture's decimal separator is a comma.
                Assert.Equal("1.5,-0.25,0", record.args[1]);
                Assert.Equal(record.args, NewReplayEvent.Parse(record).ToRecord().args);
            });
        }
    }
}
