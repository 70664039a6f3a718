/*
 * Loads ScriptableObject settings from Resources by name and caches them in a dictionary that
 * every caller of the singleton shares, so a name reaches Resources.Load only until a load
 * succeeds. Start fetches the DebugService, so a failed lookup can only be logged after Start has
 * run.
 */
using System.Collections.Generic;
using UnityEngine;

using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;

namespace CYVANO.Common.Managers
{
    // Summary: Global singleton manager for handling settings
    public class ConfigManager : Singleton<ConfigManager>
    {
        DebugService debugService;
        // Loading settings can be slow, must cache.
        public Dictionary<string, ScriptableObject> configs = new Dictionary<string, ScriptableObject>();

        void Start()
        {
            debugService = Singleton<DebugService>.instance;
        }

        public ScriptableObject getConfig(string configName, bool deviceDependent)
        {
            ScriptableObject config;
            
            // Append device info?
            if (deviceDependent)
            {
                // The name gets a platform suffix: running in a Windows editor, "Audio" becomes
                // "AudioEditor", while on Android it becomes "AudioDevice".
                if (Application.platform.ToString().EndsWith("Editor"))
                    configName += "Editor";
                else
                    configName += "Device";
            }

            // Exists already as loaed?
            if (configs.ContainsKey(configName))
            {
                config = configs[configName];
            }
            else // Load from file
            {
                config = Resources.Load(configName) as ScriptableObject;

                // A failed load is not cached, so each later call for that name tries to load it
                // again and returns null again.
                if (config == null)
                    debugService.Log("Config file: '" + configName + "' does not exist");
                else
                    configs.Add(configName,config);
            }

            return config;
        }
    }
}
