/*
 * An empty component that only marks the energy bar's object.
 */
using UnityEngine;

namespace CYVANO.UI
{
    public class EnergyBar : MonoBehaviour
    {
    }
}
