/*
 * Holds a single and a multi sequencer set in the inspector and exposes both read-only.
 */
using UnityEngine;
using JaltaVan;

public class SequenceInfo : MonoBehaviour
{
    [SerializeField] USSequencer singleSequence;
    [SerializeField] USSequencer multiSequence;

    public USSequencer GetSingleSequence 
    {
        get { return singleSequence; }
    }

    public USSequencer GetMulitSequence 
    {
        get { return multiSequence; }
    }
}
