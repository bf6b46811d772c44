/*
 * Tree node that turns its connector lines on or off, passing itself so each line tracks its
 * claim.
 */
namespace Champion.UI
{
	using UnityEngine;

	public class UITreeNode : MonoBehaviour
	{
		[SerializeField] private UITreeLine[] lines;

		public void SetLine(bool on)
		{
			if (lines == null)
				return;

			foreach (var uiLine in lines)
				uiLine.SetState(on, this);
		}

		[ContextMenu("Line On")]
		public void SetLineOn()
		{
			SetLine(true);
		}

		[ContextMenu("Line Off")]
		public void SetLineOff()
		{
			SetLine(false);
		}
	}
}
