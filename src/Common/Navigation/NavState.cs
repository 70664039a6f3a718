using UnityEngine;

namespace CYVANO.Common.Navigation
{
    /// <summary>
    /// A page's look at one end of a transition.
    /// </summary>
    public class NavState
    {
        public float scale;
        public float fade;
        public Vector3 localPosition;
    }
}
