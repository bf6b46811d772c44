// Stand-in for the base class of the glue events between the sequencer and the audio toolkit
// (001_Champion/src/USequencerLinkToAudioToolkit.cs derives USAudioToolkitPlay/Stop from it).
using JaltaVan;

public abstract class USAudioToolkitBase : USEventBase
{
}
