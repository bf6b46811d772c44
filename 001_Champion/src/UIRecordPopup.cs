/*
 * Shows win and total-match counts per match type, an overall total and a defense record. Callers
 * store the counts in an intent with the static setters, whose key is the enum value's name
 * followed by Win or Lose; for example, DEFENSE with a win gives "DEFENSEWin". OnCreate reads the
 * counts back with the matching getters, so setter and getter must use enum members with the same
 * name.
 */
using UnityEngine;
using Evdebex.MatchRound;
using Evdebex.UserData;

public class UIRecordPopup : UIPopupActivity
{
	[SerializeField]
	private MatchCountData[] matches;
	[SerializeField]
	private MatchCountData total;
	[SerializeField]
	private MatchCountData defense;
	
	[System.Serializable]
	private struct MatchCountData
	{
		[SerializeField]
		private MatchType matchType;
		[SerializeField]
		private UILabelHelper labelTotal;
		[SerializeField]
		private UILabelHelper labelWin;

		public MatchType MatchType {get {return matchType;}}

		public void Set(long win, long lose)
		{
			// The total label shows wins plus losses, e.g. 7 wins and 3 losses display 10. A label
			// that is not assigned is skipped.
			if (labelWin != null) labelWin.DoRefresh (win);
			if (labelTotal != null) {
				long total = win + lose;
				labelTotal.DoRefresh (total);
			}
		}
	}

	private static string GetKeyName(MatchType type, bool win)
	{
		return string.Format("{0}{1}", type, win ? "Win" : "Lose");
	}

	private static string GetKeyName(eMatchType type, bool win)
	{
		return string.Format("{0}{1}", type, win ? "Win" : "Lose");
	}

	public static void SetWinCount(Intent context, MatchType type, long count)
	{
		var key = GetKeyName (type, true);
		context [key] = count;
	}

	public static void SetLoseCount(Intent context, MatchType type, long count)
	{
		var key = GetKeyName (type, false);
		context [key] = count;
	}
	
	public static void SetWinCount(Intent context, eMatchType type, long count)
	{
		var key = GetKeyName (type, true);
		context [key] = count;
	}
	
	public static void SetLoseCount(Intent context, eMatchType type, long count)
	{
		var key = GetKeyName (type, false);
		context [key] = count;
	}

	public static long GetWinCount(Intent context, MatchType type)
	{
		var key = GetKeyName (type, true);
		return context.GetValue<long>(key);
	}

	public static long GetLoseCount(Intent context, MatchType type)
	{
		var key = GetKeyName (type, false);
		return context.GetValue<long>(key);
	}

	public static long GetWinCount(Intent context, eMatchType type)
	{
		var key = GetKeyName (type, true);
		return context.GetValue<long>(key);
	}

	public static long GetLoseCount(Intent context, eMatchType type)
	{
		var key = GetKeyName (type, false);
		return context.GetValue<long>(key);
	}

	public override void OnCreate (Intent it)
	{
		long totalWin = 0;
		long totalLose = 0;

		for (int i = 0; i < matches.Length; ++i)
		{
			MatchCountData info = matches [i];

			long win = GetWinCount(it, info.MatchType);
			long lose = GetLoseCount(it, info.MatchType);

			totalWin += win;
			totalLose += lose;

			// info is a copy of the struct, which is enough here because Set only updates the
			// labels it references.
			info.Set(win, lose);
		}

		total.Set(totalWin, totalLose);

		// Defense counts are read separately and are not added to the overall total.
		long defenseWin = GetWinCount (it, eMatchType.DEFENSE);
		long defenseLose = GetLoseCount (it, eMatchType.DEFENSE);

		defense.Set(defenseWin, defenseLose);
	}

	public override void OnClose ()
	{
	}
}
