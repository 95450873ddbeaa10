// Stand-in for Unity's UI Text: a label's string.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
    }
}
