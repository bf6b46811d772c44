/*
 * Holds one row of per-attack evade and cancel statistics read from the database, with each public
 * int field bound to the column ordinal given in its DatabaseColumn attribute; the class has no
 * logic of its own. The fields fall into three runs: count, success and total triples for evading
 * clinch, jab, hook and uppercut; the same triples for cancelling jab, hook and uppercut, with no
 * clinch entry; and, for each pairing of jab, hook and uppercut, a _count field followed by a
 * plain value field.
 */
using Evdebex.Database;

namespace Evdebex.UserData
{
    [DatabaseResult]
    public class GameResultData
    {
        /// <summary>
        /// Ordinals run from 1 to 39 in declaration order, with no gaps or repeats.
        /// </summary>
        [DatabaseColumn(1)]
        public int evade_clinch_count;

        [DatabaseColumn(2)]
        public int evade_clinch_success;

        [DatabaseColumn(3)]
        public int evade_clinch_total;

        [DatabaseColumn(4)]
        public int evade_jab_count;

        [DatabaseColumn(5)]
        public int evade_jab_success;

        [DatabaseColumn(6)]
        public int evade_jab_total;

        [DatabaseColumn(7)]
        public int evade_hook_count;

        [DatabaseColumn(8)]
        public int evade_hook_success;

        [DatabaseColumn(9)]
        public int evade_hook_total;

        [DatabaseColumn(10)]
        public int evade_upper_count;

        [DatabaseColumn(11)]
        public int evade_upper_success;

        [DatabaseColumn(12)]
        public int evade_upper_total;

        [DatabaseColumn(13)]
        public int cancel_jab_count;

        [DatabaseColumn(14)]
        public int cancel_jab_success;

        [DatabaseColumn(15)]
        public int cancel_jab_total;

        [DatabaseColumn(16)]
        public int cancel_hook_count;

        [DatabaseColumn(17)]
        public int cancel_hook_success;

        [DatabaseColumn(18)]
        public int cancel_hook_total;

        [DatabaseColumn(19)]
        public int cancel_upper_count;

        [DatabaseColumn(20)]
        public int cancel_upper_success;

        [DatabaseColumn(21)]
        public int cancel_upper_total;

        /// <summary>
        /// From here each name pairs two attack types, and each pairing gets a _count column
        /// followed by a plain column, nine pairings in all, ending at ordinal 39.
        /// </summary>
        [DatabaseColumn(22)]
        public int jab_evade_jab_count;

        [DatabaseColumn(23)]
        public int jab_evade_jab;

        [DatabaseColumn(24)]
        public int jab_evade_hook_count;

        [DatabaseColumn(25)]
        public int jab_evade_hook;

        [DatabaseColumn(26)]
        public int jab_evade_uppercut_count;

        [DatabaseColumn(27)]
        public int jab_evade_uppercut;


        [DatabaseColumn(28)]
        public int hook_evade_jab_count;

        [DatabaseColumn(29)]
        public int hook_evade_jab;

        [DatabaseColumn(30)]
        public int hook_evade_hook_count;

        [DatabaseColumn(31)]
        public int hook_evade_hook;

        [DatabaseColumn(32)]
        public int hook_evade_uppercut_count;

        [DatabaseColumn(33)]
        public int hook_evade_uppercut;


        [DatabaseColumn(34)]
        public int uppercut_evade_jab_count;

        [DatabaseColumn(35)]
        public int uppercut_evade_jab;

        [DatabaseColumn(36)]
        public int uppercut_evade_hook_count;

        [DatabaseColumn(37)]
        public int uppercut_evade_hook;

        [DatabaseColumn(38)]
        public int uppercut_evade_uppercut_count;

        [DatabaseColumn(39)]
        public int uppercut_evade_uppercut;
    }
}
