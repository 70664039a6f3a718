using UnityEngine;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// The game's log front-end, writing to the engine's log.
    /// </summary>
    public class DebugService : Singleton<DebugService>
    {
        public void Log(string message)
        {
            Debug.Log(message);
        }

        public void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
