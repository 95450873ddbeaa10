// Stand-in for Unity's Animator: SetTrigger animates nothing.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }
}
