/*
 * Shows one system message: the text goes to a label and both timings go into float variables of
 * the PlayMaker FSM. Awake caches those variables, so SetMessageData only sets timings after Awake
 * and skips them if no FSM is assigned.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class UISystemMessageItem : MonoBehaviour {

	[SerializeField] PlayMakerFSM _fsm;
	[SerializeField] UILabel _message;

	public System.Action _onMessageDestroy;

	FsmFloat _expire_secs;
	FsmFloat _lastexpire_secs;
	void Awake()
	{
		if( _fsm != null )
		{
			_expire_secs = _fsm.FsmVariables.GetFsmFloat( "expire_secs" );
			_lastexpire_secs = _fsm.FsmVariables.GetFsmFloat ( "lastexpire_secs" );
		}
	}

	public bool IsLastMessage{get;set;}

	/// <summary>
	/// Asks the shared SystemMessageManager's count, not this item.
	/// </summary>
	public bool IsExistMessage
	{ get{ return MonoSingleton<SystemMessageManager>.instance.messageCount > 0; } }

	public void nextMessage()
	{
		// Cleared before the FSM gets "NextMessage".
		IsLastMessage = false;
		if( _fsm != null)
		{
			_fsm.SendEvent( "NextMessage" );
		}
		
	}

	public void SetMessageData(string message, float expire_secs, float last_secs)
	{
		if( _message != null )
			_message.text = message;

		if( _expire_secs != null )
			_expire_secs.Value = expire_secs;

		if (_lastexpire_secs != null)
			_lastexpire_secs.Value = last_secs;
	}

	public void OnDestroyMessage()
	{
		if ( _onMessageDestroy != null)
			_onMessageDestroy();
	}

	public void OnLastMessage()
	{
		if (_lastexpire_secs != null)
			IsLastMessage = _lastexpire_secs.Value > 0;
	}
}
