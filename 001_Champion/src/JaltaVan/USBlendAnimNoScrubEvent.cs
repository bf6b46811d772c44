/*
 * Blends a legacy animation clip into the affected object's Animation component as a sequencer
 * event. FireEvent sets the clip to play once on layer 1, ProcessEvent cross-fades to it on every
 * update, and StopEvent stops the object's animations. While the duration is negative, it is taken
 * from the clip's length.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Blend Animation No Scrub (Legacy)")]
	[USequencerEvent("Animation (Legacy)/Blend Animation No Scrub")]
	[USequencerEventHideDuration]
	public class USBlendAnimNoScrubEvent : USEventBase
	{
		public void Update()
		{
			// A negative Duration is replaced by the clip's length on each Update, so the event
			// spans the whole clip once it has been assigned.
			if (base.Duration < 0f)
			{
				base.Duration = this.blendedAnimation.length;
			}
		}

		public override void FireEvent()
		{
			Animation component = base.AffectedObject.GetComponent<Animation>();
			if (!component)
			{
				return;
			}
			component[this.blendedAnimation.name].wrapMode = WrapMode.Once;
			// Layer 1 sits above the default layer 0, so this clip takes weight ahead of clips on
			// layer 0 while it blends in.
			component[this.blendedAnimation.name].layer = 1;
		}

		public override void ProcessEvent(float deltaTime)
		{
			Animation component = base.AffectedObject.GetComponent<Animation>();
			if (!component)
			{
				return;
			}
			component.CrossFade(this.blendedAnimation.name);
		}

		public override void StopEvent()
		{
			if (!base.AffectedObject)
			{
				return;
			}
			Animation component = base.AffectedObject.GetComponent<Animation>();
			if (component)
			{
				// Stop with no arguments halts every animation on the component, not only the
				// blended clip.
				component.Stop();
			}
		}

		public AnimationClip blendedAnimation;
	}
}
