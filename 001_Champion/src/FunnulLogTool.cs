/*
 * Sends funnel analytics events to Firebase Analytics and remembers in PlayerPrefs which actions
 * were already logged, so a flagged action is not passed on again. Create builds an instance only
 * when the stored funnel version equals Version, or when none is stored and there is no game token
 * yet. Init then stamps the version and fills actionFuncTable, mapping ActionName values to
 * handler methods. UserAction checks IsTrackingEvent and the per-action flag, calls
 * base.UserAction, then sets the flag. The handlers turn string args into named Firebase
 * parameters and log only when the arg count is exact.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using Evdebex.UserData;

public class FunnulLogTool : LogBase {

	/// <summary>
	/// Raising this number makes CheckAvailability reject devices that stored an older value, so
	/// Create returns null for them.
	/// </summary>
	public static int Version { get { return 15; } }
	static string KeyNameVersion { get { return "Analytics/Funnel/Version"; } }

	/// <summary>
	/// Example: a stored 14 with Version 15 yields false. With no stored key, logging is allowed
	/// only while GameService.hasGameToken is false.
	/// </summary>
	static bool CheckAvailability() {
		if( PlayerPrefs.HasKey( KeyNameVersion ) ) {
			int version = PlayerPrefs.GetInt( KeyNameVersion );
			return version == Version;
		}
		// 로그인 안한 상태라면 게임 시작 전까진 남길 수 있도록 변경
		return GameService.hasGameToken == false;
	}

	/// <summary>
	/// Returns null when unavailable, so callers must handle a null LogBase.
	/// </summary>
	public static LogBase Create() {
		FunnulLogTool log = null;
		if( CheckAvailability() ) {
			log = new FunnulLogTool();
			log.Init();
		}
		return log;
	}

	/// <summary>
	/// Storing the version here lets later sessions pass CheckAvailability through the stored key
	/// even after a game token exists.
	/// </summary>
	void Init() {
		PlayerPrefs.SetInt( KeyNameVersion, Version );

		actionFuncTable = new Dictionary<ActionName, ActionFunction>();
		actionFuncTable[ActionName.SPLASH_PLAY] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.SERVER_CHECK] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.RESOURCE_CHECK] = new ActionFunction(LogEventNoParam);
		actionFuncTable[ActionName.RESOURCE_DOWNLOAD] = new ActionFunction(LogEventNoParam);
		actionFuncTable[ActionName.AUTH] = new ActionFunction(LogEventNoParam);
		actionFuncTable[ActionName.GOOGLE_PLAY_CHECK] = new ActionFunction(LogEventNoParam);
		actionFuncTable[ActionName.GOOGLE_PLAY_INIT] = new ActionFunction(LogEventNoParam);
		actionFuncTable[ActionName.OPTION_QUALITY_CHANGE] = new ActionFunction(LogEventNoParam);


		// Covers every ActionName whose underlying value lies from TUTORIAL_CONTROL_JAB_L up to,
		// but not including, TUTORIAL_CONTROL, so the enum's declaration order decides which
		// actions get LogEventNoParam.
		for(ActionName action = ActionName.TUTORIAL_CONTROL_JAB_L; action < ActionName.TUTORIAL_CONTROL; ++action) { actionFuncTable[action] = new ActionFunction(LogEventNoParam); }

		// Dictionary.Add throws ArgumentException on an existing key, unlike the indexer, so these
		// actions must not fall inside the range filled by the loop above.
		actionFuncTable.Add( ActionName.TUTORIAL_CONTROL, new ActionFunction( TUTORIAL_CONTROL ) );
		actionFuncTable.Add( ActionName.SIGN_UP, new ActionFunction( SIGN_UP ) );
		actionFuncTable.Add( ActionName.INTRO_CUTSCENE01, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.INTRO_CUTSCENE02, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.INTRO_CUTSCENE03, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.INTRO_CUTSCENE01_SKIP, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.INTRO_CUTSCENE02_SKIP, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.CHARACTER_BODYTYPE, new ActionFunction( CHARACTER_BODYTYPE ) );
		actionFuncTable.Add( ActionName.CHARACTER_NAME, new ActionFunction( CHARACTER_NAME ) );
		actionFuncTable.Add( ActionName.CHARACTER_CREATE, new ActionFunction( CHARACTER_CREATE ) );
		actionFuncTable.Add( ActionName.INTRO_CUTSCENE04, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.TUTORIAL_END_01, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.TUTORIAL_END_12, new ActionFunction( TUTORIAL_END_12 ) );
		actionFuncTable.Add( ActionName.TUTORIAL_END_02, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.TUTORIAL_END_03, new ActionFunction( LogEventNoParam ) );
		actionFuncTable.Add( ActionName.TUTORIAL_END_13, new ActionFunction( TUTORIAL_END_13 ) );
		actionFuncTable.Add( ActionName.TUTORIAL_END_21, new ActionFunction( TUTORIAL_END_21 ) );
		actionFuncTable[ActionName.TUTORIAL_END_20] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.TUTORIAL_END_26] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.TUTORIAL_END_27] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.TUTORIAL_END_28] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.TUTORIAL_END_29] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.INDICATOR_END_909] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.INDICATOR_END_910] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_500005] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_500006] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_308001] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_308002] = new ActionFunction( LogEventNoParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_308003] = new ActionFunction( LogEventNoParam );
		// These five use the fourteen-argument layout in LogEventAchvParam; any other argument
		// count sends nothing.
		actionFuncTable[ActionName.ACHIEVEMENT_END_500007] = new ActionFunction( LogEventAchvParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_500008] = new ActionFunction( LogEventAchvParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_500009] = new ActionFunction( LogEventAchvParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_500010] = new ActionFunction( LogEventAchvParam );
		actionFuncTable[ActionName.ACHIEVEMENT_END_500011] = new ActionFunction( LogEventAchvParam );

		// These send an event named after the action followed by the first argument; see
		// LogEventLocaleParam.
		actionFuncTable[ActionName.COMMUNITY_BTN01_CLICK] = new ActionFunction( LogEventLocaleParam );
		actionFuncTable[ActionName.COMMUNITY_BTN02_CLICK] = new ActionFunction( LogEventLocaleParam );

		actionFuncTable[ActionName.INVITE_POPUP_OPEN] = new ActionFunction(LogEventLocaleParam);
		actionFuncTable[ActionName.INVITE_LINK_SEND] = new ActionFunction(LogEventLocaleParam);
		
	}

	/// <summary>
	/// An action counts as logged once its flag is nonzero. A missing key reads as 0.
	/// </summary>
	static bool IsLogged( ActionName action ) {
		string key = GetKeyName( action );
		return PlayerPrefs.GetInt( key, 0 ) != 0;
	}

	static void OnLogged( ActionName action ) {
		string key = GetKeyName( action );
		PlayerPrefs.SetInt( key, 1 );
	}

	/// <summary>
	/// Keys use the enum member's name, e.g. Analytics/Funnel/SIGN_UP, so renaming an ActionName
	/// member gives it a fresh, unset flag.
	/// </summary>
	static string GetKeyName( ActionName action ) {
		return string.Format( "Analytics/Funnel/{0}", action );
	}

	/// <summary>
	/// Ignores args. The event name comes from EnumUtil&lt;ActionName&gt;.GetEnumString, while the
	/// parameter handlers below use ToString.
	/// </summary>
	void LogEventNoParam( ActionName actionName, params string[] args ) {
		var eventName = EnumUtil<ActionName>.Instance.GetEnumString(actionName);
		FirebaseAnalytics.LogEvent(eventName);
	}

	/// <summary>
	/// The flag is set only after base.UserAction returns, so an exception there, such as a failed
	/// long.Parse, leaves the action unflagged and it will be tried again on the next call.
	/// </summary>
	public override void UserAction( ActionName actionName, params string[] args ) {
		if( IsTrackingEvent( actionName ) == false ) {
			return;
		}

		if( IsLogged( actionName ) ) {
			return;
		}
		
		base.UserAction( actionName, args );
		
		OnLogged( actionName );
	}

	/// <summary>
	/// Sends only with exactly one argument. A wrong count sends nothing, while UserAction sets the
	/// flag whatever the handler sent.
	/// </summary>
	void SIGN_UP( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		if( args.Length == 1 ) {
			list_param.Add( new Parameter( "flatform_kind", args[0]) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	void TUTORIAL_CONTROL( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		if( args.Length == 1 ) {
			// long.Parse throws FormatException on non-numeric text, so no event is sent and the
			// exception reaches the caller.
			list_param.Add( new Parameter( "player_hp", long.Parse( args[0] ) ) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	void CHARACTER_BODYTYPE( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		if( args.Length == 1 ) {
			list_param.Add( new Parameter( "bodytype", long.Parse( args[0] ) ) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	void CHARACTER_NAME( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		if( args.Length == 1 ) {
			// The name is passed as a string parameter, not parsed.
			list_param.Add( new Parameter( "validates", args[0] ) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	void CHARACTER_CREATE( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		if( args.Length == 1 ) {
			list_param.Add( new Parameter( "bodytype", long.Parse( args[0] ) ) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	/// <summary>
	/// Expects exactly four numeric args, mapped in order to the four tutorial_clear parameters.
	/// </summary>
	void TUTORIAL_END_12( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		if( args.Length == 4 ) {
			list_param.Add( new Parameter( "tutorial_clear_15", long.Parse( args[0] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_16", long.Parse( args[1] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_18", long.Parse( args[2] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_19", long.Parse( args[3] ) ) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	void TUTORIAL_END_13( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		if( args.Length == 1 ) {
			// Sends its single argument as a string parameter, unlike the numeric tutorial_clear
			// values elsewhere.
			list_param.Add( new Parameter( "tutorial_clear_21", args[0] ) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	void TUTORIAL_END_21( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		// Twelve args in fixed order: three skill-point counts followed by nine tutorial_clear
		// values.
		if( args.Length == 12 ) {
			list_param.Add( new Parameter( "skillpoints_training", long.Parse( args[0] ) ) );
			list_param.Add( new Parameter( "skillpoints_used", long.Parse( args[1] ) ) );
			list_param.Add( new Parameter( "skillpoints_all", long.Parse( args[2] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_9", long.Parse( args[3] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_10", long.Parse( args[4] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_13", long.Parse( args[5] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_14", long.Parse( args[6] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_15", long.Parse( args[7] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_16", long.Parse( args[8] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_18", long.Parse( args[9] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_19", long.Parse( args[10] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_20", long.Parse( args[11] ) ) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	/// <summary>
	/// The same layout as TUTORIAL_END_21 with player_level and player_starpoint in front, fourteen
	/// args in total. Positions shift by two, e.g. skillpoints_training is args[2] here but args[0]
	/// there.
	/// </summary>
	void LogEventAchvParam( ActionName actionName, params string[] args ) {
		var list_param = new List<Parameter>();
		if( args.Length == 14 ) {
			list_param.Add( new Parameter( "player_level", long.Parse( args[0] ) ) );
			list_param.Add( new Parameter( "player_starpoint", long.Parse( args[1] ) ) );
			list_param.Add( new Parameter( "skillpoints_training", long.Parse( args[2] ) ) );
			list_param.Add( new Parameter( "skillpoints_used", long.Parse( args[3] ) ) );
			list_param.Add( new Parameter( "skillpoints_all", long.Parse( args[4] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_9", long.Parse( args[5] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_10", long.Parse( args[6] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_13", long.Parse( args[7] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_14", long.Parse( args[8] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_15", long.Parse( args[9] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_16", long.Parse( args[10] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_18", long.Parse( args[11] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_19", long.Parse( args[12] ) ) );
			list_param.Add( new Parameter( "tutorial_clear_20", long.Parse( args[13] ) ) );
			FirebaseAnalytics.LogEvent( actionName.ToString(), list_param.ToArray() );
		}
	}

	/// <summary>
	/// Unlike the other handlers this accepts null args and returns without logging. Arguments
	/// after the first are ignored.
	/// </summary>
	void LogEventLocaleParam(ActionName actionName, params string[] args) {
		if(args == null || args.Length == 0) {
			return;
		}

		// Example: COMMUNITY_BTN01_CLICK with args {"x"} logs an event named
		// COMMUNITY_BTN01_CLICK_x with no parameters.
		string eventName = string.Format("{0}_{1}", actionName, args[0]);
		FirebaseAnalytics.LogEvent(eventName);
	}
}
