/*
 * Picks a grade row from a trophy count: Set sorts the rows by trophy and keeps a parallel key
 * list, and Search binary-searches that list. AiGradeData exposes its values as plain numbers over
 * Security-typed fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evdebex.AI.Grade
{
	public class AiGradeTable
	{
		private List<AiGradeData> grades = new List<AiGradeData>();
		private List<long> keys = new List<long>();

		public void Set(AiDataContainer container)
		{
			grades = container.gradeList;

			// Sorting keeps grades and keys in the same order, so an index found in keys is valid
			// in grades.
			grades = grades.OrderBy(p => p.trophy).ToList();
			keys = grades.Select(p => p.trophy).ToList();
		}

		public void Clear()
		{
			grades.Clear();
			keys.Clear();
		}

		/// <summary>
		/// Returns the first grade whose trophy is at or above the given count, clamped to the
		/// highest; with trophies 0, 100, 500, a count of 250 gives the 500 row and 600 also gives
		/// it. Needs at least one grade.
		/// </summary>
		public AiGradeData Search(long trophy)
		{
			int index = keys.BinarySearch(trophy);
			if(index < 0)
			{
				index = ~index;
			}

			int ret = Math.Max(0, Math.Min(index, keys.Count - 1));

			return grades[ret];
		}
	}

	public class AiGradeData
	{
		/// <summary>
		/// XML binds to these public properties, which convert through casts to the XmlIgnore
		/// backing fields below.
		/// </summary>
		[XmlAttribute("Trophy")]
		public long trophy
		{
			get { return (Int64)_trophy; }
			set { _trophy = (Security.ev_long)value; }
		}

		[XmlAttribute("Min")]
		public int min
		{
			get { return (Int32)_min; }
			set { _min = (Security.ev_int)value; }
		}

		[XmlAttribute("Max")]
		public int max
		{
			get { return (Int32)_max; }
			set { _max = (Security.ev_int)value; }
		}

		[XmlIgnore]
		protected Security.ev_long _trophy;

		[XmlIgnore]
		protected Security.ev_int _min;

		[XmlIgnore]
		protected Security.ev_int _max;

	}
}
