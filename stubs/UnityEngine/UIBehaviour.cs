// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): base of the UI components.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}
