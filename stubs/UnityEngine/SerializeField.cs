// Stand-in for Unity's SerializeField: marks a private field the loader sets (and Instantiate copies).
namespace UnityEngine
{
    public sealed class SerializeField : System.Attribute { }
}
