/*
 * Sequencer event that jumps a target sequence's timeline either to its end or to a chosen time,
 * and does nothing without a sequence.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Skip uSequence")]
	[USequencerEvent("Sequence/Skip uSequence")]
	[USequencerEventHideDuration]
	public class USSkipSequenceEvent : USEventBase
	{	
		public USSequencer sequence;
		public bool skipToEnd = true;
		public float skipToTime = -1.0f;
		
		
		public USSkipSequenceEvent()
			: base()
		{}

		public override void FireEvent()
		{
			if( !sequence )
				return;
			
			// With skipToEnd off, times below zero or past Duration are ignored, so the default of
			// -1 skips nothing.
			if( !skipToEnd && (skipToTime < 0.0f || skipToTime > sequence.Duration) )
				return;
				
			if( skipToEnd )
			{
				sequence.SkipTimelineTo(sequence.Duration);
			}
			else
			{
				sequence.SkipTimelineTo(skipToTime);
			}
				
		}
		
		
		public override void ProcessEvent( float deltaTime )
		{}
	}
}
