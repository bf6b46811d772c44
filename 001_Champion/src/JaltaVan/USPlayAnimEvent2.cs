using UnityEngine;

namespace JaltaVan
{
    /// <summary>A sequence event that plays a named animation on the affected object when it fires.</summary>
    [USequencerFriendlyName("Play Animation 2")]
    [USequencerEvent("Animation (Legacy)/Play Animation 2")]
    public class USPlayAnimEvent2 : USEventBase
    {
        public string animName;
        public float playbackSpeed = 1f;

        public override void FireEvent()
        {
            GameObject target = AffectedObject;
            Animation animation = target != null ? target.GetComponent<Animation>() : null;
            if (animation == null || string.IsNullOrEmpty(animName))
                return;
            animation.Play(animName);
        }

        public override void ProcessEvent(float runningTime) { }
    }
}
