using System;
using System.Collections.Generic;

/// <summary>
/// Cached facts about an enum type. Values whose name contains "Invalid" or that are negative
/// count as invalid: EnumValues and EnumCount leave them out, EnumCountContainsInvalidValue
/// counts every value.
/// </summary>
public class EnumUtil<T> where T : struct
{
	private static EnumUtil<T> _instance;
	private readonly Dictionary<T, string> _names = new Dictionary<T, string>();

	public static EnumUtil<T> Instance
	{
		get { return _instance ?? (_instance = new EnumUtil<T>()); }
	}

	public T[] EnumValues { get; private set; }
	public int EnumCount { get { return EnumValues.Length; } }
	public int EnumCountContainsInvalidValue { get; private set; }

	private EnumUtil()
	{
		List<T> valid = new List<T>();
		T[] all = (T[])Enum.GetValues(typeof(T));
		foreach (T value in all)
		{
			string name = value.ToString();
			_names[value] = name;
			if (name.IndexOf("Invalid", StringComparison.OrdinalIgnoreCase) < 0 && Convert.ToDouble(value) >= 0)
				valid.Add(value);
		}
		EnumValues = valid.ToArray();
		EnumCountContainsInvalidValue = all.Length;
	}

	public string GetEnumString(T value)
	{
		string name;
		return _names.TryGetValue(value, out name) ? name : value.ToString();
	}

	public T Parse(string value)
	{
		return (T)Enum.Parse(typeof(T), value);
	}

	public bool TryParse(string value, out T result)
	{
		return Enum.TryParse(value, out result) && Enum.IsDefined(typeof(T), result);
	}

	/// <summary>A name (string) or a value of the enum or its underlying type.</summary>
	public bool IsDefined(object value)
	{
		if (value == null)
			return false;
		if (value is string)
			return Enum.IsDefined(typeof(T), value);
		return Enum.IsDefined(typeof(T), Enum.ToObject(typeof(T), value));
	}
}
