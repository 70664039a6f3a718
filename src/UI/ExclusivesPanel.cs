/*
 * Limits the inherited BadgesPanel to the "exclusive" badge category by setting badgeCategories in
 * Awake.
 */
using CYVANO.Common.Managers;

using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    public class ExclusivesPanel : BadgesPanel
    {
        void Awake()
        {
            badgeCategories = new string[] { "exclusive" };   
        }
    }
}
