/*
 * Staff record mapped from five numbered database columns. bonus and valid have JSON names but no
 * database column, while update_datetime has a column but no JSON name.
 */
namespace Evdebex.Shop
{
  using System;
  using Database;
  using TelteRex.LitJson;

  [DatabaseResult]
  public class StaffInfo
  {
    [DatabaseColumn(1)]
    [JsonAttrib(Name = "id")]
    public int id { get; set; }

    [DatabaseColumn(2)]
    [JsonAttrib(Name = "unlock")]
    public bool unlock { get; set; }

    [DatabaseColumn(3)]
    [JsonAttrib(Name = "value")]
    public int value { get; set; }

    [DatabaseColumn(4)]
    [JsonAttrib(Name = "expired_datetime")]
    public DateTime expired_datetime { get; set; }

    [DatabaseColumn(5)]
    public DateTime update_datetime { get; set; }

    [JsonAttrib(Name = "bonus")]
    public bool bonus { get; set; }

    [JsonAttrib(Name = "valid")]
    public bool valid { get; set; }
  }
}
