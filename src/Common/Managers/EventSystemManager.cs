/*
 * Adds a Unity EventSystem, and a StandaloneInputModule that turns keyboard, mouse and touch input
 * into UI events, to the manager's own GameObject when it awakes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using CYVANO.Common.Types;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;

namespace CYVANO.Common.Managers
{
    /// <summary>
    /// Handles unique instance of the EventSystem.
    /// </summary>
    public class EventSystemManager : Singleton<EventSystemManager>
    {
        public override void Awake()
        {
            base.Awake();
            gameObject.AddComponent<EventSystem>();
            gameObject.AddComponent<StandaloneInputModule>();			
        }
    }
}
