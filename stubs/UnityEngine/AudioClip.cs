// Stand-in for Unity's AudioClip: a named sound with its length read from the WAV header.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
