/*
 * Sequencer event that stops the assigned sequence when fired, and does nothing if none is set or
 * on each frame.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("stop uSequence")]
	[USequencerEvent("Sequence/Stop uSequence")]
	[USequencerEventHideDuration]
	public class USStopSequenceEvent : USEventBase
	{	
		public USSequencer sequence;
		
		
		public USStopSequenceEvent()
			: base()
		{}

		public override void FireEvent()
		{
			if( sequence )
				sequence.Stop();
		}
		
		
		public override void ProcessEvent( float deltaTime )
		{}
	}
}
