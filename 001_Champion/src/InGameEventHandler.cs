/*
 * Event-system handler for enabling or disabling attack and weaving on a given Character.
 */
using UnityEngine.EventSystems;

public interface InGameEventHandler : IEventSystemHandler
{	
	void OnDisableAttack( Character target );
	void OnEnableAttack( Character target );
	void OnDisableWeaving( Character target );
	void OnEnableWeaving( Character target );
}
