/*
 * Holds the division league's ranking and profile records, and the table that turns loaded XML
 * grade and reward rows into lookups by score and rank. Build checks the grades and indexes them
 * by number. It groups rewards by grade and cycle into lists sorted by RewardRange, and keeps a
 * copy of the grades sorted by StartScore. GetDivisionGrade and GetRewardItem binary-search those
 * lists, so they depend on Build having run; Release empties them.
 */
using Evdebex.Database;
using TelteRex.LitJson;
using System;
using System.Collections.Generic;
using Evdebex.Xml;
using System.Xml.Serialization;
using Evdebex.Rewards;
using Evdebex.Constants;

namespace Evdebex.DivisionLeague
{
		public class SearchDivisionPlayer
		{
				public int trophy { get; set; }
				public long member_idx { get; set; }

				public SearchDivisionPlayer(int nTrophy, long idx)
				{
						trophy = nTrophy;
						member_idx = idx;
				}
		}


		#region top ranking profile data

		/// <summary>
		/// One top-ranking row, mapped from result columns 2 to 9; REPLY is the only property with
		/// neither a column nor a JSON name.
		/// </summary>
		[DatabaseResult]
		public class DivisionTopRankingProfileData
		{
				[DatabaseColumn(2)]
				[JsonAttrib(Name = "MEMBER_IDX")]
				public long MEMBER_IDX { get; set; }

				[DatabaseColumn(3)]
				[JsonAttrib(Name = "SCORE")]
				public long SCORE { get; set; }

				[DatabaseColumn(4)]
				[JsonAttrib(Name = "USER_NAME")]
				public string USER_NAME { get; set; }

				[DatabaseColumn(5)]
				[JsonAttrib(Name = "TODAY_RANK")]
				public int TODAY_RANK { get; set; }

				[DatabaseColumn(6)]
				[JsonAttrib(Name = "YESTERDAY_RANK")]
				public int YESTERDAY_RANK { get; set; }

				[DatabaseColumn(7)]
				[JsonAttrib(Name = "TOTAL_USER_COUNT")]
				public int TOTAL_USER_COUNT { get; set; }

				[DatabaseColumn(8)]
				[JsonAttrib(Name = "THUMBNAIL_URL")]
				public string THUMBNAIL_URL { get; set; }

				[DatabaseColumn(9)]
				[JsonAttrib(Name = "COUNTRY")]
				public string COUNTRY { get; set; }

				public string REPLY { get; set; }
		}

		#endregion

		#region ranking profile data

		/// <summary>
		/// Extends the base ranking row, which takes columns 1 to 4, with profile columns from 5
		/// on; ExpireSuperProtect, Tierrank and Tiercount are fields rather than properties, and
		/// Tier has no mapping at all.
		/// </summary>
		public class DivisionRankingProfileData : DivisionRankingItem
		{
				[DatabaseColumn(5)]
				[JsonAttrib(Name = "USER_NAME")]
				public string USER_NAME { get; set; }

				[DatabaseColumn(6)]
				[JsonAttrib(Name = "THUMBNAIL_URL")]
				public string THUMBNAIL_URL { get; set; }

				[DatabaseColumn(7)]
				[JsonAttrib(Name = "COUNTRY")]
				public string COUNTRY { get; set; }

				[DatabaseColumn(46)]
				[JsonAttrib(Name = "EXPIRE_SUPER_PROTECT")]
				public DateTime ExpireSuperProtect;

				[DatabaseColumn(42)]
				[JsonAttrib(Name = "LastSessionUpdateTime")]
				public DateTime LastSessionUpdateTime { get; set; }

				[DatabaseColumn(47)]
				[JsonAttrib(Name = "Tierrank")]
				public int Tierrank;

				[DatabaseColumn(48)]
				[JsonAttrib(Name = "Tiercount")]
				public int Tiercount;

				public int Tier;
		}

		#endregion
		/////////////////////////////////////////////////////
		/// Divison리그 그레이드, 보상 컨테이너
		/////////////////////////////////////////////////////
		[XmlRoot("DivisionLeagueTable")]
		[XmlOption(UsingFlags.Client | UsingFlags.Server)]
		public class DivisionLeagueContainer
		{
				/// <summary>
				/// Both lists come from the XML root, grades from DivisionLeagueCreate and rewards
				/// from DivisionLeagueReward, with each element named Data; Build reads both.
				/// </summary>
				[XmlArray("DivisionLeagueCreate")]
				[XmlArrayItem("Data", typeof(DivisionLeagueGrade))]
				public List<DivisionLeagueGrade> DivisionGrade;

				[XmlArray("DivisionLeagueReward")]
				[XmlArrayItem("Data", typeof(DivisionLeagueReward))]
				public List<DivisionLeagueReward> DivisionReward;
		}

		#region "Grade"
		/////////////////////////////////////////////////////
		/// Division리그 부분별 Grade판정용
		/////////////////////////////////////////////////////
		public class DivisionLeagueGrade
		{
				[XmlAttribute("DivisionGrade")]
				public int DivisionGrade { get; set; }//!<그레이드

				[XmlAttribute("StartScore")]
				public int StartScore { get; set; }//!<시작스코어

				//상위 퍼센트 보상, 100%면 전체 보상
				[XmlAttribute("RankPercentage")]
				public int RankPercentage { get; set; }

				//매칭에 대한 보상
				[XmlAttribute("MatchRewardAmount")]
				public int MatchRewardAmount { get; set; }

				//보상을 위해선 어느 정도 플레이를 해야하는가?
				[XmlAttribute("RewardCondition")]
				public int RewardCondition { get; set; }
		}

		#endregion

		#region "Reward"

		/// <summary>
		/// One reward row: the grade and cycle it belongs to, the rank bound it covers and the
		/// reward package it pays.
		/// </summary>
		public class DivisionLeagueReward
		{
				[XmlAttribute("RewardCycle")]
				public int RewardCycle { get; set; }//!<보상주기

				[XmlAttribute("DivisionGrade")]
				public int DivisionGrade { get; set; }//!<디비젼그레이드

				[XmlAttribute("RewardRange")]
				public int RewardRange { get; set; }//!<보상구간

				[XmlAttribute("RewardPackageID")]
				public int RewardPackageID { get; set; }//!<보상아이디

				/// <summary>
				/// Resolved on every read by looking up RewardPackageID in RewardTable.Items, and
				/// excluded from XML so it is never read from the table file.
				/// </summary>
				[XmlIgnore]
				public List<RewardItem> Rewards
				{
						get
						{
								return RewardTable.Items[RewardPackageID];
						}
				}

				public override string ToString()
				{
						return string.Format("RewardCycle : {0}, DivisionGrade : {1}, RewardRange : {2}", RewardCycle, DivisionGrade, RewardRange);
				}
		}

		#endregion

		#region "Providers"

		/// <summary>
		/// Grades go into items keyed by DivisionGrade; the score and reward lookups use the
		/// private structures below, all filled by Build.
		/// </summary>
		public class DivisionLeagueTable : BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>
		{
				/// <summary>
				/// Grades ordered by StartScore for GetDivisionGrade; null until the first Build.
				/// </summary>
				private List<DivisionLeagueGrade> sortedGrades;
				/// <summary>
				/// Rewards by DivisionGrade, then by RewardCycle, with each list ordered by
				/// RewardRange.
				/// </summary>
				private Dictionary<int, Dictionary<int, List<DivisionLeagueReward>>> rewardTable = new Dictionary<int, Dictionary<int, List<DivisionLeagueReward>>>();
				/// <summary>
				/// Largest RewardCycle among the loaded rewards; GetRewardItem takes the week index
				/// modulo this, so it needs a Build that loaded at least one positive cycle.
				/// </summary>
				int MAX_REWARD_CYCLE = 0;

				private static int SortByScoreAscending(DivisionLeagueGrade a, DivisionLeagueGrade b)
				{
						return a.StartScore.CompareTo(b.StartScore);
				}

				private static int SortByRewardRangeAscending(DivisionLeagueReward a, DivisionLeagueReward b)
				{
						return a.RewardRange.CompareTo(b.RewardRange);
				}

				/// <summary>
				/// Each comparer orders by the same key as the matching sort method, which
				/// BinarySearch needs in order to land on the right slot.
				/// </summary>
				private class DivisionBinarySearchComparer : IComparer<DivisionLeagueGrade>
				{
						public int Compare(DivisionLeagueGrade x, DivisionLeagueGrade y)
						{
								return x.StartScore.CompareTo(y.StartScore);
						}
				}

				private class RewardBinarySearchComparer : IComparer<DivisionLeagueReward>
				{
						public int Compare(DivisionLeagueReward x, DivisionLeagueReward y)
						{
								return x.RewardRange.CompareTo(y.RewardRange);
						}
				}
				private static DivisionBinarySearchComparer divisionComparer = new DivisionBinarySearchComparer();
				private static RewardBinarySearchComparer rewardComparer = new RewardBinarySearchComparer();

				#region Init, Release
				/// <summary>
				/// With checkValidity, duplicate grade numbers fail the build, while a reward
				/// naming an unknown grade only adds a note to message. The rest then fills items,
				/// the reward map and sortedGrades, and records the largest cycle.
				/// </summary>
				protected override bool Build(ref string message, DivisionLeagueContainer container, bool checkValidity)
				{
						if (checkValidity)
						{
								string errors = string.Empty;

								var gradeTable = new HashSet<int>();

								foreach (DivisionLeagueGrade grade in container.DivisionGrade)
								{
										if (gradeTable.Contains(grade.DivisionGrade))
										{
												errors = errors + string.Format("  [Cause: DivisionGrade:{0} is Duplicate!]\n", grade.DivisionGrade);
										}
										else
										{
												gradeTable.Add(grade.DivisionGrade);
										}
								}

								foreach (DivisionLeagueReward reward in container.DivisionReward)
								{
										if (!gradeTable.Contains(reward.DivisionGrade))
										{
												message = message + string.Format("  [Cause: (DivisionLeagueReward) DivisionGrade:{0} is not exists DivisionLeagueTable!]\n", reward.DivisionGrade);
										}
								}


								if (string.IsNullOrEmpty(errors) == false)
								{
										message = message + string.Format("Build Failed : {0}\n", XmlFileName);
										message = message + errors;
										return false;
								}
						}

						// When validation is skipped, the first row of a duplicated grade number
						// is the one kept in items.
						foreach (DivisionLeagueGrade grade in container.DivisionGrade)
						{
								if (items.ContainsKey(grade.DivisionGrade) == false)
								{
										items.Add(grade.DivisionGrade, grade);
								}
						}

						foreach (DivisionLeagueReward reward in container.DivisionReward)
						{
								// GetRewards creates the grade and cycle entries on demand, so
								// this both builds the nested map and appends to it.
								GetRewards(reward.DivisionGrade, reward.RewardCycle).Add(reward);
						}

						foreach (var cycleMap in rewardTable.Values)
						{
								foreach (var rewards in cycleMap.Values)
								{
										rewards.Sort(SortByRewardRangeAscending);
								}
						}

						// A separate list, so sorting it leaves the container's order untouched.
						sortedGrades = new List<DivisionLeagueGrade>(container.DivisionGrade);
						sortedGrades.Sort(SortByScoreAscending);

						MAX_REWARD_CYCLE = GetMaxRewardCycle(container.DivisionReward);

						message = message + string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);

						return true;
				}

				private int GetMaxRewardCycle(List<DivisionLeagueReward> rewards)
				{
						int maxRewardCycle = 0;

						for (int i = 0; i < rewards.Count; ++i)
						{
								if (rewards[i].RewardCycle > maxRewardCycle)
								{
										maxRewardCycle = rewards[i].RewardCycle;
								}
						}

						return maxRewardCycle;
				}

				public override void Release()
				{
						items.Clear();

						if (sortedGrades != null)
						{
								sortedGrades.Clear();
						}

						if (rewardTable != null)
						{
								rewardTable.Clear();
						}

						MAX_REWARD_CYCLE = 0;
				}
				#endregion

				#region 현재 점수에 따른 그레이드
				/// <summary>
				/// 현재 점수에 따른 그레이드
				/// </summary>
				/// <param name="score"></param>
				/// <returns></returns>
				public DivisionLeagueGrade GetDivisionGrade(int score)
				{
						if (sortedGrades == null || sortedGrades.Count == 0)
						{
								return null;
						}

						DivisionLeagueGrade temp = new DivisionLeagueGrade();
						temp.StartScore = score;

						int index = sortedGrades.BinarySearch(temp, divisionComparer);
						if (index < 0)
						{
								index = ~index - 1;
						}

						index = Math.Max(0, Math.Min(index, sortedGrades.Count - 1));

						return sortedGrades[index];
				}
				#endregion

				/// <summary>
				/// Returns the live list for a grade and cycle, storing new empty entries when
				/// either is missing, so even a lookup for an unknown pair adds to rewardTable.
				/// </summary>
				public List<DivisionLeagueReward> GetRewards(int division, int cycle)
				{
						Dictionary<int, List<DivisionLeagueReward>> innerTable = null;
						rewardTable.TryGetValue(division, out innerTable);

						if (innerTable == null)
						{
								innerTable = new Dictionary<int, List<DivisionLeagueReward>>();
								rewardTable.Add(division, innerTable);
						}

						List<DivisionLeagueReward> rewardList = null;
						innerTable.TryGetValue(cycle, out rewardList);

						if (rewardList == null)
						{
								rewardList = new List<DivisionLeagueReward>();
								innerTable.Add(cycle, rewardList);
						}

						return rewardList;
				}

				#region 보상
				/// <summary>
				/// Maps the week to a cycle and picks the first reward whose RewardRange is at
				/// least rank. With MAX_REWARD_CYCLE 4, weeks 1, 4 and 5 give cycles 1, 4 and 1.
				/// With ranges 1, 3 and 10, rank 3 matches index 1 and rank 7 takes index 2. Rank
				/// 11 gives 3, past the end, so an empty list comes back.
				/// </summary>
				public List<RewardItem> GetRewardItem(int week_idx, int division, int rank, int playcount = 0, bool bServer = false)
				{
						int cycle = (week_idx - 1) % MAX_REWARD_CYCLE + 1;
						List<DivisionLeagueReward> rewardList = GetRewards(division, cycle);

						DivisionLeagueReward temp = new DivisionLeagueReward();
						temp.RewardRange = rank;//보상 범위

						int index = rewardList.BinarySearch(temp, rewardComparer);
						if (index < 0)
						{
								index = ~index;
						}

						// The grade is looked up by division number; a missing grade gives no
						// reward on the server.
						var grade = items.ContainsKey(division) ? items[division] : null;

						// Only the server path also needs the division's grade to exist and
						// playcount to reach its RewardCondition; the client path checks the index
						// alone.
						if (bServer)
						{
								if (index < 0 || index >= rewardList.Count || grade == null || playcount < grade.RewardCondition)
								{
										return new List<RewardItem>();
								}
						}
						else
						{
								if (index < 0 || index >= rewardList.Count)
								{
										return new List<RewardItem>();
								}
						}
						
						return rewardList[index].Rewards;
				}
				#endregion

				#region 디비전 리그 리셋 사이클인지 체크
				/// <summary>
				/// True on the first week of each reset cycle; with a divisionResetCycle of 4,
				/// weeks 1, 5 and 9 return true.
				/// </summary>
				public bool isRankingReset( int week_idx )
				{
						int reset_cycle = (int)ConstantTable.Instance[ConstantsType.divisionResetCycle];

						return ( week_idx % reset_cycle == 1 );
				}
				#endregion
		}

		#endregion
}
