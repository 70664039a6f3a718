// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): the current event
// system and its input module. Pointer events come from the host (tap/hold), not from raycasts.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            if (current == null) current = this;
        }

        private void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    public class StandaloneInputModule : UIBehaviour
    {
    }
}
