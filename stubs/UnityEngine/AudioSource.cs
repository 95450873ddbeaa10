// Stand-in for Unity's AudioSource: playing a clip writes "Sound: <clip name>" (the speaker's stand-in).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip c)
        {
            if (c != null) Player.Print("Sound: " + c.name);
        }

        public void Stop() { }
    }
}
