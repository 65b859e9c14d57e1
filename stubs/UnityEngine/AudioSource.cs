// Stand-in for UnityEngine's AudioSource (Unity engine): playing state only, no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public int priority = 128;
        bool playing;
        float playStart;

        // Audio runs on real time; pitch speeds the clip up or slows it down.
        public bool isPlaying
        {
            get
            {
                return playing && enabled && gameObject.activeInHierarchy && clip != null
                    && (loop || (Time.unscaledTime - playStart) * pitch < clip.length);
            }
        }

        public void Play()
        {
            playing = true;
            playStart = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
