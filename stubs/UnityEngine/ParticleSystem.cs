// Stand-in for Unity's ParticleSystem: Play draws nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
    }
}
