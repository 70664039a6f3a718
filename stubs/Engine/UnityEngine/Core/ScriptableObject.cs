// Stand-in for the Unity engine: ScriptableObject (data assets; Awake and OnEnable on creation).

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal void Created()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }
    }
}
