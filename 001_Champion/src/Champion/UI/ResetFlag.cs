/*
 * Bit flags for resets; Everything combines Click (1) and Show (2) into 3.
 */
using UnityEngine;

namespace Champion.UI
{
	[System.Flags]
	public enum ResetFlag
	{
		None = 0,
		Click = 1 << 0,
		Show = 1 << 1,

		Everything = Click | Show,
	}
}
