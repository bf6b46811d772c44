/*
 * Applies named groups of widget changes, where each entry sets a widget's color and, for sprites,
 * its sprite name. A group can be selected by name, matched case-insensitively through a table
 * built after deserialization, or by its position in the serialized array.
 */
namespace Champion.UI
{
	using System.Collections.Generic;
	using UnityEngine;

	public class UIWidgetStyleController : MonoBehaviour, ISerializationCallbackReceiver
	{
		#region class StyleData
		[System.Serializable]
		private class StyleData
		{
			public UIWidget Target;
			public Color Color;
			public string SpriteName;

			public void Apply()
			{
				if (Target == null) { return; }

				Target.color = Color;

				// An empty sprite name keeps the current sprite. Only UISprite targets get the
				// sprite change, followed by an aspect-ratio reset.
				if (string.IsNullOrEmpty(SpriteName) == false)
				{
					UISprite sprite = Target as UISprite;

					if (sprite != null)
					{
						sprite.spriteName = SpriteName;
						sprite.ResetAspectRatio();
					}
				}
			}
		}
		#endregion class StyleData

		#region calss StyleGroupData
		[System.Serializable]
		private class StyleGroupData
		{
			public string Name;
			public StyleData[] items;

			public void Apply()
			{
				if (items != null)
				{
					foreach (StyleData item in items)
					{
						if (item != null)
						{
							item.Apply();
						}
					}
				}
			}
		}
		#endregion calss StyleGroupData

		[SerializeField] private string defaultStyleName;
		[SerializeField] private StyleGroupData[] styles;

		/// <summary>
		/// Name lookup filled in OnAfterDeserialize; it stays null until that has run.
		/// </summary>
		Dictionary<string, StyleGroupData> table = null;

		#region Properties
		public string DefaultStyleName
		{
			get { return defaultStyleName; }
		}

		public int Count
		{
			get { return styles != null ? styles.Length : 0; }
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// An unknown name, or a table not yet built, applies nothing.
		/// </summary>
		public void Select(string style)
		{
			StyleGroupData data = null;

			if (table != null)
			{
				table.TryGetValue(style, out data);

				if (data != null)
				{
					data.Apply();
				}
			}
		}

		/// <summary>
		/// Indexes outside the array, or a null group, are ignored.
		/// </summary>
		public void Select(int index)
		{
			if (styles == null || index < 0 || index >= styles.Length)
			{ return; }

			StyleGroupData s = styles[index];

			if (s != null) { s.Apply(); }
		}
		#endregion Methods

		public void OnAfterDeserialize()
		{
			table = new Dictionary<string, StyleGroupData>(System.StringComparer.OrdinalIgnoreCase);

			if (styles != null)
			{
				foreach (StyleGroupData s in styles)
				{
					// Names that differ only in case land on the same key, so the later group
					// replaces the earlier one.
					table[s.Name] = s;
				}
			}
		}

		public void OnBeforeSerialize()
		{
		}
	}
}
