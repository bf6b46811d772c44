// Stand-in for the engine's sound objects (UnityEngine.AudioSource, AudioListener, AudioClip). There is no sound
// here: a source remembers that it was told to play, and a clip of no length is done at once.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        // Playing lasts as long as the clip does, and a looping clip until stopped.
        private float endTime = -1f;
        public bool isPlaying { get { return endTime >= 0f && (loop || Time.time < endTime); } }
        public void Play() { endTime = Time.time + (clip != null ? clip.length : 0f); }
        public void Pause() { endTime = -1f; }
        public void Stop() { endTime = -1f; }
    }

    public sealed class AudioListener : Behaviour { }
}
