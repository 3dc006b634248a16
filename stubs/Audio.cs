// Stand-in for Unity's audio: AudioClip and AudioSource. State only; the source says what it plays (Engine.Print).
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public bool LoadAudioData() => true;

        public bool UnloadAudioData() => true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            isPlaying = true;
            Say(clip);
        }

        public void Pause() => isPlaying = false;

        public void Stop() => isPlaying = false;

        // Plays over whatever is playing; isPlaying is about clip only.
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                Say(clip);
            }
        }

        private void Say(AudioClip played) =>
            Engine.Print("sound " + gameObject.name + ": " + played.name + " (volume " + volume.ToString("0.##", CultureInfo.InvariantCulture) + ")");
    }
}
