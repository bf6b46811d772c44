using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.Clan
{
    /// <summary>
    /// Team stock of boost items, one offence and one defence count for each of three kinds. Column
    /// order 1 to 6 must match the database result order.
    /// </summary>
    [DatabaseResult]
    public class ClanInventory
    {
        /// <summary>
        /// 공격 초코바 수량
        /// </summary>
        [DatabaseColumn(1), JsonAttrib(Name = "OffenceChocobar")]
        public int OffenceChocobar { get; set; }

        /// <summary>
        /// 수비 초코바 수량
        /// </summary>
        [DatabaseColumn(2), JsonAttrib(Name = "DefenceChocobar")]
        public int DefenceChocobar { get; set; }
        
        /// <summary>
        /// 공격 레이지 수량
        /// </summary>
        [DatabaseColumn(3), JsonAttrib(Name = "OffenceRage")]
        public int OffenceRage { get; set; }

        /// <summary>
        /// 수비 레이지 수량
        /// </summary>
        [DatabaseColumn(4), JsonAttrib(Name = "DefenceRage")]
        public int DefenceRage { get; set; }

        /// <summary>
        /// 공격 회복제 수량
        /// </summary>
        [DatabaseColumn(5), JsonAttrib(Name = "OffenceRecoveryDrink")]
        public int OffenceRecoveryDrink { get; set; }

        /// <summary>
        /// 수비 회복제 수량
        /// </summary>
        [DatabaseColumn(6), JsonAttrib(Name = "DefenceRecoveryDrink")]
        public int DefenceRecoveryDrink { get; set; }      
    }
}
