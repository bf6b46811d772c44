// ********************************************************************
// 일일 미션을 설정할 수 있는 테이블.
// 일일미션은 이 테이블의 정보가 우선한다.
// 예를 들어 테이블에 없을 때 해당 미션 달성 정보가 들어오면 비정상으로 처리한다.
// 테이블에서 요일별 미션 ID를 정의해준다.
// ********************************************************************
using Evdebex.Achievement;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evdebex.DailyMission
{
	/// <summary>
	/// XML root for the daily mission table; Build reads the rows deserialized from the Data
	/// elements inside DailyMission from this list.
	/// </summary>
	[XmlRoot("DailyMissionTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class DailyMissionContainer
	{
		[XmlArray("DailyMission"), XmlArrayItem("Data")]
		public List<DailyMissionData> items;
	}

	/// <summary>
	/// One row per weekday: DayIdx is compared with DayOfWeek cast to int (Sunday 0 through
	/// Saturday 6), and a mission id of -1 marks an empty slot.
	/// </summary>
	[XmlRoot("Data")]
	public class DailyMissionData
	{
		[XmlAttribute("DayIdx")]
		public int DayIdx { get; set; }

		[XmlAttribute("MissionId_1")]
		public int MissionId_1 { get; set; }

		[XmlAttribute("MissionId_2")]
		public int MissionId_2 { get; set; }

		[XmlAttribute("MissionId_3")]
		public int MissionId_3 { get; set; }

		[XmlAttribute("MissionId_4")]
		public int MissionId_4 { get; set; }

		[XmlAttribute("MissionId_5")]
		public int MissionId_5 { get; set; }

		[XmlAttribute("MissionId_6")]
		public int MissionId_6 { get; set; }

		[XmlAttribute("MissionId_7")]
		public int MissionId_7 { get; set; }

		[XmlAttribute("MissionId_8")]
		public int MissionId_8 { get; set; }

		[XmlAttribute("MissionId_9")]
		public int MissionId_9 { get; set; }

		[XmlAttribute("MissionId_10")]
		public int MissionId_10 { get; set; }

		/// <summary>
		/// Pairs each mission slot with the status value of the same number and skips slots holding
		/// -1, so list positions need not match slot numbers: if MissionId_2 is -1, index 1 holds
		/// slot 3. A null status gives null rather than an empty list.
		/// </summary>
		public List<RepeatAchievementStatus> MakeMissionList(DailyMissionStatus status)
		{
			if (status == null)
				return null;

			List<RepeatAchievementStatus> result = new List<RepeatAchievementStatus>();
			if (MissionId_1 != -1)
				result.Add(new RepeatAchievementStatus(){ AchievementID = MissionId_1, StatusValue = status.MissionValue1 });

			if (MissionId_2 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_2, StatusValue = status.MissionValue2 });

			if (MissionId_3 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_3, StatusValue = status.MissionValue3 });

			if (MissionId_4 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_4, StatusValue = status.MissionValue4 });

			if (MissionId_5 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_5, StatusValue = status.MissionValue5 });

			if (MissionId_6 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_6, StatusValue = status.MissionValue6 });

			if (MissionId_7 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_7, StatusValue = status.MissionValue7 });

			if (MissionId_8 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_8, StatusValue = status.MissionValue8 });

			if (MissionId_9 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_9, StatusValue = status.MissionValue9 });

			if (MissionId_10 != -1)
				result.Add(new RepeatAchievementStatus() { AchievementID = MissionId_10, StatusValue = status.MissionValue10 });

			return result;
		}
	}

	public class DailyMissionTable : Xml.BaseTable<int, DailyMissionData, DailyMissionContainer, DailyMissionTable>
	{
		/// <summary>
		/// Visits each of the seven DayOfWeek values and takes the first row whose DayIdx matches.
		/// Any missing weekday fails the build. Rows with DayIdx outside 0 to 6, or later rows for
		/// the same day, are never stored.
		/// </summary>
		protected override bool Build(ref string message, DailyMissionContainer container, bool checkValidity)
		{
			// 컨테이너에서 일단 옮겨온다.
			foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
			{
				DailyMissionData data = container.items.Find(o => o.DayIdx == (int)day);
				if (data == null)
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: Not Found {0} Mission ]\n", day);
					return false;
				}

				// Each day is visited once per call, so this only trips when items already holds
				// that day before Build runs, for example after a previous Build without Release.
				if(items.ContainsKey(data.DayIdx))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: DailyMission [{0}] has Duplicated ]\n", data.DayIdx);
					return false;
				}
				items.Add(data.DayIdx, data);
			}

			// 이중확인을 하고 싶으면 다른 테이블을 바라봐서 들어가 있는 미션 ID가 맞는지(달성 조건이 명확한지) 체크한다.
			if(checkValidity)
			{
				// Every slot of every stored day must be -1 or a key in AchievementTable.Items.
				// The first id that is not found stops the build, so achievement data has to be
				// loaded before this check is useful.
				foreach (KeyValuePair<int, DailyMissionData> keyValue in items)
				{
					if (ContainsMission(keyValue.Value.MissionId_1) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_1, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_2) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_2, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_3) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_3, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_4) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_4, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_5) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_5, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_6) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_6, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_7) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_7, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_8) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_8, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_9) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_9, ref message);
						return false;
					}

					if (ContainsMission(keyValue.Value.MissionId_10) == false)
					{
						WriteErrorMessage(keyValue.Value.MissionId_10, ref message);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the 1-based slot number of missionId in today's row, the same numbering
		/// GetMissionValue uses, or -1 when there is no row for today or no slot matches. Passing
		/// -1 matches the first empty slot, if today's row has one.
		/// </summary>
		public int GetMissionIdx(int missionId)
		{
			DailyMissionData missionData = GetTodayMission();
			if(missionData == null)
				return -1;

			if (missionId == missionData.MissionId_1)
				return 1;

			if (missionId == missionData.MissionId_2)
				return 2;

			if (missionId == missionData.MissionId_3)
				return 3;

			if (missionId == missionData.MissionId_4)
				return 4;

			if (missionId == missionData.MissionId_5)
				return 5;

			if (missionId == missionData.MissionId_6)
				return 6;

			if (missionId == missionData.MissionId_7)
				return 7;

			if (missionId == missionData.MissionId_8)
				return 8;

			if (missionId == missionData.MissionId_9)
				return 9;

			if (missionId == missionData.MissionId_10)
				return 10;

			return -1;
		}

		/// <summary>
		/// The weekday comes from UTC, so the row changes at midnight UTC. For example, at 01:00
		/// Tuesday in UTC+9 it is still Monday 16:00 UTC, and Monday's row is returned.
		/// </summary>
		public DailyMissionData GetTodayMission()
		{
			int dayIdx = (int)DateTime.UtcNow.DayOfWeek;
			if (items.ContainsKey(dayIdx) == false)
			{
				return null;
			}
			
			return items[dayIdx];
		}

		/// <summary>
		/// Treats -1 as present so that empty slots pass validation. Any other id must exist in
		/// AchievementTable.Items.
		/// </summary>
		bool ContainsMission(int missionId)
		{
			if (missionId == -1)
				return true;
			
			return AchievementTable.Items.ContainsKey(missionId);
		}

		/// <summary>
		/// Appends the same two-line failure format as the other build errors. The caller then
		/// returns false itself.
		/// </summary>
		void WriteErrorMessage(int missionId, ref string message)
		{
			message += string.Format("Build Failed : {0}\n", XmlFileName);
			message += string.Format("  [Cause: not found MissionData [{0}] for DailyMission]\n", missionId);
			return;
		}

		/// <summary>
		/// 데이터를 전체 지웁니다
		/// </summary>
		public override void Release()
		{
			// Only items holds state in this table, so clearing it lets Build run again from
			// scratch.
			items.Clear();
		}
	}

	/// <summary>
	/// Database row of per-slot progress values, mapped from columns 2 to 11. MissionValueN belongs
	/// to MissionId_N of the day's DailyMissionData.
	/// </summary>
	[DatabaseResult]
	public class DailyMissionStatus
	{
		[DatabaseColumn(2)]
		[JsonAttrib(Name="MissionValue1")]
		public int MissionValue1;

		[DatabaseColumn(3)]
		[JsonAttrib(Name="MissionValue2")]
		public int MissionValue2;

		[DatabaseColumn(4)]
		[JsonAttrib(Name="MissionValue3")]
		public int MissionValue3;

		[DatabaseColumn(5)]
		[JsonAttrib(Name="MissionValue4")]
		public int MissionValue4;

		[DatabaseColumn(6)]
		[JsonAttrib(Name="MissionValue5")]
		public int MissionValue5;

		[DatabaseColumn(7)]
		[JsonAttrib(Name="MissionValue6")]
		public int MissionValue6;

		[DatabaseColumn(8)]
		[JsonAttrib(Name="MissionValue7")]
		public int MissionValue7;

		[DatabaseColumn(9)]
		[JsonAttrib(Name="MissionValue8")]
		public int MissionValue8;

		[DatabaseColumn(10)]
		[JsonAttrib(Name="MissionValue9")]
		public int MissionValue9;

		[DatabaseColumn(11)]
		[JsonAttrib(Name="MissionValue10")]
		public int MissionValue10;

		/// <summary>
		/// Maps a 1-based slot number to its stored value. Any other number returns 0, including
		/// the -1 that GetMissionIdx returns when nothing matches.
		/// </summary>
		public int GetMissionValue(int missionIdx)
		{
			switch (missionIdx)
			{
				case 1:
					return MissionValue1;
				case 2:
					return MissionValue2;
				case 3:
					return MissionValue3;
				case 4:
					return MissionValue4;
				case 5:
					return MissionValue5;
				case 6:
					return MissionValue6;
				case 7:
					return MissionValue7;
				case 8:
					return MissionValue8;
				case 9:
					return MissionValue9;
				case 10:
					return MissionValue10;

				default:
					return 0;
			}
		}
	}
}
