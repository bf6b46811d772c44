/*
 * Serial-task trigger that is already fired when it is constructed.
 */
using UnityEngine;

public class ImmediateTrigger : SerailTaskTrigger
{
	public ImmediateTrigger()
	{
		_isFired = true;
	}
}
