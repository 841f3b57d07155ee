// Stand-in for UnityEngine's audio: clips have a length, sources only keep time; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, dopplerLevel = 1;
        public bool loop;
        bool playing;
        float endTime;

        /// <summary>
        /// Nothing is heard; playing just ends after the clip length divided by pitch.
        /// </summary>
        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy && (loop || Time.time < endTime);

        public void Play()
        {
            playing = clip != null && enabled && gameObject.activeInHierarchy;
            if (playing) endTime = Time.time + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
        }

        public void Stop() { playing = false; }

        void OnDisable() { playing = false; }
    }
}
