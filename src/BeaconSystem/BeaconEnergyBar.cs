/*
 * Renders three colour-coded energy bars sized as fractions of this element's width. The
 * bar-to-type pairing comes from SetEnergyOrder, and the fractions come from SetEnergyLevels,
 * matched by list position. Update reapplies color and eased width for every relation each frame,
 * so both setters can be called at any time after Start.
 */
namespace CYVANO.BeaconSystem
{
    using System.Collections.Generic;
    using CYVANO.API.Types;
    using UnityEngine;
    using UnityEngine.UI;

    public class BeaconEnergyBar : MonoBehaviour
    {
        public List<Image> energyBarImages = new();
        public List<RectTransform> energyBarRectTransforms = new();
        public List<EnergyBarRelation> energyBarRelations = new();
        public List<float> energyLevels = new();
        public RectTransform rectTransform;

        public Dictionary<string, Color32> energyBarColors = new()
        {
            { "low", new Color32(255, 120, 0, 255) },
            { "mid", new Color32(173, 243, 40, 255) },
            { "high", new Color32(40, 208, 233, 255) }
        };

        private void Start()
        {
            // Start needs three bar images. With fewer it logs and returns, which leaves
            // rectTransform unset and the cached transform list empty for UpdateBars.
            if (energyBarImages.Count < 3)
            {
                Debug.LogError("EnergyBar.cs :: Script is missing assignments for it's bars!");
                return;
            }

            rectTransform = GetComponent<RectTransform>();
            energyBarRectTransforms = new List<RectTransform>()
                {
                    energyBarImages[0].GetComponent<RectTransform>(),
                    energyBarImages[1].GetComponent<RectTransform>(),
                    energyBarImages[2].GetComponent<RectTransform>()
                };
        }

        private void Update()
        {
            UpdateBars();
        }

        private void UpdateBars()
        {
            for (int i = 0; i < energyBarRelations.Count; i++)
            {
                // The enum member's name is the key into energyBarColors, so a member with no
                // matching key has no color to look up.
                string typeName = System.Enum.GetName(typeof(EnergyType), energyBarRelations[i].type);
                int barIndex = energyBarRelations[i].index;
                // The level is read by relation position i, not by bar slot, so levels must be
                // passed in the same order as the types given to SetEnergyOrder.
                float level = energyLevels[i];

                energyBarImages[barIndex].color = energyBarColors[typeName];
                // The width moves a fifth of the gap each frame, so toward 100 from 0 it reaches
                // 20, then 36.
                float width = Mathf.Lerp(energyBarRectTransforms[barIndex].sizeDelta.x, Mathf.Round(rectTransform.rect.width * level), 0.2f);
                energyBarRectTransforms[barIndex].sizeDelta = new Vector2(width, energyBarRectTransforms[barIndex].sizeDelta.y);
            }
        }

        public void SetEnergyOrder(EnergyType[] types)
        {
            energyBarRelations.Clear();
            for (int i = 0; i < types.Length; i++)
            {
                // Relation i targets bar slot i, so the first type fills the first image's bar.
                energyBarRelations.Add(new EnergyBarRelation(types[i], i));
            }
        }

        public void SetEnergyLevels(float[] levels)
        {
            if (energyLevels == null)
            {
                energyLevels = new List<float>();
            }
            energyLevels.Clear();
            // Replaces the previous levels entirely; passing fewer levels than there are relations
            // leaves UpdateBars indexing past the list.
            energyLevels.AddRange(levels);
        }
    }
}
