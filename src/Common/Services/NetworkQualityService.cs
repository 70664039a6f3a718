using System;
using System.Collections;
using UnityEngine;
using CYVANO.API;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// Watches whether the game's server is reachable by asking its status every few seconds.
    /// onConnectivityChanged is raised with the first answer and with every change after it.
    /// </summary>
    public class NetworkQualityService : Singleton<NetworkQualityService>
    {
        public float probeInterval = 5f;

        public bool connected { get; private set; }

        public event EventHandler<bool> onConnectivityChanged;

        private bool probed;

        private void Start()
        {
            StartCoroutine(Probe());
        }

        private IEnumerator Probe()
        {
            while (true)
            {
                bool? reachable = null;
                StatusService.GetStatus()
                    .Then(status => { reachable = true; })
                    .Catch(e => { reachable = false; });

                yield return new WaitUntil(() => reachable.HasValue);

                if (!probed || reachable.Value != connected)
                {
                    probed = true;
                    connected = reachable.Value;
                    if (onConnectivityChanged != null) onConnectivityChanged(this, connected);
                }

                yield return new WaitForSeconds(probeInterval);
            }
        }
    }
}
