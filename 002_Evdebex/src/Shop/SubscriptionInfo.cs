/*
 * Subscription record mapped from four database columns, of which only id and expired_datetime
 * carry JSON names.
 */
namespace Evdebex.Shop
{
  using System;
  using Database;
  using TelteRex.LitJson;

  [DatabaseResult]
  public class SubscriptionInfo
  {
    [DatabaseColumn(1)]
    [JsonAttrib(Name = "id")]
    public int id { get; set; }

    [DatabaseColumn(2)]
    public DateTime reward_datetime { get; set; }

    [DatabaseColumn(3)]
    public int reward_day { get; set; }

    [DatabaseColumn(4)]
    [JsonAttrib(Name = "expired_datetime")]
    public DateTime expired_datetime { get; set; }
  }
}
