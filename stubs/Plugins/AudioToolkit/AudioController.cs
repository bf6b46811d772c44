// Stand-in for the audio toolkit library (global namespace): AudioController (static play/stop by audio ID, music
// and ambience), AudioObject (a playing sound), AudioSubItem and SingletonMonoBehaviour<T>.
// No sound is made. It keeps the state: which audio IDs are playing (until stopped), the current music and ambience,
// the global volume and whether music is on. There are no clips, so a sound's length is unknown: a sound plays until
// it is stopped and music has no end.
using System.Collections.Generic;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    // The scene's instance; when there is none, one is made on a new object.
    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return instance;
        }
    }

    public static bool DoesInstanceExist()
    {
        if (instance == null) instance = FindObjectOfType<T>();
        return instance != null;
    }
}

public class AudioSubItem
{
    public AudioClip Clip;
}

public class AudioObject
{
    public string audioID;
    public AudioSubItem subItem;
    public float volume = 1f;
    public Transform parent;

    // No clip, so the end never comes.
    public float timeUntilEnd { get { return float.MaxValue; } }
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    private static readonly Dictionary<string, AudioObject> playing = new Dictionary<string, AudioObject>();
    private static AudioObject music, ambience;
    private static float globalVolume = 1f;

    public bool musicEnabled = true;

    public static AudioObject Play(string audioID) { return Play(audioID, null, 1f, 0f); }

    public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
    {
        return Play(audioID, null, volume, delay);
    }

    public static AudioObject Play(string audioID, Transform parentObj, float volume = 1f, float delay = 0f)
    {
        if (string.IsNullOrEmpty(audioID)) return null;
        AudioObject a = new AudioObject { audioID = audioID, volume = volume, parent = parentObj };
        playing[audioID] = a;
        return a;
    }

    public static bool Stop(string audioID, float fadeOutLength = -1f)
    {
        if (audioID == null) return false;
        if (music != null && music.audioID == audioID) music = null;
        if (ambience != null && ambience.audioID == audioID) ambience = null;
        return playing.Remove(audioID);
    }

    public static bool IsPlaying(string audioID)
    {
        return audioID != null && playing.ContainsKey(audioID);
    }

    public static void StopAll(float fadeOutLength = -1f)
    {
        playing.Clear();
        music = null;
        ambience = null;
    }

    public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        if (music != null) playing.Remove(music.audioID);
        music = Play(audioID, volume, delay, startTime);
        return music;
    }

    public static bool StopMusic(float fadeOutLength = -1f)
    {
        return music != null && Stop(music.audioID, fadeOutLength);
    }

    public static AudioObject GetCurrentMusic() { return music; }

    public static AudioObject PlayAmbienceSound(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        if (ambience != null) playing.Remove(ambience.audioID);
        ambience = Play(audioID, volume, delay, startTime);
        return ambience;
    }

    public static bool StopAmbienceSound(float fadeOutLength = -1f)
    {
        return ambience != null && Stop(ambience.audioID, fadeOutLength);
    }

    public static void SetGlobalVolume(float volume) { globalVolume = Mathf.Clamp01(volume); }

    public static float GetGlobalVolume() { return globalVolume; }

    public static AudioListener GetCurrentAudioListener() { return FindObjectOfType<AudioListener>(); }
}
