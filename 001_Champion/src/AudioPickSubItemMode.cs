/*
 * Enumerates sub-item picking modes; Disabled is zero and the others number upward from one.
 */
using UnityEngine;

public enum AudioPickSubItemMode
{
	Disabled = 0,
	Random,
	RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously,
	StartLoopSequenceWithFirst,
	RandomNotSameTwiceOddsEvens,
}
