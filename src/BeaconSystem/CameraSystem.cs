/*
 * Declares an internal MonoBehaviour whose Start and Update are empty.
 */
namespace CYVANO.BeaconSystem
{
    using UnityEngine;

    internal class CameraSystem : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
