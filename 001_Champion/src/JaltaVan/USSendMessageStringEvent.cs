/*
 * Sequencer event that, in play mode only, sends the action message with a serialized string to
 * the receiver.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Send Message (String)")]
	[USequencerEvent("Signal/Send Message (String)")]
	[USequencerEventHideDuration]
	public class USSendMessageStringEvent : USEventBase
	{
		public GameObject receiver;
		[SerializeField]
		string valueToSend;
		public string action = "OnSignal";
	
	
		public USSendMessageStringEvent()
			: base()
		{}
	
		public override void FireEvent()
		{
			if( !Application.isPlaying )
				return;
				
			// Unity's implicit bool on GameObject is false for null or destroyed objects, so
			// either case skips the send.
			if( receiver )
			{
				receiver.SendMessage(action, valueToSend);
			}
		}
		
		public override void ProcessEvent( float deltaTime )
		{}
	}
}
