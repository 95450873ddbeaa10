// Stand-in for Unity's Animator: keeps the last trigger set; animates nothing.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) => lastTrigger = name;
    }
}
