/*
 * Application-wide configuration singleton that reports itself as not destroyed on load. It
 * exposes serialized settings for OS, environment, timeouts and server addresses, and builds the
 * account server URL either from host and port or from a stored URL chosen by the development
 * environment. Init registers LitJson importers and exporters for floats and several enums, then
 * parses the serialized string table, which GetLocalizedString reads by key and language with a
 * fallback to the default language. Market type is fixed to GOOGLE_PLAY and asset bundles are
 * turned off.
 */
using System;
using UnityEngine;
using TelteRex.LitJson;
using Evdebex.Common;
using Evdebex.GameAuth;
using TelteRex;
using Evdebex.StringTable;
using NorveVan;
using UnityEngine.SceneManagement;

namespace TelteRex
{
	/// <summary>
	/// Application 생애에 걸쳐 유일하게 생성(서버,클라) 되어 설정 보관소 역할을 하는 클래스입니다.<br/>
	/// </summary>
	public class Config : MonoSingleton<Config>
	{
		/// <summary>
		/// Stays null if parsing fails, and GetLocalizedString then retries the parse on every call
		/// while it is null.
		/// </summary>
		protected JsonData _stringTableJson = null;

		[SerializeField]
		[HideInInspector]
		private Consts.OS _os;

		[SerializeField]
		[HideInInspector]
		private Consts.DevelopmentEnvironment _developmentEnvironment;

		[SerializeField]
		[HideInInspector]
		private Consts.PelvedexEnvironment _pelvedexEnvironment;

		[Tooltip("433 연동에 필요한 설정")]
		[SerializeField]
		[HideInInspector]
		private NorveVanConfig _norveVanConfig;

		[SerializeField]
		[HideInInspector]
		private string _editorUserUid;

		[SerializeField]
		[HideInInspector]
		private string _editorUserProfileImage;

		[SerializeField]
		[HideInInspector]
		private string[] _editorChannelFriendUidArray;

		[SerializeField]
		[HideInInspector]
		private string[] _editorGameFriendUidArray;

		/// <summary>
		/// JSON text parsed into _stringTableJson; each top-level key maps to an object whose keys
		/// are LangId enum names.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private TextAsset _stringTable = null;

		[SerializeField]
		[HideInInspector]
		private int _wwwTimeoutSeconds = 60;

		/// <summary>
		/// Parsed by TimeSpan.Parse on every read of webViewTimeoutTS; the default means zero days
		/// and ten seconds, and text that cannot be parsed makes that getter throw.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private string _webViewTimeoutTSString = "0.00:00:10.00000";

		/// <summary>
		/// Decides whether accountServerUrl uses host and port or one of the per-environment URLs
		/// below.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private Consts.AccountServerUrlSource _accountServer;

		[SerializeField]
		[HideInInspector]
		private string _accountServerHost = "127.0.0.1";

		[SerializeField]
		[HideInInspector]
		private int _accountServerPort = 80;

		[SerializeField]
		[HideInInspector]
		private string _accountServerUrlPredev;

		[SerializeField]
		[HideInInspector]
		private string _accountServerUrlGlobalDev;

		[SerializeField]
		[HideInInspector]
		private string _accountServerUrlDev;

		[SerializeField]
		[HideInInspector]
		private string _accountServerUrlQA;

		[SerializeField]
		[HideInInspector]
		private string _accountServerUrlPelvedex;

		[SerializeField]
		[HideInInspector]
		private Consts.PatchServerType _patchServerType;

		/// <summary>
		/// Cache filled on first read of marketName.
		/// </summary>
		private static string _marketName;

		public Consts.OS os { get { return _os; } }

		/// <summary>
		/// 게임의 개발시점부터 변경될 일이 없는 값
		/// </summary>
		public string accountServerHost { get { return _accountServerHost; } }
		public int accountServerPort { get { return _accountServerPort; } }
		public string accountServerUrl
		{
			get
			{
				// Without a MaldivesCore instance the URL is "[ERROR]", whatever the settings are.
				if (MaldivesCore.Instance == null)
				{
					return "[ERROR]";
				}

				return _accountServer == Consts.AccountServerUrlSource.GetFromConfig ? string.Format("http://{0}:{1}", _accountServerHost, _accountServerPort) :
				developmentEnvironment == Consts.DevelopmentEnvironment.PreDev ? _accountServerUrlPredev :
				developmentEnvironment == Consts.DevelopmentEnvironment.Dev ? _accountServerUrlDev :
				developmentEnvironment == Consts.DevelopmentEnvironment.QA ? _accountServerUrlQA :
				developmentEnvironment == Consts.DevelopmentEnvironment.Pelvedex || developmentEnvironment == Consts.DevelopmentEnvironment.GlobalPelvedex ? _accountServerUrlPelvedex :
				developmentEnvironment == Consts.DevelopmentEnvironment.GlobalDev ? _accountServerUrlGlobalDev :
				"[ERROR]";
			}
		}

		// 게임의 개발시점부터 변경될 일이 없는 값
		public string editorUserUid { get { return SystemInfo.deviceUniqueIdentifier; } }

		/// <summary>
		/// 게임의 개발시점부터 변경될 일이 없는 값
		/// </summary>
		public string editorUserProfileImage { get { return PlayerPrefs.GetString("Config/EditorUserProfileImage"); } }

		/// <summary>
		/// 게임의 개발시점부터 변경될 일이 없는 값
		/// </summary>
		[Obsolete("페이스북에서 테스트 기능을 제공하기 때문에 사용할 필요가 없습니다.")]
		public string[] editorChannelFriendUidArray { get { return _editorChannelFriendUidArray; } }

		/// <summary>
		/// 게임의 개발시점부터 변경될 일이 없는 값
		/// </summary>
		[Obsolete("페이스북에서 테스트 기능을 제공하기 때문에 사용할 필요가 없습니다.")]
		public string[] editorGameFriendUidArray { get { return _editorGameFriendUidArray; } }

		/// <summary>
		/// Chooses which stored URL accountServerUrl returns when the source is not GetFromConfig.
		/// </summary>
		public Consts.DevelopmentEnvironment developmentEnvironment { get { return _developmentEnvironment; } }
		public Consts.PelvedexEnvironment pelvedexEnvironment { get { return _pelvedexEnvironment; } }

		/// <summary>
		/// True exactly for the two environments that also use _accountServerUrlPelvedex.
		/// </summary>
		public bool useUDW { get { return developmentEnvironment == Consts.DevelopmentEnvironment.Pelvedex || developmentEnvironment == Consts.DevelopmentEnvironment.GlobalPelvedex; } }

		public NorveVanConfig norveVanConfig { get { return _norveVanConfig; } }

		/// <summary>
		/// 게임의 개발시점부터 변경될 일이 없는 값
		/// </summary>
		public Consts.AccountServerUrlSource accountServerSource { get { return _accountServer; } }

		/// <summary>
		/// 게임의 개발시점부터 변경될 일이 없는 값
		/// </summary>
		public int wwwTimeoutSeconds { get { return _wwwTimeoutSeconds; } }

		/// <summary>
		/// 게임의 개발시점부터 변경될 일이 없는 값
		/// </summary>
		public TimeSpan webViewTimeoutTS { get { return TimeSpan.Parse(_webViewTimeoutTSString); } }

		/// <summary>
		/// Appends /ErrorLog to accountServerUrl, so it inherits the error value when that URL
		/// cannot be resolved, giving "[ERROR]/ErrorLog".
		/// </summary>
		public string errorRepoterServerUrl { get { return string.Format("{0}/{1}", MonoSingleton<Config>.instance.accountServerUrl, "ErrorLog"); } }
		/// <summary>
		/// The only public setter in the class; a new value changes accountServerUrl for the
		/// Pelvedex and GlobalPelvedex environments unless the source is GetFromConfig.
		/// </summary>
		public string accountServerUrlFromPelvedex { get { return _accountServerUrlPelvedex; } set { _accountServerUrlPelvedex = value; } }

		/// <summary>
		/// Both values fall back to 0 when no NorveVanConfig is assigned.
		/// </summary>
		public float timeoutSeconds { get { return norveVanConfig != null ? norveVanConfig.timeOutSecond : 0; } }
		public int retryCount { get { return norveVanConfig != null ? norveVanConfig.retryCount : 0; } }

		public Consts.PatchServerType patchServerType { get { return _patchServerType; } }

		/// <summary>
		/// [라이브러리]
		/// </summary>
		public string GetLocalizedString(string key)
		{
			// Parsing on demand lets lookups work even if they come before Init.
			if (_stringTableJson == null)
			{
				InitStringTable();
			}

			JsonData localizedJsonData = _stringTableJson[key];
			// A key whose entry is a JSON null returns a marker naming the key instead of
			// throwing.
			if (localizedJsonData == null)
			{
				var errString = string.Format("Error key=[{0}]", key);
				return errString;
			}

			// Lookup order is the user's language, then the default language, then "[ERROR]"; each
			// language is matched by its LangId enum name, e.g. a key with only a default-language
			// entry returns that text for every other language.
			var userLangString = EnumUtil<LangId>.Instance.GetEnumString(MaldivesLocale.userLanguage);
			var stringFromJson = localizedJsonData[userLangString];
			if (stringFromJson != null)
			{
				return ((string)(stringFromJson));
			}

			var defaultLangString = EnumUtil<LangId>.Instance.GetEnumString(MaldivesLocale.GetDefaultLanguage());
			stringFromJson = localizedJsonData[defaultLangString];
			if (stringFromJson != null)
			{
				return (string)stringFromJson;
			}

			return "[ERROR]";
		}

		private void InitStringTable()
		{
			// Once a parse has succeeded, later calls do nothing; a JsonException leaves the table
			// null, so later lookups try again.
			if (_stringTableJson == null)
			{
				try
				{
					_stringTableJson = JsonMapper.ToObject(_stringTable.text);
				}
				catch (JsonException)
				{
				}
			}
		}

		public override void Init()
		{
			// Order of setup: JSON type converters first, then the string table, then the base
			// singleton Init.
			JsonInitialize();

			InitStringTable();

			base.Init();
		}

		private void JsonInitialize()
		{
			// Lets LitJson assign JSON numbers read as double, int, long, short or sbyte to float
			// members; double is narrowed with an explicit cast, the others widen implicitly.
			JsonMapper.RegisterImporter<double, float>(value => { return (float)value; });
			JsonMapper.RegisterImporter<int, float>(value => { return value; });
			JsonMapper.RegisterImporter<long, float>(value => { return value; });
			JsonMapper.RegisterImporter<short, float>(value => { return value; });
			JsonMapper.RegisterImporter<sbyte, float>(value => { return value; });
			// Registers how float values are written when objects are serialized to JSON.
			JsonMapper.RegisterExporter<float>((value, writer) => { writer.Write(value); });

			#region Marlboro - 추가로 열거형을 파싱해 줄 ValueParser
			// Each enum importer maps a JSON string to the enum only when the name is defined; an
			// unknown name becomes -1 for PlayLogType and 0 for the other four enums instead of
			// throwing, e.g. an unrecognized join type string yields (ClanJoinType)0.
			JsonMapper.RegisterImporter<string, Evdebex.UserData.PlayLogType>(value => {
				Evdebex.UserData.PlayLogType val = (Evdebex.UserData.PlayLogType)(-1);
				if (true == EnumUtil<Evdebex.UserData.PlayLogType>.Instance.IsDefined(value)) {
					val = EnumUtil<Evdebex.UserData.PlayLogType>.Instance.Parse(value);
				}
				return val;
			});
			JsonMapper.RegisterImporter<string, Evdebex.Experience.eExperience>(value => {
				Evdebex.Experience.eExperience val = (Evdebex.Experience.eExperience)(0);
				if (true == EnumUtil<Evdebex.Experience.eExperience>.Instance.IsDefined(value)) {
					val = EnumUtil<Evdebex.Experience.eExperience>.Instance.Parse(value);
				}
				return val;
			});
			JsonMapper.RegisterImporter<string, Evdebex.Clan.ClanJoinType>(value => {
				Evdebex.Clan.ClanJoinType val = (Evdebex.Clan.ClanJoinType)(0);
				if (true == EnumUtil<Evdebex.Clan.ClanJoinType>.Instance.IsDefined(value)) {
					val = EnumUtil<Evdebex.Clan.ClanJoinType>.Instance.Parse(value);
				}
				return val;
			});
			JsonMapper.RegisterImporter<string, Evdebex.Clan.MatchingState>(value => {
				Evdebex.Clan.MatchingState val = (Evdebex.Clan.MatchingState)(0);
				if (true == EnumUtil<Evdebex.Clan.MatchingState>.Instance.IsDefined(value)) {
					val = EnumUtil<Evdebex.Clan.MatchingState>.Instance.Parse(value);
				}
				return val;
			});
			JsonMapper.RegisterImporter<string, Evdebex.GameItem.eIAPGoodsType>(value => {
				Evdebex.GameItem.eIAPGoodsType val = (Evdebex.GameItem.eIAPGoodsType)(0);
				if (true == EnumUtil<Evdebex.GameItem.eIAPGoodsType>.Instance.IsDefined(value)) {
					val = EnumUtil<Evdebex.GameItem.eIAPGoodsType>.Instance.Parse(value);
				}
				return val;
			});

			#endregion
		}

		public override bool destroyOnLoad { get { return false; } }
		public override void OnReset() { }

		public static string marketName
		{
			get
			{
				// Computed once from marketType and cached in the static field; with the fixed
				// market type it is always "GOOGLE_PLAY".
				if (string.IsNullOrEmpty(_marketName))
				{
					_marketName = marketType.ToString();
				}
				return _marketName;
			}
		}

		public static MarketType marketType
		{
			get
			{
				// Both the static marketType and GetMarketType return GOOGLE_PLAY regardless of os
				// or environment.
				return MarketType.GOOGLE_PLAY;
			}
		}

		public MarketType GetMarketType()
		{
			return MarketType.GOOGLE_PLAY;
		}

		public static bool useAssetBundle
		{
			get
			{
				// Asset bundles are always off and async loading always on; both are fixed static
				// values, not serialized settings.
				return false;
			}
		}

		public static bool useLoadAsync { get { return true; } }
	}
}
