/*
 * A MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace CYVANO
{
    public class GenuinePanel : MonoBehaviour
    {
    }
}
