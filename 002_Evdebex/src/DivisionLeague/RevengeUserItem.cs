/*
 * Holds one member's index, division and score, plus super-protect expiry and last session update
 * time, from result columns 1 to 5; the two DateTime columns carry no JSON name.
 */
using System;
using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.DivisionLeague
{
  [DatabaseResult]
  public class RevengeUserItem
  {
    [DatabaseColumn(1)]
    [JsonAttrib(Name = "MEMBER_IDX")]
    public long MEMBER_IDX { get; set; }

    [DatabaseColumn(2)]
    [JsonAttrib(Name = "DIVISION")]
    public int DIVISION { get; set; }

    [DatabaseColumn(3)]
    [JsonAttrib(Name = "SCORE")]
    public long SCORE { get; set; }

    [DatabaseColumn(4)]
    public DateTime ExpireSuperProtect { get; set; }

    [DatabaseColumn(5)]
    public DateTime LastUpdateSessionTime { get; set; }
  }
}
