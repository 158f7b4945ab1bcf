// Stand-in for UnityEngine.AudioSource: no sound is heard; it keeps its clip, volume and pitch, and plays
// for the clip's length (or until stopped when it loops).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        bool playing;
        float startedAt;

        public bool isPlaying
        {
            get { return playing && (loop || clip == null || Time.unscaledTime - startedAt < clip.length); }
        }

        public void Play() { playing = true; startedAt = Time.unscaledTime; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }
}
