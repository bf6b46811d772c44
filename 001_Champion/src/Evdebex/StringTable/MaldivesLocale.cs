using System;
using UnityEngine;

namespace Evdebex.StringTable
{
	/// <summary>
	/// The player's chosen language (kept in PlayerPrefs), English until one is chosen.
	/// </summary>
	public static class MaldivesLocale
	{
		private const string PrefsKey = "Locale/Language";

		public static LangId userLanguage
		{
			get
			{
				LangId selected = GetSelectedLanguage();
				return selected == LangId.None ? GetDefaultLanguage() : selected;
			}
		}

		public static LangId GetDefaultLanguage()
		{
			return LangId.en_US;
		}

		/// <summary>The language the player chose, or None.</summary>
		public static LangId GetSelectedLanguage()
		{
			LangId lang;
			return Enum.TryParse(PlayerPrefs.GetString(PrefsKey, string.Empty), out lang) ? lang : LangId.None;
		}

		public static void SelectLanguage(LangId lang)
		{
			PlayerPrefs.SetString(PrefsKey, lang.ToString());
			PlayerPrefs.Save();
		}

		/// <summary>The notice/terms service's code of a language: zh_CN is zh_cn, ko_KR is ko; English otherwise.</summary>
		public static NorveVan.Lang ConvertToLang(LangId lang)
		{
			string name = lang.ToString().ToLowerInvariant();
			NorveVan.Lang result;
			if (Enum.TryParse(name, out result) || Enum.TryParse(name.Split('_')[0], out result))
				return result;
			return NorveVan.Lang.en;
		}
	}
}
