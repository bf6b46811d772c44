/*
 * Fits a box collider around the first occurrence of a word inside a label so that word alone can
 * take clicks, and returns false when the box cannot be placed.
 */
using UnityEngine;

public class UISubstringCollider : MonoBehaviour
{
	[SerializeField] private BoxCollider targetCollider;
	[SerializeField] private UILabel targetLabel;
	[SerializeField] private Vector2 colliderMargin = new Vector2(8, 6);

	public bool SetCollider(string targetWord)
	{
		string targetText = targetLabel.text;

		if (string.IsNullOrEmpty(targetWord) || !targetText.Contains(targetWord))
		{
			// No match resets the collider to a unit box at the origin, while later failures leave
			// it unchanged.
			targetCollider.center = new Vector3(0, 0, 0);
			targetCollider.size = new Vector3(1, 1, 1);
			return false;
		}

		targetLabel.UpdateNGUIText();

		var verts = new BetterList<Vector3>();
		var indices = new BetterList<int>();

		// indices maps each printed glyph to its source character index, and verts holds two
		// points per glyph, read below as top-left and bottom-right.
		NGUIText.PrintExactCharacterPositions(targetText, verts, indices);


		var startIndex = targetText.IndexOf(targetWord);
		var endIndex = startIndex + targetWord.Length - 1;

		var SIndex = -1;
		// Source characters that print no glyph have no entry in indices, so the start moves
		// forward to the next printed character.
		while (SIndex < 0)
		{
			SIndex = indices.IndexOf(startIndex);

			startIndex++;
			if (startIndex >= targetText.Length)
			{
				return false;
			}
		}

		var EIndex = indices.IndexOf(endIndex);
		while (EIndex < 0)
		{
			EIndex = indices.IndexOf(endIndex);

			endIndex++;
			if (endIndex >= targetText.Length)
			{
				return false;
			}
		}

		var startX_topLeft = verts[SIndex * 2].x;
		var startY_topLeft = verts[SIndex * 2].y;
		var startY_bottomRight = verts[EIndex * 2].y;
		var endX_bottomRight = verts[EIndex * 2 + 1].x;
		var endY_bottomRight = verts[EIndex * 2 + 1].y;

		// Only matches that fall on a single printed line are accepted.
		if (startY_topLeft != startY_bottomRight)
		{
			return false;
		}

		targetCollider.size = new Vector3(endX_bottomRight - startX_topLeft + colliderMargin.x,
			 endY_bottomRight - startY_topLeft + colliderMargin.y, 0f);
		targetCollider.center = new Vector3((startX_topLeft + endX_bottomRight) / 2,
			(endY_bottomRight + startY_topLeft) / 2 + targetLabel.localSize.y / 2, 0);
		return true;
	}
}
