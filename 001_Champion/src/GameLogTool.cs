/*
 * Turns user actions into Firebase Analytics events by mapping each ActionName value to a handler
 * method. The constructor fills actionFuncTable, and UserAction drops any action that
 * IsTrackingEvent rejects before passing it on to the base class. Each handler reads its
 * positional string arguments as named event parameters, and most handlers log nothing when the
 * argument count is not the exact one they expect. The box-timer handlers work in pairs: a START_
 * handler stores the current UTC time under a key, and the matching BOX_OPEN handler reads that
 * key back and reports the elapsed minutes.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using TelteRex.Util;
using Firebase.Analytics;

/// <summary>
/// Holds only the handler table. The base class gives the ActionFunction delegate type, the
/// actionFuncTable field and the forwarding UserAction.
/// </summary>
public class GameLogTool : LogBase
{
	/// <summary>
	/// The table is built once per instance, before any action can be looked up.
	/// </summary>
	public GameLogTool()
	{
		InitActions ();

	}
	public void InitActions()
	{
		// A new dictionary replaces any earlier one, so calling InitActions again resets every
		// mapping rather than adding to it.
		actionFuncTable = new Dictionary<ActionName,ActionFunction> ();
		// Add throws ArgumentException when the key is already present, so each value registered
		// with Add must appear only once in this method.
		actionFuncTable.Add (ActionName.SKILL_PREVIEW, SKILL_PREVIEW);
		actionFuncTable.Add (ActionName.GEAR_MAXLEVEL, GEAR_MAXLEVEL);
		actionFuncTable.Add (ActionName.SKILL_HELP, SKILL_HELP);
		actionFuncTable.Add (ActionName.LEAGUE_LEADERBOARD, LEAGUE_LEADERBOARD);
		actionFuncTable.Add (ActionName.PROFILE_VIEW, PROFILE_VIEW);
		actionFuncTable.Add (ActionName.GAME_GETBOX, GAME_GETBOX);
		actionFuncTable.Add (ActionName.DEFENSERECORD_VIEW, DEFENSERECORD_VIEW);
		actionFuncTable.Add (ActionName.REPLAY_VIEW, REPLAY_VIEW);
		actionFuncTable.Add (ActionName.BOX_OPEN_5M, BOX_OPEN_5M);
		actionFuncTable.Add (ActionName.BOX_OPEN_30M, BOX_OPEN_30M);
		actionFuncTable.Add (ActionName.BOX_OPEN_3H, BOX_OPEN_3H);
		actionFuncTable.Add (ActionName.BOX_OPEN_8H, BOX_OPEN_8H);
		actionFuncTable.Add (ActionName.BOX_OPEN_12H, BOX_OPEN_12H);
		actionFuncTable.Add (ActionName.BOX_OPEN_24H, BOX_OPEN_24H);
		actionFuncTable.Add (ActionName.START_BOX_OPEN_5M, START_BOX_OPEN_5M);
		actionFuncTable.Add (ActionName.START_BOX_OPEN_30M, START_BOX_OPEN_30M);
		actionFuncTable.Add (ActionName.START_BOX_OPEN_3H, START_BOX_OPEN_3H);
		actionFuncTable.Add (ActionName.START_BOX_OPEN_8H, START_BOX_OPEN_8H);
		actionFuncTable.Add (ActionName.START_BOX_OPEN_12H, START_BOX_OPEN_12H);
		actionFuncTable.Add (ActionName.START_BOX_OPEN_24H, START_BOX_OPEN_24H);
		// The indexer replaces an existing entry instead of throwing, so these lines can remap a
		// value that was set earlier without failing.
		actionFuncTable[ActionName.REPLAY_VIEW_SUCCESS] = LogEventNoParam;
		actionFuncTable[ActionName.REPLAY_VIEW_FAIL] = LogEventNoParam;
		actionFuncTable[ActionName.PHOTOMATCH_VIEW] = LogPhotoMatchView;
		actionFuncTable[ActionName.SHARE_DONE] = LogShare;
		actionFuncTable[ActionName.SHARE_SKIP] = LogShare;
		actionFuncTable[ActionName.STARTERPACK_POPUP_OPEN_AUTO] = LogEventNoParam;
		actionFuncTable[ActionName.STARTERPACK_POPUP_OPEN_MANUAL] = LogEventNoParam;
		actionFuncTable[ActionName.STARTERPACK_POPUP_CLOSE_AUTO] = LogEventNoParam;
		actionFuncTable[ActionName.STARTERPACK_POPUP_CLOSE_MANUAL] = LogEventNoParam;
		actionFuncTable[ActionName.STARTERPACK_POPUP_BUY_AUTO] = LogStarterPack;
		actionFuncTable[ActionName.STARTERPACK_POPUP_BUY_MANUAL] = LogStarterPack;
		actionFuncTable[ActionName.STARTERPACK_SHOP_BUY] = LogStarterPack;
		actionFuncTable[ActionName.FACEBOOK_POPUP_OPEN_AUTO] = LogEventNoParam;
		actionFuncTable[ActionName.FACEBOOK_POPUP_CLOSE_AUTO] = LogEventNoParam;
		actionFuncTable[ActionName.FACEBOOK_POPUP_CONNECT] = LogLoginPlatform;
		actionFuncTable[ActionName.OBB_ERROR] = LogEventNoParam;
		actionFuncTable[ActionName.PERMISSION_GRANTED] = LogEventNoParam;
		actionFuncTable[ActionName.PERMISSION_DENIED] = LogEventNoParam;
		actionFuncTable.Add (ActionName.BLINDMATCHPOPUP_OPEN, LogEventNoParam);
		actionFuncTable.Add (ActionName.BLINDMATCH_PLAY_SUCCESS, LogEventNoParam);
		actionFuncTable.Add (ActionName.BLINDMATCH_PLAY_FAIL, LogEventNoParam);
		actionFuncTable.Add (ActionName.SYSMESSAGE_INFOPOPUP_GOSHOP, LogEventNoParam);
		actionFuncTable.Add (ActionName.SYSMESSAGE_INFOPOPUP_BUTTON_GOSHOP, LogEventNoParam);
		actionFuncTable[ActionName.PUSH_AGREE_SHOW] = LogEventNoParam;
		actionFuncTable[ActionName.PUSH_AGREE_OK] = LogEventNoParam;
		actionFuncTable[ActionName.PUSH_AGREE_CANCEL] = LogEventNoParam;
		//사포 이벤트
		for(ActionName actionValue = ActionName.SPONSOR_OPTIONCHANCE ; actionValue < ActionName.SPONSOR_MAIN_VIEW_EVENT_RENEWAL ; actionValue++ ) {
            actionFuncTable[actionValue] = LogEventSponsor;
        }
		// The half-open range starts where the sponsor loop stopped, so the two loops cover the
		// values from SPONSOR_OPTIONCHANCE to ADMOB_EVENT_BEGIN without overlap.
		for(ActionName actionValue = ActionName.SPONSOR_MAIN_VIEW_EVENT_RENEWAL ; actionValue < ActionName.ADMOB_EVENT_BEGIN ; actionValue++ ) {
            actionFuncTable[actionValue] = LogEventNoParam;
        }
		//어드몹 이벤트
		for(ActionName actionValue = ActionName.ADMOB_EVENT_BEGIN ; actionValue < ActionName.DEADLINE_POPUP_BUY  ; actionValue++ ) {
            actionFuncTable[actionValue] = LogEventNoParam;
        }
		// These assignments replace any entry the loop above set for the same values, so they must
		// stay after the loop.
		actionFuncTable[ActionName.ADMOB_FUNCTION_SHOW] = LogAdmobProcess;
		actionFuncTable[ActionName.ADMOB_FUNCTION_USE] = LogAdmobProcess;
		actionFuncTable[ActionName.ADMOB_VIDEO_START] = LogAdmobProcess;
		actionFuncTable[ActionName.ADMOB_VIDEO_REWARD] = LogAdmobProcess;
		//핫딜
		actionFuncTable[ActionName.DEADLINE_POPUP_BUY] = LogEventNoParam;
		//게임아이템 이벤트
		actionFuncTable[ActionName.OPTION_CHANGE_USE] = LogEventGameItem;
		actionFuncTable[ActionName.OPTION_VALUECHANGE_USE] = LogEventGameItem;
        actionFuncTable[ActionName.SUBMATCH_BUTTON_USE] = LogEventNoParam;
        //그룹매치 이벤트
        actionFuncTable[ActionName.GROUPMATCH_BUTTON] = LogEventNoParam;
		actionFuncTable[ActionName.GROUPMATCH_START] = LogEventNoParam;
		//매치 이벤트

		for(ActionName actionValue = ActionName.MATCH_RESULT_ENTER ; actionValue <= ActionName.MATCH_RESULT_RETRY ; actionValue++ ) {
            actionFuncTable[actionValue] = LogEventNoParam;
        }
	}
    /// <summary>
    /// Returns early for untracked actions, so no handler runs and no event is sent for them.
    /// </summary>
    public override void UserAction (ActionName actionName, params string[] args)
    {
        if(!IsTrackingEvent(actionName))
        {
            return;
        }
        base.UserAction(actionName, args);
    }
    void LogEventGameItem(ActionName actionName, params string[] args)
    {
        // With no arguments there is no item id to report, so the event is skipped entirely.
        if(args == null || args.Length == 0 )
            return;
        string eventName = EnumUtil<ActionName>.Instance.GetEnumString(actionName);
        List<Parameter> msgParams = new List<Parameter>();
        // Only the first two arguments are used. For example, ("sword", "3") gives itemid
        // "sword_3", a single "sword" gives "sword", and any further arguments are ignored.
        string itemid = args.Length > 1 ?  string.Format("{0}_{1}", args[0], args[1]) : args[0];
        msgParams.Add(new Parameter("itemid", itemid));
       FirebaseAnalytics.LogEvent(eventName, msgParams.ToArray());
    }
    /// <summary>
    /// Sends the event name alone and ignores args. Because of this, one handler can serve every
    /// parameterless action in the table.
    /// </summary>
    void LogEventNoParam(ActionName actionName, params string[] args)
    {
        // The event name here comes from EnumUtil's GetEnumString, while several handlers below
        // use actionName.ToString().
        string eventName = EnumUtil<ActionName>.Instance.GetEnumString(actionName);
        FirebaseAnalytics.LogEvent(eventName);
    }
	/// <summary>
	/// Ignores args and reads the player's level and LeaderScore from PCDataManager.instance at the
	/// moment of logging.
	/// </summary>
	void LogPhotoMatchView(ActionName actionName, params string[] args)
	{
        string eventName = EnumUtil<ActionName>.Instance.GetEnumString(actionName);
        List<Parameter> msgParams = new List<Parameter>();
        // Firebase parameters are built here as long values, so both fields are cast.
        msgParams.Add(new Parameter("player_level", (long)PCDataManager.instance.level));
        msgParams.Add(new Parameter("player_starpoint", (long)PCDataManager.instance.LeaderScore));
        FirebaseAnalytics.LogEvent(eventName, msgParams.ToArray());
	}
	void LogShare(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Exactly one argument is required, and any other count logs nothing. Args must not be
		// null, because Length is read without a null check.
		if (args.Length == 1) {

			msgParams.Add (new Parameter ("mode_kind", args [0]));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void LogLoginPlatform(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Uses the same single-argument rule as LogShare. The argument is sent as a string value.
		if (args.Length == 1) {

			msgParams.Add (new Parameter ("flatform_kind", args [0]));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void LogStarterPack(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// The one argument is passed on unchanged as productId.
		if (args.Length == 1) {

			msgParams.Add (new Parameter ("productId", args [0]));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void SKILL_PREVIEW(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Expects exactly six numeric arguments in the fixed order level, tag, star points, extra
		// skill points, exhausted skill points and skill id. long.Parse throws FormatException or
		// OverflowException on text that is not a valid long, and the event is not sent in that
		// case.
		if (args.Length == 6) {

			msgParams.Add (new Parameter ("player_level", long.Parse(args[0])));
			msgParams.Add (new Parameter ("player_tag", long.Parse(args[1])));
			msgParams.Add (new Parameter ("player_starpoint", long.Parse(args[2])));
			msgParams.Add (new Parameter ("player_skillpoint_extra", long.Parse(args[3])));
			msgParams.Add (new Parameter ("player_skillponit_exhausted", long.Parse(args[4])));
			msgParams.Add (new Parameter ("skill_id", long.Parse(args[5])));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void GEAR_MAXLEVEL(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Expects exactly three numeric arguments in the order level, star points and gear id.
		if (args.Length == 3) {

			msgParams.Add (new Parameter ("player_level", long.Parse(args[0])));
			msgParams.Add (new Parameter ("player_starpoint", long.Parse(args[1])));
			msgParams.Add (new Parameter ("gear_id", long.Parse(args[2])));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void SKILL_HELP(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Expects exactly nine arguments, all parsed as long. Their positions must match the
		// parameter order below, because the values are never checked against their meaning.
		if (args.Length == 9) {

			msgParams.Add (new Parameter ("player_level", long.Parse(args[0])));
			msgParams.Add (new Parameter ("player_tag", long.Parse(args[1])));
			msgParams.Add (new Parameter ("player_starpoint", long.Parse(args[2])));
			msgParams.Add (new Parameter ("player_stanceslot", long.Parse(args[3])));
			msgParams.Add (new Parameter ("player_skillslot01", long.Parse(args[4])));
			msgParams.Add (new Parameter ("player_skillslot02", long.Parse(args[5])));
			msgParams.Add (new Parameter ("player_skillslot03", long.Parse(args[6])));
			msgParams.Add (new Parameter ("player_skillpoint_extra", long.Parse(args[7])));
			msgParams.Add (new Parameter ("player_skillponit_exhausted", long.Parse(args[8])));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void LEAGUE_LEADERBOARD(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// The first three arguments are numeric. The fourth, path, is sent as a string and is not
		// parsed.
		if (args.Length == 4) {

			msgParams.Add (new Parameter ("player_level", long.Parse(args[0])));
			msgParams.Add (new Parameter ("player_tag", long.Parse(args[1])));
			msgParams.Add (new Parameter ("player_starpoint", long.Parse(args[2])));
			msgParams.Add (new Parameter ("path", args[3]));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void PROFILE_VIEW(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// The order differs from the other handlers: path comes first, and only the tag in the
		// middle position is parsed as a number.
		if (args.Length == 3) {

			msgParams.Add (new Parameter ("path", args[0]));
			msgParams.Add (new Parameter ("player_tag", long.Parse(args[1])));
			msgParams.Add (new Parameter ("view_target", args[2]));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void GAME_GETBOX(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// The box value is sent as a string without parsing.
		if (args.Length == 1) {

			msgParams.Add (new Parameter ("getbox", args[0]));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void DEFENSERECORD_VIEW(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Expects seven numeric arguments: three player fields, then new win and loss counts, then
		// all-time win and loss counts.
		if (args.Length == 7) {

			msgParams.Add (new Parameter ("player_level", long.Parse(args[0])));
			msgParams.Add (new Parameter ("player_tag", long.Parse(args[1])));
			msgParams.Add (new Parameter ("player_starpoint", long.Parse(args[2])));
			msgParams.Add (new Parameter ("record_new_win", long.Parse(args[3])));
			msgParams.Add (new Parameter ("record_new_lose", long.Parse(args[4])));
			msgParams.Add (new Parameter ("record_all_win", long.Parse(args[5])));
			msgParams.Add (new Parameter ("record_all_lose", long.Parse(args[6])));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	void REPLAY_VIEW(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// The match result in the last position is sent as text.
		if (args.Length == 4) {

			msgParams.Add (new Parameter ("player_level", long.Parse(args[0])));
			msgParams.Add (new Parameter ("player_tag", long.Parse(args[1])));
			msgParams.Add (new Parameter ("player_starpoint", long.Parse(args[2])));
			msgParams.Add (new Parameter ("record_match_result", args[3]));
			FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
		}
	}
	/// <summary>
	/// Subtracts the stored start ticks from the current UTC ticks. For example, a start of 10:00
	/// and a time now of 10:30 differ by 18,000,000,000 ticks, which gives 30.0 minutes. The result
	/// is negative if the stored time is later than now.
	/// </summary>
	double GetElapsedMinutes(string key)
	{
		System.DateTime UTCNow = CommonUtil.UTCNow;
		DateTime StartDateTime;
		StartDateTime = new DateTime();
		// The fallback passed in is tick 0. If it is returned, the elapsed time is counted from
		// the year 1 and is very large.
		StartDateTime = CommonUtil.GetDateTime(key, new DateTime(0));
		long elapseds = UTCNow.Ticks - StartDateTime.Ticks;
		return new TimeSpan(elapseds).TotalMinutes;
	}
	void BOX_OPEN_5M(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// The key must match the string written by START_BOX_OPEN_5M, otherwise the elapsed time
		// is read from a different entry.
		msgParams.Add (new Parameter ("spend_time", GetElapsedMinutes("START_BOX_OPEN_5M")));
		FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
	}
	void BOX_OPEN_30M(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Reads the key written by START_BOX_OPEN_30M.
		msgParams.Add (new Parameter ("spend_time", GetElapsedMinutes("START_BOX_OPEN_30M")));
		FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
	}
	void BOX_OPEN_3H(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Reads the key written by START_BOX_OPEN_3H.
		msgParams.Add (new Parameter ("spend_time", GetElapsedMinutes("START_BOX_OPEN_3H")));
		FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
	}
	void BOX_OPEN_8H(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Reads the key written by START_BOX_OPEN_8H.
		msgParams.Add (new Parameter ("spend_time", GetElapsedMinutes("START_BOX_OPEN_8H")));
		FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
	}
	void BOX_OPEN_12H(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Reads the key written by START_BOX_OPEN_12H.
		msgParams.Add (new Parameter ("spend_time", GetElapsedMinutes("START_BOX_OPEN_12H")));
		FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
	}
	void BOX_OPEN_24H(ActionName actionName, params string[] args)
	{
		List<Parameter> msgParams = new List<Parameter>();
		// Reads the key written by START_BOX_OPEN_24H.
		msgParams.Add (new Parameter ("spend_time", GetElapsedMinutes("START_BOX_OPEN_24H")));
		FirebaseAnalytics.LogEvent (actionName.ToString(), msgParams.ToArray());
	}
	/// <summary>
	/// Records the start time and sends no event. Calling it again overwrites the stored time, so
	/// the open event measures from the latest start.
	/// </summary>
	void START_BOX_OPEN_5M(ActionName actionName, params string[] args)
	{
		System.DateTime UTCNow = CommonUtil.UTCNow;
		CommonUtil.SetDateTime ("START_BOX_OPEN_5M", UTCNow);
	}
	/// <summary>
	/// Sets the start time that BOX_OPEN_30M reads.
	/// </summary>
	void START_BOX_OPEN_30M(ActionName actionName, params string[] args)
	{
		System.DateTime UTCNow = CommonUtil.UTCNow;
		CommonUtil.SetDateTime ("START_BOX_OPEN_30M", UTCNow);
	}
	/// <summary>
	/// Sets the start time that BOX_OPEN_3H reads.
	/// </summary>
	void START_BOX_OPEN_3H(ActionName actionName, params string[] args)
	{
		System.DateTime UTCNow = CommonUtil.UTCNow;
		CommonUtil.SetDateTime ("START_BOX_OPEN_3H", UTCNow);
	}
	/// <summary>
	/// Sets the start time that BOX_OPEN_8H reads.
	/// </summary>
	void START_BOX_OPEN_8H(ActionName actionName, params string[] args)
	{
		System.DateTime UTCNow = CommonUtil.UTCNow;
		CommonUtil.SetDateTime ("START_BOX_OPEN_8H", UTCNow);
	}
	/// <summary>
	/// Sets the start time that BOX_OPEN_12H reads.
	/// </summary>
	void START_BOX_OPEN_12H(ActionName actionName, params string[] args)
	{
		System.DateTime UTCNow = CommonUtil.UTCNow;
		CommonUtil.SetDateTime ("START_BOX_OPEN_12H", UTCNow);
	}
	/// <summary>
	/// Sets the start time that BOX_OPEN_24H reads.
	/// </summary>
	void START_BOX_OPEN_24H(ActionName actionName, params string[] args)
	{
		System.DateTime UTCNow = CommonUtil.UTCNow;
		CommonUtil.SetDateTime ("START_BOX_OPEN_24H", UTCNow);
	}
    /// <summary>
    /// 로깅할 스폰서 이벤트
    /// </summary>
    /// <param name="actionName"></param>
    /// <param name="args">행동의 배열 인덱스</param>
	void LogEventSponsor(ActionName actionName, params string[] args)
	{
        int actionIndex = 0;
        // Nothing is logged when args is null or empty, or when the first argument is not an
        // integer, because no event name can then be built.
        if(args ==null || args.Length == 0 || !int.TryParse(args[0], out actionIndex))            
        {
            return;    
        }
		//args[0]은 배열 인덱스
        string eventName = string.Format("{0}_{1}",actionName , actionIndex);
        // The index becomes part of the event name rather than a parameter. For example,
        // SPONSOR_OPTIONCHANCE with args[0] "2" logs "SPONSOR_OPTIONCHANCE_2".
        FirebaseAnalytics.LogEvent(eventName);
	}
    void LogAdmobProcess(ActionName actionName, params string[] args)
    {
        List<Parameter> msgParams = new List<Parameter>();
        // Expects exactly one argument, the ad name. With any other count nothing is logged.
        if (args.Length == 1) 
        {    
            msgParams.Add(new Parameter("ad_name", args[0]));
            FirebaseAnalytics.LogEvent(actionName.ToString(), msgParams.ToArray ());
        }
    }

}
