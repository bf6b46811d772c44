/*
 * Gives each concrete table a singleton instance and a static dictionary, both created once per
 * closed generic type in the static constructor. Callers build through the UsingFlags overload,
 * which fetches the container, may skip it based on the container's XmlOption flags, and then runs
 * the subclass's typed Build to fill the dictionary. Lookups read the dictionary afterwards, and
 * Release empties it.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evdebex.Xml
{
	public abstract class BaseTable<T_KEY, T_VALUE, T_CONTAINER, T_TABLE> : IDataTable where T_TABLE : class, new()
	{
		/// <summary>
		/// Static, so every instance of the same table type shares one dictionary that persists
		/// between builds until Release.
		/// </summary>
		protected static Dictionary<T_KEY, T_VALUE> items;
		protected static readonly T_TABLE instance;
		private static XmlOptionAttribute buildOption = null;

		public static Dictionary<T_KEY, T_VALUE> Items
		{
			get { return items; }
		}

		static BaseTable()
		{
			items = new Dictionary<T_KEY, T_VALUE>();
			instance = new T_TABLE();
		}

		public static T_TABLE Instance
		{
			get { return instance; }
		}

		public Type Container
		{
			get { return typeof(T_CONTAINER); }
		}

		protected BaseTable()
		{
		}

		public T_VALUE this[T_KEY key]
		{
			get
			{
				// A missing key is swallowed and default(T_VALUE) is returned, as Get does with
				// TryGetValue; the setter instead adds or overwrites.
				try
				{
					return items[key];
				}
				catch (Exception)
				{
				}
				return default(T_VALUE);
			}
			set
			{
				items[key] = value;
			}
		}

		public T_VALUE Get(T_KEY key)
		{
			T_VALUE value;
			items.TryGetValue(key, out value);
			return value;
		}

		public bool Exists(T_KEY key)
		{
			return items.ContainsKey(key);
		}

		public virtual int Count
		{
			get { return items.Count; }
		}

		protected abstract bool Build(ref string message, T_CONTAINER container, bool checkValidity);

		public bool Build(ref string message, object container, bool checkValidity)
		{
			return Build(ref message, (T_CONTAINER)container, checkValidity);
		}

		public virtual string XmlFileName
		{
			get { return string.Format("{0}.xml", GetType().Name); }
		}

		protected T_CONTAINER ContainerInstance
		{
			get
			{
				return (T_CONTAINER)XmlUtil.GetContainer(typeof(T_CONTAINER));
			}
		}

		/// <summary>
		/// 빌드 입력으로 들어온 정보를 같이 들어온 속성정보와 비교하여 동작 여부를 판단합니다.
		/// </summary>
		/// <param name="buildEnvironment">Build environment</param>
		/// <returns>return true if skip</returns>
		protected bool CanSkip(UsingFlags buildEnvironment)
		{
			// The first XmlOptionAttribute found on the container is cached in a static field and
			// reused on later calls.
			if (buildOption == null)
			{
				foreach (var attr in typeof(T_CONTAINER).GetCustomAttributes(typeof(XmlOptionAttribute), true))
				{
					var option = attr as XmlOptionAttribute;
					if (option != null)
					{
						buildOption = option;
						break;
					}
				}
			}

			// Skips only when an option exists and shares no flag with the environment; a
			// container with no XmlOption is never skipped.
			return buildOption != null && (buildEnvironment & buildOption.UsingAttr) == 0;
		}

		public bool Build(ref string message, UsingFlags buildEnvironment, bool checkValidity)
		{
			// Xml 컨테이너가 없는 경우 pass 합니다.
			if (ContainerInstance == null)
			{
				// A null container counts as success and only adds a skip line to the message.
				message += string.Format("{0} Build Skip\n", XmlFileName);
				return true;
			}

			return Build(ref message, ContainerInstance, buildEnvironment, checkValidity);
		}

		public bool Build(ref string message, T_CONTAINER container, UsingFlags buildEnvironment, bool checkValidity)
		{
			if (CanSkip(buildEnvironment))
			{
				message += string.Format("{0} Build Skip - {1}\n", XmlFileName, buildEnvironment);
				return true;
			}

			return Build(ref message, container, checkValidity);
		}

		public abstract void Release();
	}
}
