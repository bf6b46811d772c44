/*
 * Distinguishes two sub-item kinds: Clip is zero and Item is one.
 */
using UnityEngine;

public enum AudioSubItemType
{
	Clip = 0,
	Item,
}
