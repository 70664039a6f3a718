using UnityEngine;

namespace CYVANO.Common.Utilities
{
    public static class Layers
    {
        /// <summary>
        /// Puts the object and everything below it on the layer.
        /// </summary>
        public static void SetRecursively(GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                SetRecursively(child.gameObject, layer);
            }
        }
    }
}
