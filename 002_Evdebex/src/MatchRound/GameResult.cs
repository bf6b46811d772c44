/*
 * Defines three match-result payloads. GameAvgEvadeData holds per-attack average evade rates in a
 * four-slot float array, and Set folds each IngamePlayData list with the + operator, storing the
 * sum's normalizedSuccessChance in slots 0 to 3 for jab, hook, uppercut and clinch.
 * GameResultAttackType keeps per-attack integer counters in an int array that it allocates on
 * first write, so an unset instance reads as zeros. PromotoMatchAnalytics adds enemy,
 * mission-group and replay fields to MatchAnalytics.
 */
using System.Collections.Generic;
using Evdebex.UserData;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Replay;

namespace Evdebex.MatchRound
{
    [System.Serializable]
    public class GameAvgEvadeData
    {
        /// <summary>
        /// Backing store for the four properties below; each one reads and writes a fixed slot, so
        /// the JSON fields and Set share the same values.
        /// </summary>
        private float[] data = new float[4];

        [JsonAttrib(Name="JabAvgEvade")] public float JabAvgEvade // index : 0
        {
            get { return data[0]; }
            set { data[0] = value; }
        }

        [JsonAttrib(Name="HookAvgEvade")] public float HookAvgEvade // index : 1
        {
            get { return data[1]; }
            set { data[1] = value; }
        }

        [JsonAttrib(Name="UppercutAvgEvade")] public float UppercutAvgEvade // index : 2
        {
            get { return data[2]; }
            set { data[2] = value; }
        }

        [JsonAttrib(Name="ClinchAvgEvade")] public float ClinchAvgEvade // index : 3
        {
            get { return data[3]; }
            set { data[3] = value; }
        }

        public void Set
        (
            IList<IngamePlayData> jab,
            IList<IngamePlayData> hook,
            IList<IngamePlayData> uppercut,
            IList<IngamePlayData> clinch
        )
        {
            IList<IngamePlayData>[] arrayList = {jab, hook, uppercut, clinch};

            for (int i = 0; i < 4; i++)
            {
                IList<IngamePlayData> item = arrayList[i];
                // A null or empty list sets that slot to 0 instead of keeping the earlier value.
                if (item == null || item.Count == 0)
                {
                    data[i] = 0;
                    continue;
                }
                // Starts from a default IngamePlayData and accumulates with its + operator; the
                // slot then takes the normalizedSuccessChance of the summed record.
                IngamePlayData aggregate = new IngamePlayData();
                foreach (var t in item)
                {
                    aggregate += t;
                }
                data[i] = aggregate.normalizedSuccessChance;
            }
        }

        /// <summary>
        /// The P format multiplies by 100 and adds a percent sign, so a stored 0.25 prints as 25
        /// percent, with culture-dependent spacing and decimals.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Jab:{0:P} / Hook:{1:P} / Uppercut:{2:P} / Clinch:{3:P}",
                                 JabAvgEvade, HookAvgEvade, UppercutAvgEvade, ClinchAvgEvade);
        }
    }

    // 액션타입별 데이터를 배열로 저장 : GameResult에 약간 더 찔러넣어주는 느낌임 
    [System.Serializable]
    public struct GameResultAttackType
    {
        /// <summary>
        /// May be null: reads then give 0, total gives 0, and the first indexer write allocates
        /// three ints. An array longer than three that comes from JSON is still summed in full by
        /// total.
        /// </summary>
        [JsonAttrib(Name = "Values")] public int[] values;

        public int jab
        {
            get { return this[0]; }
            set { this[0] = value; }
        }

        public int hook
        {
            get { return this[1]; }
            set { this[1] = value; }
        }

        public int uppercut
        {
            get { return this[2]; }
            set { this[2] = value; }
        }

        public int total
        {
            get
            {
                int sum = 0;

                if (values != null)
                {
                    foreach (int value in values)
                    {
                        sum += value;
                    }
                }

                return sum;
            }
        }

        /// <summary>
        /// Zeroes the array in place and keeps its length; a null array stays null.
        /// </summary>
        public void Reset()
        {
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = 0;
                }
            }
        }

        /// <summary>
        /// On a null array any index reads as 0. Once the array exists, an index outside 0 to
        /// Length-1 throws IndexOutOfRangeException.
        /// </summary>
        public int this[int index]
        {
            get
            {
                if (values == null)
                    return 0;

                if (index < 0 || index >= values.Length)
                    throw new System.IndexOutOfRangeException();

                return values[index];
            }
            // Because this is a struct, an array allocated here through a copy is not seen by the
            // original, while copies that already share an array see each other's writes.
            private set
            {
                if (values == null)
                {
                    values = new int[3];
                }
                if (index < 0 || index >= values.Length)
                    throw new System.IndexOutOfRangeException();

                values[index] = value;
            }
        }
    }

    /// <summary>
    /// Extends MatchAnalytics with the enemy member index, an unexpected-mission group byte and a
    /// ReplayVideo tape.
    /// </summary>
    public class PromotoMatchAnalytics : MatchAnalytics
    {
        [JsonAttrib(Name="ENEMY_MEMBER_IDX")] public long EnemyMemberIdx { get; set; }
        [JsonAttrib(Name = "UNEXPECTED_MISSION_GROUP")] public byte UnexpectedMissionGroup { get; set; }
        [JsonAttrib(Name="REPLAY_VIDEO_TAPE")] public ReplayVideo ReplayVideoTape { get; set; }

        /// <summary>
        /// Computed again on each read by passing EnemyMemberIdx to CommonLogicFunc.IsBotData.
        /// </summary>
        public bool isBotMatch
        {
            get
            {
                return Evdebex.Common.CommonLogicFunc.IsBotData(EnemyMemberIdx);
            }
        }
    }
}
