// Stand-in for the sequencer library's "sample animation" event (namespace JaltaVan): when fired it plays the named
// animation clip on the affected object's Animation component.
using UnityEngine;

namespace JaltaVan
{
    public class USSampleAnimEvent : USEventBase
    {
        public string animName;

        public void SetAnimName(string name) { animName = name; }

        public override void FireEvent()
        {
            GameObject target = AffectedObject;
            Animation animation = target != null ? target.GetComponent<Animation>() : null;
            if (animation != null && !string.IsNullOrEmpty(animName)) animation.Play(animName);
        }

        public override void ProcessEvent(float runningTime) { }
    }
}
