/*
 * Loads country entries from the CountryTable XML root into a table keyed by country code, and
 * offers lists of all entries or of all codes. Build can reject the whole input when a code
 * repeats; otherwise it keeps the first entry for each code. Release empties the shared
 * dictionary.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using Evdebex.Xml;

namespace Evdebex.Country
{
	[XmlRootAttribute("CountryTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class CountryContainer
    {
		[XmlArray("Countries")]
		[XmlArrayItem("Data")]
		public List<CountryItem> items;

		public CountryContainer()
		{
		}
    }

	public class CountryItem
	{
		/// <summary>
		/// Country code by ISO-3166 alpha-2
		/// </summary>
		[XmlAttribute("Country")]
		public string CountryCode;

		/// <summary>
		/// Locale code by ISO-639
		/// </summary>
		[XmlAttribute("Locale")]
		public string LocaleCode;

		public string CountryLocaleCode
		{
			get
			{
				// Joins country and locale with an underscore, so CountryCode "KR" and LocaleCode
				// "ko" give "KR_ko".
				return string.Format("{0}_{1}", CountryCode, LocaleCode);
			}
		}
	}

	public class CountryTable : BaseTable<string, CountryItem, CountryContainer, CountryTable>
	{
		protected override bool Build(ref string message, CountryContainer container, bool checkValidity)
		{
			if (checkValidity)
			{
				var countrieSet = new HashSet<string>();
				var conflictCountryList = new List<string>();

				foreach (var country in container.items)
				{
					// A code seen three times is added here twice, so codes KR, US, KR, KR yield
					// two Cause lines for KR.
					if (countrieSet.Contains(country.CountryCode))
						conflictCountryList.Add(country.CountryCode);
					else
						countrieSet.Add(country.CountryCode);
				}

				if (conflictCountryList.Count > 0)
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					for (int i = 0; i < conflictCountryList.Count; ++i)
						message += string.Format("  [Cause: [{0}] Conflicts!]\n", conflictCountryList[i]);
					return false;
				}
			}

			foreach (var item in container.items)
			{
				// Without the validity check, a repeated code is skipped silently and the earlier
				// entry stays.
				if (!items.ContainsKey(item.CountryCode))
					items.Add(item.CountryCode, item);
			}

			return true;
		}

		public List<CountryItem> GetAllCountries()
		{
			var countryItems = new List<CountryItem>();

			// Returns a new list, so callers can change it without touching the table.
			foreach (var item in items.Values)
			{
				countryItems.Add(item);
			}

			return countryItems;
		}

		public List<string> GetAllCountryStrings()
		{
			var countryItems = new List<string>();

			foreach (var item in items.Values)
			{
				countryItems.Add(item.CountryCode);
			}

			return countryItems;
		}

		public override void Release()
		{
			if (items != null)
				items.Clear();
		}
	}
}
