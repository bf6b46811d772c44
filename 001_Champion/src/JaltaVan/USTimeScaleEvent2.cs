/*
 * Sets a shared sequence time scale from a curve, or from a fixed override, while the event runs.
 * It puts the scale back to 1 when the event ends, stops or is undone, or when the component is
 * disabled or destroyed. FireEvent notifies SkillSequenceTimeScaleManager before the first write,
 * and every reset path then calls OnEndEvent.
 */
using UnityEngine;

namespace JaltaVan {
	[USequencerFriendlyName("Time Scale")]
	[USequencerEvent("Custom/Time/Time Scale")]
	public class USTimeScaleEvent2 : USEventBase { 
		protected float timeScale {
			get { return TimeEx.sequenceTimeScale; }
			// A nonzero scaleValue overrides whatever is assigned, so the curve has no effect
			// while it is set.
			set {
                if (scaleValue != 0.0f)
                    TimeEx.sequenceTimeScale = scaleValue;
                else
				    TimeEx.sequenceTimeScale = value;
			}
		}

		public AnimationCurve scaleCurve = new AnimationCurve(
			new Keyframe(0f, 0f),
			new Keyframe(1f, 1f),
			new Keyframe(3f, 1f),
			new Keyframe(4f, 0f));

		public float scaleValue = 0.0f;

        public static readonly float MinTimeScale = 0;

        bool modified = false;

		public override void FireEvent()
		{
            SkillSequenceTimeScaleManager.OnTimeScalePreEvent(this);
			ProcessEvent(0f);
		}

        public override void ProcessEvent (float deltaTime)
		{
			// The curve is evaluated at the value passed in: 0 gives 0, 2 gives 1 and 4 gives 0.
			// Negative results are clamped to MinTimeScale.
			timeScale = Mathf.Max( MinTimeScale, scaleCurve.Evaluate(deltaTime));

            modified = true;
		}

		public override void EndEvent()
		{
            ResetTimeScale();

            SkillSequenceTimeScaleManager.OnEndEvent(this);
        }

        public override void StopEvent ()
		{
			UndoEvent();
		}

		public override void UndoEvent()
		{
            ResetTimeScale();

            SkillSequenceTimeScaleManager.OnEndEvent(this);
        }

        void ResetTimeScale()
        {
            // scaleValue must be cleared first, or the setter would write the old override instead
            // of 1.
            scaleValue = 0;
            timeScale = 1;
            modified = false;
        }

        void Awake()
        {
            Sequence.UpdateOnFixedUpdate = false;
        }

        void OnDisable()
        {
            // Skips the reset when EndEvent or UndoEvent has already cleared the flag, so
            // OnEndEvent is not sent twice.
            if (modified)
            {
                ResetTimeScale();

                SkillSequenceTimeScaleManager.OnEndEvent(this);
            }
        }

        void OnDestroy()
        {
            if (modified)
            {
                ResetTimeScale();

                SkillSequenceTimeScaleManager.OnEndEvent(this);
            }
        }

        void OnApplicationQuit()
        {
            // Clearing the flag makes the OnDisable and OnDestroy calls during shutdown skip the
            // reset.
            modified = false;
        }
    }
}
