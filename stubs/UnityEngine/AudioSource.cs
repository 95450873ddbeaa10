// Stand-in for Unity's AudioSource: playing a clip writes "Sound: <clip name>" (the speaker's stand-in).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop, mute, playOnAwake = true;
        bool playing;
        float until;

        public bool isPlaying => playing && (loop || Time.realtimeSinceStartup < until);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            until = Time.realtimeSinceStartup + clip.length;
            Player.Print("Sound: " + clip.name);
        }

        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            if (c != null) Player.Print("Sound: " + c.name);
        }

        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }
}
