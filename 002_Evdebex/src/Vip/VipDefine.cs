/*
 * VIP option kinds and VIP grade types as zero-based enums in declared order.
 */
namespace Evdebex.Vip
{
    public enum eVipOptionType
    {
        HP_Recovery,
        Power_Up,
        Mega_Punch,
        Hit_Down,
        recover_hp,
    }

    public enum VipGradeType
    {
        Invalid,
        GRADE1,
        GRADE2,
        GRADE3,
        PREMIUM,
        /// <summary>
        /// COUNT is 5; None and every later grade name take 6 onward.
        /// </summary>
        COUNT,
        None,
        Bronze,
        Gold,
        Silver,
        Item,
        Jab,
        Normal,
        Platinum,
    }
}
