/*
 * Lays out child transforms in a grid like its base class, with options to mirror the axes,
 * reverse the item order, and align an unfilled last line using a separate pivot. ResetPosition
 * temporarily negates the cell sizes to flip, places each item, then restores the sizes.
 * Afterwards it can scale the whole grid from a table keyed by item count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UIGridAdvanced: UIGrid
{
	[SerializeField]
	bool flipX;

	[SerializeField]
	bool flipY;

	[SerializeField]
	bool reverseDatas;

	[SerializeField]
	bool applyScale;

	[SerializeField]
	ScaleInfo[] scaleList;

	/// <summary>
	/// Pivot that aligns only a partially filled last line within the full grid width or height.
	/// </summary>
	[SerializeField]
	UIWidget.Pivot lastPivot = UIWidget.Pivot.Left;

	private void SetRect(ref Rect rect)
	{
		if (rect.height < 0)
		{
			rect.y += rect.height;
			rect.height *= -1;
		}

		if (rect.width < 0)
		{
			rect.x -= rect.width;
			rect.width *= -1;
		}
	}

	protected override void ResetPosition(List<Transform> list)
	{
		Validate();
		int count = list.Count;
		// Validate has just forced maxPerLine to at least 1, so this division is defined.
		int lineCount = Mathf.CeilToInt((float)count / maxPerLine);
		int c = 0;
		int r = 0;
		float paddingX = 0;
		// The negated sizes shift every placement below and are undone after the loop.
		if (flipX)
		{
			cellWidth *= -1;
		}
		if (flipY)
		{
			cellHeight *= -1;
		}
		float total_width = ((arrangement == UIGrid.Arrangement.Horizontal)? (maxPerLine - 1): (lineCount - 1)) * cellWidth;
		float total_height = ((arrangement == UIGrid.Arrangement.Horizontal)? (lineCount - 1): (maxPerLine - 1)) * cellHeight;
		bool isLastLineFilled = count%maxPerLine == 0;
		Vector3 turnOf = GetPivotOffset(lastPivot);
		Vector3 currentOffset = GetPivotOffset(pivot);
		// The whole block is moved so that the grid's own pivot sits at the origin.
		Vector3 totalOffset = new Vector3(total_width * currentOffset.x, -total_height * currentOffset.y);
		if (reverseDatas)
		{
			list.Reverse();
		}


		if (!isLastLineFilled)
		{
			// Worked case: 7 items, 3 per line and a Center lastPivot give remainder 1, paddingX =
			// 0.5 * cellWidth, and a shift of one cell that centres the lone item.
			int remainder = count - (lineCount - 1) * maxPerLine;
			if (arrangement == UIGrid.Arrangement.Horizontal)
			{
				float i = Mathf.Lerp(0, total_width, -turnOf.x);
				paddingX = i + (turnOf.x * remainder * cellWidth);
			}
			else
			{
				float i = Mathf.Lerp(0, total_height, -turnOf.y);
				paddingX = i + (turnOf.y * remainder * cellHeight);
			}
		}

		for (int i = 0; i < count; ++i)
		{
			float z = list[i].localPosition.z;
			Vector3 v = list[i].localPosition;
			int line = i / maxPerLine;
			bool lastLineOffset = !isLastLineFilled && line == lineCount - 1;
			if (arrangement == UIGrid.Arrangement.CellSnap)
			{
				if (cellWidth > 0f)
				{
					v.x = Mathf.Round(v.x / cellWidth) * cellWidth;
				}
				if (cellHeight > 0f)
				{
					v.y = Mathf.Round(v.y / cellHeight) * cellHeight;
				}
			}
			else
			{
				v = (arrangement == UIGrid.Arrangement.Horizontal ? new Vector3(cellWidth * c, -cellHeight * r, z) : new Vector3(cellWidth * r, -cellHeight * c, z));
				if (lastLineOffset)
				{
					v += (arrangement == UIGrid.Arrangement.Horizontal ? new Vector3(cellWidth * Mathf.Abs(turnOf.x) + paddingX, 0f) : new Vector3(0f, -cellHeight * Mathf.Abs(turnOf.y) - paddingX));
				}
			}
			list[i].localPosition = v + totalOffset;

			// The maxPerLine check guards the wrap, though Validate has already made it at least
			// 1.
			if (++c >= maxPerLine && maxPerLine > 0)
			{
				c = 0;
				r++;
			}
		}
		if (flipX)
		{
			cellWidth *= -1;
		}
		if (flipY)
		{
			cellHeight *= -1;
		}

		// Takes the last matching entry in array order, not the largest index. With entries {0: 1}
		// then {5: 0.8} and 7 items, the scale is 0.8.
		if (applyScale && scaleList.Length > 0 && scaleList.Any(t => t.index <= count))
		{
			var scaleConfig = scaleList.Last(t => t.index <= count);
			float scale = scaleConfig.scale;
			transform.localScale = new Vector3(scale, scale, 1);
		}
	}

	void Validate()
	{
		if (maxPerLine <= 0)
		{
			maxPerLine = 1;
		}
	}

	/// <summary>
	/// Gives the fraction of the extent to shift on each axis; pivots without a case, such as
	/// TopLeft, give zero.
	/// </summary>
	Vector3 GetPivotOffset(UIWidget.Pivot _pivot)
	{
		Vector3 offset = Vector3.zero;
		switch (_pivot)
		{
			case UIWidget.Pivot.Top:			offset.x = -0.5f; offset.y = 0f;	break;
			case UIWidget.Pivot.TopRight:		offset.x = -1f; offset.y = 0f;	break;

			case UIWidget.Pivot.Center:			offset.x = -0.5f; offset.y = -0.5f;	break;
			case UIWidget.Pivot.Left:			offset.x = 0f; offset.y = -0.5f;	break;
			case UIWidget.Pivot.Right:			offset.x = -1f; offset.y = -0.5f;	break;

			case UIWidget.Pivot.BottomLeft:		offset.x = 0f; offset.y = -1f; break;
			case UIWidget.Pivot.Bottom:			offset.x = -0.5f; offset.y = -1f;	break;
			case UIWidget.Pivot.BottomRight:	offset.x = -1f; offset.y = -1f;	break;
		}

		return offset;
	}
	[Serializable]
	public class ScaleInfo
	{
		public int index;
		public float scale;
	}
}
