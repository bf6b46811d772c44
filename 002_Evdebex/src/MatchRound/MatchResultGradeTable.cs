/*
 * Holds grade thresholds loaded from XML in file order and maps scores to positions in that list.
 * GetGradeIndex turns a score into a list position, GetItem reads the row at a position, and
 * GetScore finds a grade's threshold.
 */
using System.Collections.Generic;
using Evdebex.Xml;
using System.Xml.Serialization;

namespace Evdebex.MatchRound
{
	public class MatchResultGradeData
	{
		[XmlAttribute("Grade")]
		public MatchResultGrade Grade { get; set; }
		[XmlAttribute("Score")]
		public int Score { get; set; }
	}

	[XmlRoot("MatchResultGradeTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class MatchResultGradeContainer
	{
		[XmlArray("MatchResultGrades")]
		[XmlArrayItem("MatchResultGrade", typeof(MatchResultGradeData))]
		public List<MatchResultGradeData> items { get; set; }
	}

	public class MatchResultGradeTable : BaseTable<int, MatchResultGradeData, MatchResultGradeContainer, MatchResultGradeTable>
	{
		/// <summary>
		/// Kept in file order without sorting, so GetGradeIndex depends on the XML listing Score
		/// ascending.
		/// </summary>
		private List<MatchResultGradeData> _gradeList = new List<MatchResultGradeData>();

		public override void Release()
		{
			if (this._gradeList != null)
			{
				this._gradeList.Clear();
			}
		}

		protected override bool Build(ref string message, MatchResultGradeContainer container, bool checkValidity)
		{
			// Appends rather than replaces; Release is what empties the list.
			this._gradeList.AddRange(container.items);
			return true;
		}

		/// <summary>
		/// Returns the first position whose Score is at or above score: thresholds 50, 70, 85 give
		/// 1 for a score of 60. A score above every threshold returns 4 whatever the list length.
		/// </summary>
		public int GetGradeIndex(double score)
		{
			for (int i = 0; i < this._gradeList.Count; i++)
			{
				var item = this._gradeList[i];
				if (score <= item.Score)
				{
					return i;
				}
			}
			return 4;
		}

		public MatchResultGradeData GetItem(int index)
		{
			return this._gradeList[index];
		}

		/// <summary>
		/// Uses the first row with that grade, or 0 when none matches.
		/// </summary>
		public double GetScore(MatchResultGrade grade)
		{
			MatchResultGradeData data = this._gradeList.Find((o) => o.Grade == grade);
			if (data != null)
			{
				return data.Score;
			}
			return 0;
		}
	}
}
