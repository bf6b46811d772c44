/*
 * Tree-line style names, plus a style contract that gives a sprite name, a color and an integer
 * size.
 */
using UnityEngine;

namespace Champion.UI
{
	public enum eTreeLineStyle
	{
		Invalid,
		skill_tree_line_on,
		skill_tree_line_off,
		tournament_win_enabled,
		tournament_win_disabled
	}

	public interface ITreeLineStyle : IStyle
	{
		string SpriteName { get; }
		Color Color { get; }
		int Size { get; }
	}
}
