/*
 * Eases a vertical fill's height toward the given fraction of its container's height each frame.
 * It also tints the fill between a drained and a default color by the same level.
 */
namespace CYVANO.BattleSystem
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UserEnergyBar : MonoBehaviour
    {
        public Image energyBarFill;
        public RectTransform energyBarRectTransform;
        public RectTransform energyFillRectTransform;
        public float energyLevel;
        public Color32 defaultColor = new Color32(40, 208, 233, 255);
        public Color32 drainedColor = new Color32(255, 81, 52, 255);

        private void Start()
        {
        }

        private void Update()
        {
            UpdateBar();
        }

        private void UpdateBar()
        {
            float height = Mathf.Lerp(energyFillRectTransform.sizeDelta.y, Mathf.Round(energyBarRectTransform.rect.height * energyLevel), 0.2f);
            energyFillRectTransform.sizeDelta = new Vector2(energyFillRectTransform.sizeDelta.x, height);
            // Color32.Lerp clamps its factor, so the fill is fully drained-coloured at or below
            // level 0.25 and fully default at 0.5 or above; at 0.375 the factor is 0.5, halfway.
            energyBarFill.color = Color32.Lerp(drainedColor, defaultColor, (energyLevel - 0.25f) * 4);
        }

        public void SetEnergyLevel(float level)
        {
            energyLevel = level;
        }
    }
}
