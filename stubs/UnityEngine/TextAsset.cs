// Stand-in for Unity's TextAsset: a text file from Resources.
namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
