/*
 * Holds one database result row for an experience entry, storing its type as a byte column and
 * exposing it as eExperience under the JSON name EXP_TYPE.
 */
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.Experience
{
	[DatabaseResult]
	public class ExperienceData
	{
		[DatabaseColumn(0)]
		public byte _expType;
		[JsonAttrib(Name="EXP_TYPE")]
		public eExperience ExperienceType
		{
			get
			{
				return (eExperience)_expType;
			}
			set
			{
				_expType = (byte)value;
			}
		}

		[DatabaseColumn(1)]
		[JsonAttrib(Name="EXP_SUB_TYPE")]
		public int ExperienceSubType;
	}
}
