/*
 * Declares a MonoBehaviour whose Update does nothing.
 */
namespace CYVANO.BeaconSystem
{
    using UnityEngine;

    public class BeaconModel : MonoBehaviour
    {
        private void Update()
        {
        }
    }
}
