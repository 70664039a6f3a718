/*
 * Makes sure the shared EventSystemManager singleton exists when this panel wakes.
 */
namespace CYVANO.BeaconSystem
{
    using CYVANO.Common.DesignPatterns;
    using CYVANO.Common.Managers;
    using UnityEngine;

    public class BeaconPanelCtrl : MonoBehaviour
    {
        private void Awake()
        {
            Singleton<EventSystemManager>.CreateInstance();
        }
    }
}
