/*
 * Decides whether one character may be typed into a text box, as an extension method on char. On
 * the first call, CheckPermission builds a table that maps language ids to checks and reads the
 * selected language. On each call it stores the filter type in shared static state and then runs
 * that language's check. Every listed language forwards to Permission_Common, which reads the
 * stored filter. A language missing from the table allows every character.
 */
using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.StringTable;

namespace Evdebex
{
    public static class FilterExtension
    {
        /// <summary>
        /// Read only inside Init, which runs only while the table is null, so a language change
        /// after the first check is not picked up.
        /// </summary>
        static LangId _selectedLanguage;
		/// <summary>
		/// Holds the filter for the current call, because the per-language delegates take only the
		/// character.
		/// </summary>
		static FilterType _selectedFilter;

        delegate bool LangDelegate (char ch);
		/// <summary>
		/// Stays null until the first CheckPermission call fills it.
		/// </summary>
		static Dictionary<LangId,  LangDelegate> _filterContainer = null;

        static void Init ()
        {
			if (_filterContainer == null) {
				_filterContainer = new Dictionary<LangId, LangDelegate> ();
				_filterContainer.Add ((LangId)LangId.en_US, Permission_en_US);
				_filterContainer.Add ((LangId)LangId.ko_KR, Permission_ko_KR);
				_filterContainer.Add ((LangId)LangId.ja_JP, Permission_ja_JP);
				_filterContainer.Add ((LangId)LangId.zh_CN, Permission_zh_CN);
				_filterContainer.Add ((LangId)LangId.zh_TW, Permission_zh_TW);
				_filterContainer.Add ((LangId)LangId.th_TH, Permission_th_TH);
				_filterContainer.Add ((LangId)LangId.de_DE, Permission_de_DE);
				_filterContainer.Add ((LangId)LangId.fr_FR, Permission_fr_FR);
				_filterContainer.Add ((LangId)LangId.it_IT, Permission_it_IT);
				_filterContainer.Add ((LangId)LangId.pt_PT, Permission_pt_PT);
				_filterContainer.Add ((LangId)LangId.es_ES, Permission_es_ES);
				_filterContainer.Add ((LangId)LangId.ru_RU, Permission_ru_RU);
				_filterContainer.Add ((LangId)LangId.ar_AR, Permission_ar_AR);
			}
            _selectedLanguage = MaldivesLocale.GetSelectedLanguage();
        }
        public static bool CheckPermission (this char ch, FilterType filter)
        {
            if (_filterContainer == null) {
                Init ();
            }

            // Languages with no entry skip filtering and allow every character.
            if (!_filterContainer.ContainsKey (_selectedLanguage))
                return true;

			// Must be set before the invoke, since Permission_Common reads it rather than taking a
			// parameter.
			_selectedFilter = filter;
			return _filterContainer [_selectedLanguage].Invoke (ch);
        }

		/* Common filter */
        static bool Permission_Common (char ch)
        {
			// For example 'a' and ',' pass, while '+' (a math symbol) and '\n' (a control
			// character) are rejected.
			if (_selectedFilter == FilterType.Common) { /* This filter is for user input textbox (chatting). Only deny control characters and unicode symbols */
				if (Char.IsControl (ch))
					return false;

				if (Char.IsSymbol (ch))
					return false;
			} else if (_selectedFilter == FilterType.Username) { /* This filter is for username textbox. Deny all others */
				if (Char.IsControl (ch))
					return false;

				if (Char.IsPunctuation (ch))
					return false;

				if (Char.IsSeparator (ch))
					return false;

				if (Char.IsSymbol (ch))
					return false;

				if (Char.IsWhiteSpace (ch))
					return false;
			}
            // Any other FilterType value reaches here and allows the character.
            return true;
        }
		/* Per language filter */
		static bool Permission_ko_KR (char ch)
		{
			// Each per-language check returns the common result unchanged.
			return Permission_Common (ch);
		}
		static bool Permission_en_US (char ch)
		{
            return Permission_Common (ch);
		}
		static bool Permission_ja_JP (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_zh_CN (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_zh_TW (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_th_TH (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_de_DE (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_fr_FR (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_it_IT (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_pt_PT (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_es_ES (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_ru_RU (char ch)
		{
			return Permission_Common (ch);
		}
		static bool Permission_ar_AR (char ch)
		{
			return Permission_Common (ch);
		}
    }
}
