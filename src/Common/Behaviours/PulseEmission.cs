using UnityEngine;

namespace CYVANO.Common.Behaviours
{
    /// <summary>
    /// Scales emissive map lighting from a minimum to a maximum value.
    /// </summary>
    public class PulseEmission : MonoBehaviour
    {
        internal static readonly int EMISSION_COLOR = Shader.PropertyToID("_EmissionColor");

        public Material material;
        public Color baseColor;

        public float minEmissionScale = 1.0f;
        public float maxEmissionScale = 20.0f;
        public float frequency = 2.0f;

        void OnEnable()
        {
            if (material == null)
            {
                material = gameObject.GetComponent<Renderer>().material;
            }

            // A sibling named "Glow" overrides the inspector baseColor with its emission colour;
            // this needs a parent transform.
            Transform glowTransform = transform.parent.Find("Glow");
            if (glowTransform != null)
            {
                Renderer glowRenderer = glowTransform.GetComponent<Renderer>();
                if (glowRenderer != null)
                {
                    baseColor = glowRenderer.material.GetColor(EMISSION_COLOR);
                }
            }

            material.SetColor(EMISSION_COLOR, baseColor * maxEmissionScale);
        }

        void Update()
        {
            // PingPong runs 0..1/frequency and back, scaled to 0..1, so with the defaults
            // (frequency 2, 1..20) v swings between 1 and 20 over a one-second cycle.
            float v = minEmissionScale + Mathf.PingPong(Time.time, 1.0f / frequency) * frequency * (maxEmissionScale - minEmissionScale);
            material.SetColor(EMISSION_COLOR, baseColor * v);
        }

        void OnDisable()
        {
            // Emission goes black on disable, and the material is dropped so the next OnEnable
            // fetches it again.
            material.SetColor(EMISSION_COLOR, Color.black);
            material = null; 
        }
    }
}
