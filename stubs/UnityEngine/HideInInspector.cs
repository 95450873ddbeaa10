// Stand-in for Unity's HideInInspector: an inspector hint; no effect here.
namespace UnityEngine
{
    public sealed class HideInInspector : System.Attribute { }
}
