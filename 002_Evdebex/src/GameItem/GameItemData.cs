/*
 * Abstract base for static item definitions read from XML, plus helpers that turn comma lists into
 * integer arrays or normalized color arrays.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace Evdebex.GameItem
{
	public abstract class GameItemData
	{
		[XmlAttribute("ItemID")]
		public int itemID { get; set; }

		[XmlAttribute("Name")]
		public string nameID { get; set; }

		[XmlAttribute("Desc")]
		public string descID { get; set; }

		[XmlAttribute("Icon")]
		public string iconName { get; set; }

		[XmlIgnore]
		public abstract GameItemCategory category { get; }

		[XmlIgnore]
		public int arrayPriority { get; set; }

		public virtual string GetPartsName()
		{
			return string.Empty;
		}

		public virtual void CompilePartsName(string[] partsNames)
		{
		}

		public abstract void initCategory(GameItemCategory type);

		protected GameItemData()
		{
		}

		[XmlIgnore]
		private static readonly int ColorParamCount = 3;
		
		public static void ParseParam(string param, out int[] values)
		{
			if (string.IsNullOrEmpty(param))
			{
				values = new int[0];
				return;
			}

			List<int> parseValues = new List<int>();
			// Splits on both commas and semicolons and silently drops parts that are not integers,
			// so "3,x;5" gives [3, 5].
			foreach (var v in param.Split(',', ';'))
			{
				var value = 0;
				if (int.TryParse(v, out value))
				{
					parseValues.Add(value);
				}
			}

			values = parseValues.ToArray();
		}

		public static float[] ParseColor(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return new float[0];
			}

			var strarray = s.Split(',');
			// Exactly three comma-separated parts are required; any other count yields an empty
			// array.
			if (null == strarray || ColorParamCount != strarray.Length)
			{
				return new float[0];
			}

			float[] colors = new float[ColorParamCount];
			for (int i = 0; i < ColorParamCount; i++)
			{
				int value = 0;
				if (int.TryParse(strarray[i], out value))
				{
					// Each 0–255 channel becomes a fraction clamped to 0..1: "255,128,-4" gives 1,
					// about 0.502, and 0; a part that fails to parse stays 0.
					colors[i] = Math.Max(0.0f, Math.Min(1.0f, value / (float)byte.MaxValue));
				}
			}

			return colors;
		}
	}
}
