/*
 * Sequencer event that, in play mode only, sends the action message with no argument to the
 * receiver, skipping when none is set; ProcessEvent does nothing.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Send Message")]
	[USequencerEvent("Signal/Send Message")]
	[USequencerEventHideDuration]
	public class USSendMessageEvent : USEventBase
	{
		public GameObject receiver;
		public string action = "OnSignal";
	
	
		public USSendMessageEvent()
		: base()
		{}
	
		public override void FireEvent()
		{
			if( !Application.isPlaying )
				return;
				
			if( receiver )
			{
				receiver.SendMessage(action);
			}
		}
		
		public override void ProcessEvent( float deltaTime )
		{}
	}
}
