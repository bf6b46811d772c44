/*
 * Holds a member's last score record, with each field tied to a JSON name and to database column
 * 1, 2 or 3.
 */
using TelteRex.LitJson;
using Evdebex.Database;


[DatabaseResult]
public class LastScoreInfo
{
	[JsonAttrib(Name = "MemberIdx")]
	[DatabaseColumn(1)]
	public long member_idx = 0;

	[JsonAttrib(Name = "last_division_week_idx")]
	[DatabaseColumn(2)]
	public long last_division_week_idx = 0;

	[JsonAttrib(Name = "leader_score")]
	[DatabaseColumn(3)]
	public int leader_score = 0;
}
