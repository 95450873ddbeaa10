// Stand-in for Unity's SerializeField: marks a private field the loader sets (and Instantiate copies).
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute { }
}
