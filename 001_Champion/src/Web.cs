/*
 * Web view transition edges starting from None at 0, plus two screen orientations.
 */
using UnityEngine;


public enum UniWebViewTransitionEdge
{
	None,
	Top,
	Left,
	Bottom,
	Right,
}

public enum UniWebViewOrientation
{
	Portrait,
	LandScape
}
