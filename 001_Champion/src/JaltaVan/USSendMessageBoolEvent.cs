/*
 * Sequencer event that, in play mode only, sends the action message with a serialized bool to the
 * receiver; it skips the send when no receiver is set and does no per-frame work.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Send Message (Bool)")]
	[USequencerEvent("Signal/Send Message (Bool)")]
	[USequencerEventHideDuration]
	public class USSendMessageBoolEvent : USEventBase
	{
		public GameObject receiver;
		[SerializeField]
		bool valueToSend;
		public string action = "OnSignal";
	
	
		public USSendMessageBoolEvent()
		: base()
		{}
	
		public override void FireEvent()
		{
			if( !Application.isPlaying )
				return;
			
			if( receiver )
			{
				receiver.SendMessage(action, valueToSend);
			}
		}
		
		public override void ProcessEvent( float deltaTime )
		{}
	}
}
