/*
 * Reward sent by mail, whose expiry is fixed at construction to the current UTC time plus the mail
 * download period from the game custom table.
 */
namespace Evdebex.Rewards
{
    using Evdebex.GameCustomData;
    using Evdebex.Xml;

    public class MailRewardItem : RewardItem
    {
        public MailRewardItem() : base()
        {
            ExpireDate = System.DateTime.UtcNow.AddDays(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetMailDownloadMaxPeriod());
        }
        /// <summary>
        /// Copies only ID, TYPE and VALUE. REWARD_KEY and the option fields keep their defaults.
        /// </summary>
        public MailRewardItem(RewardItem copy)
        {
            ID = copy.ID;
            TYPE = copy.TYPE;
            VALUE = copy.VALUE;
            ExpireDate = System.DateTime.UtcNow.AddDays(BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetMailDownloadMaxPeriod());
        }
        public System.DateTime ExpireDate { get; set; }
    }
}
