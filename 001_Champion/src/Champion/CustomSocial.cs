/*
 * Keeps one platform object per supported login type and hands them out by type. The table is
 * built lazily on the first Get call from the PlatformTypes list, so IsSupport and IsAvailable
 * also build it. OnApplicationFocus does nothing until the table exists, then forwards the focus
 * change to every built platform.
 */
using TelteRex;
using Champion.SocialPlatforms;
using System.Collections.Generic;
using System;
using Evdebex.GameAuth;

namespace Champion {

	public static class CustomSocial {

		/// <summary>
		/// Its order and contents decide which platforms Init builds. Invalid entries and repeats
		/// are skipped, and a type that Create does not handle makes Init throw
		/// NotSupportedException.
		/// </summary>
		public static PlatformType[] PlatformTypes = new PlatformType[]{
			DefaultPlatform,
			ExtraPlatform,
			PlatformType.GUEST,
		};

		public static PlatformType DefaultPlatform {
			get {
				return PlatformType.GooglePlay;
			}
		}

		public static PlatformType ExtraPlatform {
			get {
				return PlatformType.Facebook;
			}
		}

		/// <summary>
		/// Null until the first Get, which is how Get and OnApplicationFocus tell whether Init has
		/// run.
		/// </summary>
		private static Dictionary<PlatformType, ISocialPlatform> platforms;

		private static void Init()
		{
			platforms = new Dictionary<PlatformType, ISocialPlatform>();
			foreach (PlatformType platformType in PlatformTypes) {
				if (platformType == PlatformType.Invalid) continue;
				if (platforms.ContainsKey(platformType)) continue;

				var platform = Create(platformType);
				if (platform == null) continue;

				platforms.Add(platformType, Create(platformType));
			}
		}

		private static ISocialPlatform Create(PlatformType type)
		{
			switch (type) {
				case PlatformType.GooglePlay:	return new GooglePlay();
				case PlatformType.GameCenter:	return new SocialPlatforms.GameCenter();
				case PlatformType.Facebook:	return new SocialPlatforms.Facebook();
				case PlatformType.GUEST:	return new Guest();
				default:
					throw new NotSupportedException("unsupported platform: " + type);
			}
		}

		/// <summary>
		/// Returns null for a type that was never built, for example GameCenter, which is not in
		/// PlatformTypes, so callers must check the result.
		/// </summary>
		public static ISocialPlatform Get(PlatformType type)
		{
			if (platforms == null) {
				Init();
			}

			ISocialPlatform platform = null;
			platforms.TryGetValue(type, out platform);

			return platform;
		}

		public static bool IsSupport(PlatformType type)
		{
			var platform = Get(type);

			return platform != null;
		}

		public static bool IsAvailable(PlatformType type)
		{
			var platform = Get(type);

			return platform != null && platform.available;
		}

		public static void OnApplicationFocus(bool focus)
		{
			if (platforms == null) {
				return;
			}

            foreach (var platform in platforms.Values)
            {
                platform.OnApplicationFocus(focus);
            }
        }
    }
}
