using System;
using System.Collections.Generic;

namespace TelteRex.Core
{
	/// <summary>
	/// Named values handed to a screen, popup or manager (e.g. the sections of the login ack).
	/// A missing key reads as null / default.
	/// </summary>
	public class Intent
	{
		private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

		public object this[string key]
		{
			get
			{
				object value;
				return key != null && _data.TryGetValue(key, out value) ? value : null;
			}
			set { _data[key] = value; }
		}

		public void AddIntentData<T>(string key, T value)
		{
			_data[key] = value;
		}

		public void ChangeValue<T>(string key, T value)
		{
			_data[key] = value;
		}

		public bool Contains(string key)
		{
			return key != null && _data.ContainsKey(key);
		}

		public T GetValue<T>(string key)
		{
			object value = this[key];
			if (value == null)
				return default(T);
			if (value is T)
				return (T)value;
			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (target.IsEnum)
				return (T)Enum.ToObject(target, value);
			return (T)Convert.ChangeType(value, target);
		}
	}
}
