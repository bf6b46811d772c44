/*
 * Sequencer event that, in play mode only, sends the action message with a serialized float to the
 * receiver.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Send Message (Float)")]
	[USequencerEvent("Signal/Send Message (Float)")]
	[USequencerEventHideDuration]
	public class USSendMessageFloatEvent : USEventBase
	{
		public GameObject receiver;
		[SerializeField]
		float valueToSend;
		/// <summary>
		/// Defaults to OnSignal; SendMessage calls the method of that name on every script on the
		/// receiver.
		/// </summary>
		public string action = "OnSignal";
	
	
		public USSendMessageFloatEvent()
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
