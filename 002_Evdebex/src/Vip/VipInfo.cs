/*
 * Tracks a user's chosen VIP sponsor and which of five grade slots are unlocked, and derives the
 * current grade and whether the sponsor is mastered. Writes to Vip_ID or the unlock properties set
 * a dirty flag. Reading Current or Mastered then recomputes both from the unlock array and the
 * sponsor's VipData in VipTable, so VipTable must be built before those reads.
 */
using Evdebex.Achievement;
using Evdebex.Common;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.Vip
{
    // 스폰서별 옵션 정보
    public class VipOptionData : IUnlockable
    {
        /// <summary>
        /// Holds the chance value for this grade, written through the GradeNChance properties of
        /// VipData.
        /// </summary>
        public int executionChance;

        public int unlockId
        {
            get;
            set;
        }
    }


    // VIP 관련 유저 정보
    [DatabaseResult]
    public class VipInfo
    {
        private int sponsorId;              // 유저가 선택한 주력 스폰서
        /// <summary>
        /// Holds one flag per grade, indexed by the grade's enum value; a grade outside 0 to 4
        /// makes IsUnlock and SetUnlock throw IndexOutOfRangeException.
        /// </summary>
        private bool[] unlocks = new bool[5];
        VipGradeType _Current;
        bool mastered;
        bool dirty;

        [JsonAttrib(Name = "vip_id")]
        [DatabaseColumn(1)]
        public int Vip_ID               // 유저가 선택한 주력 스폰서
        {
            get
            {
                return sponsorId;
            }
            set
            {
                // Only an actual change marks the state dirty, whereas SetUnlock marks it on every
                // write.
                dirty |= (sponsorId != value);
                sponsorId = value;
            }
        }

        [JsonAttrib(Name = "is_equipped")]
        [DatabaseColumn(2)]
        public bool is_equipped;


        [JsonAttrib(Name = "main_option")]
        [DatabaseColumn(3)]
        public bool option1_unlock
        {
            get { return IsUnlock(VipGradeType.GRADE1); }
            set { SetUnlock(VipGradeType.GRADE1, value); }
        }

        [JsonAttrib(Name = "sub_option1")]
        [DatabaseColumn(4)]
        public bool option2_unlock
        {
            get { return IsUnlock(VipGradeType.GRADE2); }
            set { SetUnlock(VipGradeType.GRADE2, value); }
        }

        [JsonAttrib(Name = "sub_option2")]
        [DatabaseColumn(5)]
        public bool option3_unlock
        {
            get { return IsUnlock(VipGradeType.GRADE3); }
            set { SetUnlock(VipGradeType.GRADE3, value); }
        }

		[JsonAttrib(Name = "sub_option3")]
		[DatabaseColumn(6)]
		public bool premium_unlock
		{
			get { return IsUnlock(VipGradeType.PREMIUM); }
			set { SetUnlock(VipGradeType.PREMIUM, value); }
		}

        public bool IsUnlock(VipGradeType grade)
        {
            int index = (int)grade;
            return unlocks[index];
        }

        void SetUnlock(VipGradeType grade, bool unlock)
        {
            int index = (int)grade;
            unlocks[index] = unlock;
            dirty = true;
        }

        public VipData data
        {
            get
            {
                VipData data = null;
                VipTable.Items.TryGetValue(Vip_ID, out data);
                return data;
            }
        }

        public VipGradeType Current
        {
            get
            {
                if (dirty)
                {
                    Invalidate();
                }
                return _Current;
            }
        }

        public bool Mastered
        {
            get
            {
                if (dirty)
                {
                    Invalidate();
                }
                return mastered;
            }
        }

        void Invalidate()
        {
            if (dirty == false)
            {
                return;
            }

            _Current = VipGradeType.Invalid;
            // Scans from PREMIUM downward and keeps the highest unlocked grade. The loop stops
            // before value 0, so that slot never counts, and Invalid remains when nothing above it
            // is unlocked.
            for (VipGradeType grade = VipGradeType.PREMIUM; grade > 0; --grade)
            {
                if (IsUnlock(grade))
                {
                    _Current = grade;
                    break;
                }
            }

            // Looks at the option one grade above the current one: the sponsor is mastered when
            // that slot lies beyond the five options or its unlockId is not an AchievementTable
            // key. A Vip_ID missing from VipTable makes data null, and this line then throws.
            var option = data.GetOptionData(_Current + 1);
            mastered = option == null || (AchievementTable.Items.ContainsKey(option.unlockId) == false);

            dirty = false;
        }
    }
}
