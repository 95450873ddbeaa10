// Stand-in for Unity's UI Outline: an effect that can be switched off; draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Outline : UIBehaviour { }
}
