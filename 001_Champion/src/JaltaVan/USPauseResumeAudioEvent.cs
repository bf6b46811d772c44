/*
 * Pauses or plays the affected object's AudioSource at the moment the event fires. The pause flag
 * chooses the action, and the call is skipped when there is no object or no AudioSource.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Pause Or Resume Audio")]
	[USequencerEvent("Audio/Pause Or Resume Audio")]
	[USequencerEventHideDuration]
	public class USPauseResumeAudioEvent : USEventBase
	{
		public override void FireEvent()
		{
			if (!base.AffectedObject)
			{
				return;
			}
			AudioSource component = base.AffectedObject.GetComponent<AudioSource>();
			if (!component)
			{
				return;
			}
			if (this.pause)
			{
				component.Pause();
			}
			if (!this.pause)
			{
				component.Play();
			}
		}

		public override void ProcessEvent(float deltaTime)
		{
			AudioSource component = base.AffectedObject.GetComponent<AudioSource>();
			if (!component)
			{
				return;
			}
			if (component.isPlaying)
			{
				return;
			}
		}

		/// <summary>
		/// True by default, so the event pauses unless cleared, in which case it calls Play
		/// instead.
		/// </summary>
		public bool pause = true;
	}
}
