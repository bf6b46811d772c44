/*
 * Two sequencer events drive the AudioController: one plays a sound or music track by ID when
 * fired, the other stops a sound, the music or everything with a fade. The play event can skip an
 * ID that is already playing, and when stopOnExit is set it stops its own sound on stop, undo or
 * destruction.
 */
using UnityEngine;

using JaltaVan;

[USequencerEvent("AudioToolkit/Play")]
[USequencerFriendlyName("Audio Play")]
public class USAudioToolkitPlay : USAudioToolkitBase 
{
	[HideInInspector]
	public eAudioToolkitType audioType = eAudioToolkitType.Audio;
	[HideInInspector]
	public string audioID;
	[HideInInspector]
	public bool skipOnPlaying;
	[HideInInspector]
	public bool stopOnExit;
	[HideInInspector]
	public float volume = 1.0f;
	[HideInInspector]
	public float fadeoutLength = -1.0f;
	
	public override void FireEvent()
	{
		// The duplicate check applies to both Audio and Music types.
		if (skipOnPlaying && AudioController.IsPlaying(audioID))
			return;
		
		// Any other type, such as All, plays nothing.
		switch (audioType) 
		{
			case eAudioToolkitType.Audio:
				AudioController.Play(audioID, volume, 0f, 0f);
				break;
			case eAudioToolkitType.Music:
				AudioController.PlayMusic(audioID, volume, 0f, 0f);
				break;
		}
	}
	
	public override void PauseEvent()
	{
		base.PauseEvent();
	}
	
	public override void ResumeEvent()
	{
		base.ResumeEvent();
	}
	
	public override void UndoEvent()
	{
		StopEvent();
	}
	
	public override void StopEvent()
	{
		// When IsLopping and IsPlaying are both true, stop requests are ignored, so the sound
		// keeps running.
		if (this.Sequence.IsLopping && this.Sequence.IsPlaying) {
			return;
		}
		StopAudio();
	}
	
	public override void ProcessEvent(float runningTime)
	{
	}
	
	/// <summary>
	/// Destruction also stops the sound, subject to stopOnExit.
	/// </summary>
	void OnDestroy()
	{		
		StopAudio();
	}
	
	void StopAudio()
	{
		if (stopOnExit)
			AudioController.Stop(audioID, fadeoutLength);
	}
}

[USequencerEvent("AudioToolkit/Stop")]
[USequencerFriendlyName("Audio Stop")]
public class USAudioToolkitStop : USAudioToolkitBase 
{
	[HideInInspector]
	public eAudioToolkitType audioType = eAudioToolkitType.Audio;
	[HideInInspector]
	public string audioID;
	[HideInInspector]
	public float fadeoutLength;
	
	public override void FireEvent()
	{
		switch (audioType) 
		{
			case eAudioToolkitType.Audio:
				AudioController.Stop(audioID, fadeoutLength);
				break;
			case eAudioToolkitType.Music:
				// Music is stopped without using audioID.
				AudioController.StopMusic(fadeoutLength);
				break;
			case eAudioToolkitType.All:
				AudioController.StopAll(fadeoutLength);
				break;
		}
	}
	
	public override void ProcessEvent(float runningTime){}
	
	public override void UndoEvent(){}
	
	public override void StopEvent(){}
}
