using System;
using System.Globalization;
using TelteRex.LitJson;
using UnityEngine;

namespace TelteRex.Util
{
	/// <summary>
	/// Shared helpers: the server's clock (UTC now corrected by the login ack's SERVER_TIME when it
	/// has one), time left and time zones, typed PlayerPrefs values, the guest ids and logging.
	/// </summary>
	public static class CommonUtil
	{
		private static TimeSpan _serverOffset = TimeSpan.Zero;

		public static DateTime UTCNow { get { return DateTime.UtcNow + _serverOffset; } }

		/// <summary>Takes the server's clock from an ack's SERVER_TIME (ticks or a date text), if present.</summary>
		public static void RefreshServerTime(JsonData ack)
		{
			if (ack == null || !ack.ContainsKey("SERVER_TIME") || ack["SERVER_TIME"] == null)
				return;
			JsonData value = ack["SERVER_TIME"];
			DateTime server;
			if (value.IsString)
				server = DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
			else
				server = new DateTime((long)value, DateTimeKind.Utc);
			_serverOffset = server - DateTime.UtcNow;
		}

		public static bool IsExpired(this DateTime time)
		{
			return UTCNow >= time;
		}

		/// <summary>Time left until the given UTC time; zero once it is past.</summary>
		public static TimeSpan GetRemainTime(this DateTime time)
		{
			TimeSpan remain = time - UTCNow;
			return remain > TimeSpan.Zero ? remain : TimeSpan.Zero;
		}

		/// <summary>The next daily reset (UTC midnight) after the given time.</summary>
		public static DateTime GetDailyResetTime(DateTime now)
		{
			return now.Date.AddDays(1);
		}

		/// <summary>The device's offset from UTC in minutes; without daylight saving when asked.</summary>
		public static int GetTimezone(bool withDaylightSaving = true)
		{
			TimeSpan offset = withDaylightSaving ? TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow) : TimeZoneInfo.Local.BaseUtcOffset;
			return (int)offset.TotalMinutes;
		}

		public static DateTime GetLocalTimeFromUtc(DateTime utc)
		{
			return utc.AddMinutes(GetTimezone());
		}

		/// <summary>
		/// Seconds until a countdown showing `digit` units (days, hours, minutes, seconds, from the
		/// largest non-zero one) changes its last shown unit.
		/// </summary>
		public static float CalculateUpdateSecond(TimeSpan remain, int digit)
		{
			if (remain <= TimeSpan.Zero)
				return 0f;
			double[] units = { 86400, 3600, 60, 1 };
			int first = 0;
			while (first < units.Length - 1 && remain.TotalSeconds < units[first])
				first++;
			double unit = units[Math.Min(units.Length - 1, first + Math.Max(1, digit) - 1)];
			double wait = remain.TotalSeconds % unit;
			return (float)(wait > 0 ? wait : unit);
		}

		public static void Log(object message)
		{
			Debug.Log(message);
		}

		public static void Log(MaldivesResult.ErrorLevel level, string message)
		{
			if (level == MaldivesResult.ErrorLevel.FATAL)
				Debug.LogError(message);
			else
				Debug.LogWarning(message);
		}

		#region PlayerPrefs
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); PlayerPrefs.Save(); }

		public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); PlayerPrefs.Save(); }

		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); PlayerPrefs.Save(); }

		public static float GetFloat(string key, float defaultValue = 0f) { return PlayerPrefs.GetFloat(key, defaultValue); }
		public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); PlayerPrefs.Save(); }

		public static bool GetBool(string key, bool defaultValue) { return GetInt(key, defaultValue ? 1 : 0) != 0; }
		public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }

		public static DateTime GetDateTime(string key, DateTime defaultValue)
		{
			long ticks;
			return long.TryParse(GetString(key, string.Empty), out ticks) ? new DateTime(ticks) : defaultValue;
		}

		public static void SetDateTime(string key, DateTime value) { SetString(key, value.Ticks.ToString()); }

		public static Vector3 GetVector3(string key)
		{
			return new Vector3(GetFloat(key + ".x"), GetFloat(key + ".y"), GetFloat(key + ".z"));
		}

		public static void SetVector3(string key, Vector3 value)
		{
			SetFloat(key + ".x", value.x);
			SetFloat(key + ".y", value.y);
			SetFloat(key + ".z", value.z);
		}

		/// <summary>The value stored as JSON, or default when the key is absent.</summary>
		public static T GetJson<T>(string key)
		{
			string json = GetString(key, string.Empty);
			return string.IsNullOrEmpty(json) ? default(T) : JsonMapper.ToObject<T>(json);
		}

		public static void SetJson(string key, object value) { SetString(key, JsonMapper.ToJson(value)); }

		/// <summary>Device-wide values (not tied to a player).</summary>
		public static bool LocalHasKey(string key) { return HasKey(key); }
		public static string GetLocalPrefs(string key) { return GetString(key, string.Empty); }
		public static void SetLocalPrefs(string key, string value) { SetString(key, value); }

		public static string GetGuestUserId() { return GetString("Auth/Guest/UserId", string.Empty); }
		public static void SetGuestUserId(string id) { SetString("Auth/Guest/UserId", id); }
		public static void SetGuestToken(string token) { SetString("Auth/Guest/Token", token); }
		public static string GetLastGameCenterPlayerId() { return GetString("Auth/GameCenter/PlayerId", string.Empty); }
		#endregion
	}
}
