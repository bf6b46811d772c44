/*
 * Connector line in a tree view that stays in its on style while at least one node claims it, and
 * switches to the off style when the last claim is released.
 */
namespace Champion.UI
{
	using System.Collections.Generic;
	using UnityEngine;

	[RequireComponent(typeof(UISprite))]
	public class UITreeLine : MonoBehaviour
	{
		[SerializeField] private UISprite target;
		[SerializeField] private eTreeLineStyle styleOn;
		[SerializeField] private eTreeLineStyle styleOff;

		/// <summary>
		/// Nodes currently claiming the line; if two nodes turn it on and one turns it off, the
		/// line stays on.
		/// </summary>
		private HashSet<UITreeNode> usings = new HashSet<UITreeNode>();

		public bool On { get { return usings.Count > 0; } }

		public void SetState(bool on, UITreeNode node)
		{
			if (on)
			{
				if (!usings.Contains(node))
					usings.Add(node);
			}
			else
			{
				usings.Remove(node);
			}

			var style = On ? styleOn : styleOff;
			ApplyStyle(style);
		}

		private void ApplyStyle(eTreeLineStyle style)
		{
			if (target == null)
			{
				return;
			}
			var styleTable = TreeLineStyle.Get(style);
			if (styleTable != null)
			{
				target.spriteName = styleTable.SpriteName;
				target.color = styleTable.Color;
				target.height = styleTable.Size;
			}
		}
	}
}
