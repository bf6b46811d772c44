/*
 * Keeps a sorted map from each key to a list of values, so one key can hold many values, kept in
 * the order they were added. Keys enumerate in the order of the default or supplied comparer. The
 * stored list itself is returned, not a copy.
 */
using System.Collections.Generic;

namespace Evdebex.Common
{

	/// <summary>
	/// 직접 키에 리스트 통째로 추가하면 공유된다. 조심해라..
	/// </summary>
	[System.Obsolete]
	public class MultiSortedDictionary<Key, Value>
	{
		public MultiSortedDictionary()
		{
			_dic = new SortedDictionary<Key, List<Value>>();
		}

		public MultiSortedDictionary(IComparer<Key> comparer)
		{
			_dic = new SortedDictionary<Key, List<Value>>(comparer);
		}

		public void Add(Key key, Value value)
		{
			List<Value> list = null;

			if( _dic.TryGetValue(key, out list) )
			{
				list.Add(value);
			}
			else
			{
				list = new List<Value>();
				list.Add(value);
				_dic.Add(key, list);
			}
		}

		public bool Remove(Key key)
		{
			return _dic.Remove(key);
		}

		public bool Remove(Key key, Value value)
		{
			// This goes through the indexer, so a missing key gets an empty list stored under it
			// before the removal returns false. A key whose last value is removed stays present
			// with an empty list.
			List<Value> list = this[key];

			return list != null && list.Remove(value);
		}

		public bool ContainsKey(Key key)
		{
			return _dic.ContainsKey(key);
		}

		public bool ContainsValue(Key key, Value value)
		{
			List<Value> list = null;

			_dic.TryGetValue(key, out list);

			if( list == null || list.Count == 0 )
				return false;

			return list.Contains(value);
		}

		public List<Value> this[Key key]
		{
			get
			{
				List<Value> list = null;

				// On a miss, the new empty list is stored before it is returned. Values added to
				// the returned list then appear under this key, and ContainsKey becomes true.
				if( !_dic.TryGetValue(key, out list) )
				{
					list = new List<Value>();
					_dic.Add(key, list);
				}

				return list;
			}
		}

		public IEnumerable<Key> keys
		{
			get
			{
				return _dic.Keys;
			}
		}

		public void Clear()
		{
			_dic.Clear();
		}
		
		// 멤버 ================
		private SortedDictionary<Key, List<Value>> _dic;
	}
}
