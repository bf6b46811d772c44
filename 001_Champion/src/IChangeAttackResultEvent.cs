/*
 * Event-system handler notified of an attack-result change, with a player flag.
 */
using UnityEngine.EventSystems;

public interface IChangeAttackResultEvent : IEventSystemHandler
{
	void OnChangeAttackResult(bool isPlayer);
} 
