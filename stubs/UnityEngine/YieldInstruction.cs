// Stand-in for Unity's YieldInstruction: base of what a coroutine can wait for.
namespace UnityEngine
{
    public class YieldInstruction { }
}
