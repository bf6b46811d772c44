/*
 * Sequencer event that, in play mode only, sends the action message with a serialized int to the
 * receiver.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Send Message (Int)")]
	[USequencerEvent("Signal/Send Message (Int)")]
	[USequencerEventHideDuration]
	public class USSendMessageIntEvent : USEventBase
	{
		public GameObject receiver;
		[SerializeField]
		int valueToSend;
		public string action = "OnSignal";
	
	
		public USSendMessageIntEvent()
			: base()
		{}
	
		public override void FireEvent()
		{
			// Outside play mode the event returns before anything is sent.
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
