/*
 * Carries an AI fighter's tuning data and a running evade tally. GamePlayData keeps evade and
 * cancel chances as whole percentages in arrays indexed by AiAttackType cast to int, plus a 3 by 3
 * grid of evade counts. Its named properties expose single cells of those arrays as database
 * columns 2 to 16 and clamp on write, while the Get...01 methods turn a percentage into a 0 to 1
 * factor. IngamePlayData counts evade successes and failures, sums two tallies with +, and derives
 * a success ratio.
 */
using System;
using System.Linq;
using Evdebex.Common;
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.AI;

namespace Evdebex.UserData
{
    [Serializable]
    [DatabaseResult]
    public class GamePlayData 
    {
		[JsonAttrib(Name = "evade_clinch")]
        [DatabaseColumn(1)]
        public int evade_clinch;

        /// <summary>
        /// There are three slots, one per attack type, so the cast AiAttackType values used as
        /// indexes must stay within 0 to 2. Values written through the properties are clamped to
        /// 0..100, but the array is also filled directly from JSON, where no clamp applies.
        /// </summary>
        [JsonAttrib(Name = "evade_chances")]
        public int[] evade_chances = new int[3];

        /// <summary>
        /// Returns the stored percentage times 0.01 without clamping, so 40 gives 0.4; an index
        /// outside the array yields 0 instead of throwing.
        /// </summary>
        public float GetEvadeChance01( int attackTypeIndex )
        {
            float chance01 = 0;
            if(attackTypeIndex >= 0 && attackTypeIndex < evade_chances.Length)
            {
                chance01 = (float) evade_chances[attackTypeIndex] * .01f;
            }
            return chance01;
        }

		/// <summary>
		/// Unlike GetEvadeChance01, this clamps first: 130 becomes 100 and returns 1, and -5
		/// becomes 0.
		/// </summary>
		public float GetClinchEvadeChance()
		{
            return MathExt.Clamp(evade_clinch, 0, 100) * 0.01f;
		}

		[DatabaseColumn(2)]
		public int evade_jab
		{
			get { return evade_chances[(int)AiAttackType.Jab]; }
			set { evade_chances[(int)AiAttackType.Jab] = MathExt.Clamp(value, 0, 100); }
		}
		
		[DatabaseColumn(3)]
		public int evade_hook
		{
			get { return evade_chances[(int)AiAttackType.Hook]; }
			set { evade_chances[(int)AiAttackType.Hook] = MathExt.Clamp(value, 0, 100); }
		}
		
		[DatabaseColumn(4)]
		public int evade_upper
		{
			get { return evade_chances[(int)AiAttackType.Uppercut]; }
			set { evade_chances[(int)AiAttackType.Uppercut] = MathExt.Clamp(value, 0, 100); }
		}

        [JsonAttrib(Name = "cancel_chances")]
        public int[] cancel_chances = new int[3];

        /// <summary>
        /// Follows the same rule as GetEvadeChance01: no clamp, and an out-of-range index gives 0.
        /// </summary>
        public float GetCancelChance01(int attackTypeIndex)
        {
            float chance01 = 0;
            if (attackTypeIndex >= 0 && attackTypeIndex < cancel_chances.Length)
            {
                chance01 = (float)cancel_chances[attackTypeIndex] * .01f;
            }
            return chance01;
        }

		[DatabaseColumn(5)]
		public int cancel_jab
		{
			get { return cancel_chances[(int)AiAttackType.Jab]; }
			set { cancel_chances[(int)AiAttackType.Jab] = MathExt.Clamp(value, 0, 100); }
		}
		
		[DatabaseColumn(6)]
		public int cancel_hook
		{
			get { return cancel_chances[(int)AiAttackType.Hook]; }
			set { cancel_chances[(int)AiAttackType.Hook] = MathExt.Clamp(value, 0, 100); }
		}
		
		[DatabaseColumn(7)]
		public int cancel_upper
		{
			get { return cancel_chances[(int)AiAttackType.Uppercut]; }
			set { cancel_chances[(int)AiAttackType.Uppercut] = MathExt.Clamp(value, 0, 100); }
		}

        /// <summary>
        /// Flattened 3 by 3 grid where the cell for a first and second attack type sits at first *
        /// 3 + second, so if Jab, Hook and Uppercut are 0, 1 and 2, hook_evade_upper reads index 1
        /// * 3 + 2 = 5. Setters floor negatives to 0 but set no upper bound.
        /// </summary>
        [JsonAttrib(Name = "evade_attack_counts")]
        public int[] evade_attack_counts = new int[3 * 3];

		[DatabaseColumn(8)]
		public int jab_evade_jab
		{
			get { return evade_attack_counts[(int)AiAttackType.Jab * 3 + (int)AiAttackType.Jab]; }
			set { evade_attack_counts[(int)AiAttackType.Jab * 3 + (int)AiAttackType.Jab] = Math.Max(value, 0); }
		}
		
		[DatabaseColumn(9)]
		public int jab_evade_hook
		{
			get { return evade_attack_counts[(int)AiAttackType.Jab * 3 + (int)AiAttackType.Hook]; }
			set { evade_attack_counts[(int)AiAttackType.Jab * 3 + (int)AiAttackType.Hook] = Math.Max(value, 0); }
		}
		
		[DatabaseColumn(10)]
		public int jab_evade_upper
		{
			get { return evade_attack_counts[(int)AiAttackType.Jab * 3 + (int)AiAttackType.Uppercut]; }
			set { evade_attack_counts[(int)AiAttackType.Jab * 3 + (int)AiAttackType.Uppercut] = Math.Max(value, 0); }
		}

		[DatabaseColumn(11)]
		public int hook_evade_jab
		{
			get { return evade_attack_counts[(int)AiAttackType.Hook * 3 + (int)AiAttackType.Jab]; }
			set { evade_attack_counts[(int)AiAttackType.Hook * 3 + (int)AiAttackType.Jab] = Math.Max(value, 0); }
		}
		
		[DatabaseColumn(12)]
		public int hook_evade_hook
		{
			get { return evade_attack_counts[(int)AiAttackType.Hook * 3 + (int)AiAttackType.Hook]; }
			set { evade_attack_counts[(int)AiAttackType.Hook * 3 + (int)AiAttackType.Hook] = Math.Max(value, 0); }
		}
		
		[DatabaseColumn(13)]
		public int hook_evade_upper
		{
			get { return evade_attack_counts[(int)AiAttackType.Hook * 3 + (int)AiAttackType.Uppercut]; }
			set { evade_attack_counts[(int)AiAttackType.Hook * 3 + (int)AiAttackType.Uppercut] = Math.Max(value, 0); }
		}
		
		[DatabaseColumn(14)]
		public int upper_evade_jab
		{
			get { return evade_attack_counts[(int)AiAttackType.Uppercut * 3 + (int)AiAttackType.Jab]; }
			set { evade_attack_counts[(int)AiAttackType.Uppercut * 3 + (int)AiAttackType.Jab] = Math.Max(value, 0); }
		}
		
		[DatabaseColumn(15)]
		public int upper_evade_hook
		{
			get { return evade_attack_counts[(int)AiAttackType.Uppercut * 3 + (int)AiAttackType.Hook]; }
			set { evade_attack_counts[(int)AiAttackType.Uppercut * 3 + (int)AiAttackType.Hook] = Math.Max(value, 0); }
		}
		
		[DatabaseColumn(16)]
		public int upper_evade_upper
		{
			get { return evade_attack_counts[(int)AiAttackType.Uppercut * 3 + (int)AiAttackType.Uppercut]; }
			set { evade_attack_counts[(int)AiAttackType.Uppercut * 3 + (int)AiAttackType.Uppercut] = Math.Max(value, 0); }
		}

		[JsonAttrib(Name = "DefaultAttack", NullValueIgnore = true)]
		public AiAttackData defaultAttack;
    }

    [Serializable]
    public class IngamePlayData
    {
        [JsonAttrib(Name = "evade_success")]
        public int evade_success;

        [JsonAttrib(Name = "evade_fail")]
        public int evade_fail;

        /// <summary>
        /// Gives the fraction of recorded evades that succeeded; for example, 3 successes and 1
        /// failure give 3 / 4 = 0.75. With no attempts it throws DivideByZeroException explicitly,
        /// since float division by zero would otherwise return NaN instead of failing.
        /// </summary>
        public float normalizedSuccessChance
        {
            get
            {
                if (evade_success == 0 && evade_fail == 0)
                {
                    throw new DivideByZeroException();
                }
                return (float)evade_success / (float)(evade_success + evade_fail);
            }
        }

        /// <summary>
        /// Returns a new tally with both counters summed and leaves the operands unchanged; a null
        /// operand throws NullReferenceException.
        /// </summary>
        public static IngamePlayData operator +(IngamePlayData a, IngamePlayData b)
        {
            IngamePlayData sum = new IngamePlayData();
            sum.evade_success = a.evade_success + b.evade_success;
            sum.evade_fail = a.evade_fail + b.evade_fail;
            return sum;
        }
    }
}
