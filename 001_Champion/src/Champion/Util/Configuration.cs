using Champion.Advertisement;
using Evdebex.GameAuth;
using Evdebex.StringTable;
using NorveVan;
using TelteRex.Consts;
using UnityEngine;

namespace Champion.Util
{
	/// <summary>
	/// Build settings kept as a Resources asset (Settings&lt;Configuration&gt;.Instance): the
	/// notice/terms service, its environment and the ad ids; and the fixed facts of this build (the
	/// store it sells through; no asset bundles).
	/// </summary>
	public class Configuration : Settings<Configuration>
	{
		[SerializeField]
		private NorveVanConfig _norveVanConfig = new NorveVanConfig();

		[SerializeField]
		private PelvedexEnvironment _pelvedexEnvironment = PelvedexEnvironment.Test;

		[SerializeField]
		private AdmobConfig _adMob = new AdmobConfig();

		public static MarketType Market { get { return MarketType.GOOGLE_PLAY; } }

		public static bool useAssetBundle { get { return false; } }

		public NorveVanConfig norveVanConfig { get { return _norveVanConfig; } }
		public PelvedexEnvironment PelvedexEnvironment { get { return _pelvedexEnvironment; } }
		public AdmobConfig AdMob { get { return _adMob; } }
		public float timeoutSeconds { get { return _norveVanConfig != null ? _norveVanConfig.timeOutSecond : 0; } }
		public int retryCount { get { return _norveVanConfig != null ? _norveVanConfig.retryCount : 0; } }

		/// <summary>The editor channel's account: it logs in with this device's id.</summary>
		public static class Editor
		{
			public static string LoginId { get { return SystemInfo.deviceUniqueIdentifier; } }
		}

		/// <summary>Network timeouts follow the language's locale.</summary>
		public static void SetLanguage(LangId lang)
		{
			Settings<NetworkSettings>.Instance.Set(lang.ToString());
		}
	}
}
