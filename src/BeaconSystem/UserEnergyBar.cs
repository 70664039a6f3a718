/*
 * Drives a UI energy bar each frame: Update moves the fill height 20% of the way toward
 * energyLevel times the bar height, then tints the fill between drainedColor and defaultColor.
 * SetEnergyLevel only stores the target.
 */
using UnityEngine;

using CYVANO.Common;

namespace CYVANO.BeaconSystem
{
    public class UserEnergyBar : MonoBehaviour
    {
        public UnityEngine.UI.Image energyBarFill;
        public RectTransform energyBarRectTransform;
        public RectTransform energyFillRectTransform;
        public Color32 defaultColor = new Color32(40, 208, 233, 255);
        public Color32 drainedColor = new Color32(255, 81, 52, 255);

        public float energyLevel = 0f;
        void Start() { }

        void Update()
        {
            UpdateBar();
        }

        private void UpdateBar()
        {
            var newHeight = Mathf.Lerp(
                energyFillRectTransform.sizeDelta.y,
                Mathf.Round(energyBarRectTransform.rect.height * energyLevel),
                0.2f
            );
            energyFillRectTransform.sizeDelta = new Vector2(
                energyFillRectTransform.sizeDelta.x,
                newHeight
            );

            // Color32.Lerp clamps t to 0–1, so an energyLevel of 0.25 or less is fully
            // drainedColor, 0.5 or more is fully defaultColor, and 0.375 is halfway.
            energyBarFill.color = Color32.Lerp(drainedColor, defaultColor, (energyLevel - 0.25f) * 4f);
        }

        public void SetEnergyLevel(float level) {
            energyLevel = level;
        }
        
    }
}
