/*
 * Style assets for tree lines: a description, sprite name, color and size edited in the inspector.
 * Get loads the asset for an eTreeLineStyle value from Resources. During play each loaded style is
 * cached by value; in the editor it is loaded fresh on every call.
 */
namespace Champion.UI
{
	using System.Collections.Generic;
	using UnityEngine;

	public class TreeLineStyle : ScriptableObject, ITreeLineStyle, IStyle
	{
		[SerializeField]
		private string _desc;

		[SerializeField]
		private string _spriteName;

		[SerializeField]
		private Color _color;

		[SerializeField]
		private int _size;

		#region ITreeLineStyle implementation

		public string Desc
		{
			get
			{
				return _desc;
			}
		}

		public string SpriteName
		{
			get
			{
				return _spriteName;
			}
		}

		public Color Color
		{
			get
			{
				return _color;
			}
		}

		public int Size
		{
			get
			{
				return _size;
			}
		}

		#endregion ITreeLineStyle implementation

		/// <summary>
		/// Static, so the cache lasts for the whole run. Only non-null results are stored, so a
		/// missing asset is looked up again on each call.
		/// </summary>
		private static Dictionary<eTreeLineStyle, TreeLineStyle> items = new Dictionary<eTreeLineStyle, TreeLineStyle>();

		public static TreeLineStyle Get(eTreeLineStyle type)
		{
			TreeLineStyle style = null;
			// The path uses the enum value's name, so a value named X is loaded from "styles/X".
			string path = string.Format("styles/{0}", type);

			// 플레이 중에는 캐싱처리
			if (Application.isPlaying)
			{
				if (items.TryGetValue(type, out style) == false)
				{
					style = Resources.Load<TreeLineStyle>(path);

					if (style != null)
					{
						items.Add(type, style);
					}
				}
			}
			else
			{
				style = Resources.Load<TreeLineStyle>(path);
			}

			return style;
		}
	}
}
