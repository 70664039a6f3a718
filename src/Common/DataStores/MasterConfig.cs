using UnityEngine;

namespace CYVANO.Common.DataStores
{
    /// <summary>
    /// The game's own settings, loaded by ConfigManager from Resources/MasterConfigEditor or
    /// MasterConfigDevice.
    /// </summary>
    public class MasterConfig : ScriptableObject
    {
        public bool skipAuthentication;
        public bool clearTokenAtStartup;
        public bool fakeStore;
        public bool clearTutorialState;
        public bool forceBootcamp;
        public bool forceChoosePath;
        public bool debugMode;
        public int mapGridSize = 5;
        public float mapCameraZoomSpeed = 0.01f;
    }
}
