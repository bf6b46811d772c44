// Stand-in for the sequencer library's event attributes (namespace JaltaVan): they name an event type for the
// sequencer's editor menus, which do not exist here, so they only hold their text.
using System;

namespace JaltaVan
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class USequencerFriendlyNameAttribute : Attribute
    {
        public USequencerFriendlyNameAttribute(string friendlyName) { FriendlyName = friendlyName; }
        public string FriendlyName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class USequencerEventAttribute : Attribute
    {
        public USequencerEventAttribute(string eventPath) { EventPath = eventPath; }
        public string EventPath { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class USequencerEventHideDurationAttribute : Attribute { }
}
