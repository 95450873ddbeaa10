// Stand-in for Unity's Animation: Play animates nothing.
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public bool Play() => true;
    }
}
