// Stand-in for Unity's Animation: counts its plays; animates nothing.
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public int playCount { get; private set; }
        public bool Play() { playCount++; return true; }
    }
}
