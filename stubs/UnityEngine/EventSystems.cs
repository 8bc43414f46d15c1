// Stand-in for Unity's event system (UnityEngine.EventSystems): the selected object and the UI events.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
