/*
 * Sequencer event that, when a sequence is assigned, stops it, moves its timeline to the
 * serialized time, then calls an update with zero elapsed time, in that order; without a sequence
 * it does nothing.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Stop and Skip sequencer")]
	[USequencerEvent("Sequence/Stop And Skip")]
	[USequencerEventHideDuration]
	public class USStopAndSkipToTimeSequenceEvent : USEventBase
	{	
		[SerializeField]
		USSequencer sequence;
		[SerializeField]
		float timeToSkipTo;
		
		
		public USStopAndSkipToTimeSequenceEvent()
			: base()
		{}

		public override void FireEvent()
		{
			if( sequence )
			{
				sequence.Stop();
				sequence.SkipTimelineTo(timeToSkipTo);
				sequence.UpdateSequencer(0.0f);
			}
		}
		
		public override void ProcessEvent( float deltaTime )
		{}
	}
}
