/*
 * Pulses the alpha of this object's sprite while the sprite is enabled, keeping the start colour's
 * RGB; objects named Charge start at a different phase from all others.
 */
using UnityEngine;

public class BattleButtons2Charge : MonoBehaviour {
    private SpriteRenderer sprite;
    private Color32 baseColor;
    private Color32 outColor;
    [SerializeField]
    private float state;
    public float shake_intensity = 0.2f;

    void Start() {
        sprite = GetComponent<SpriteRenderer>();
        baseColor = sprite.color;
        outColor = baseColor;

        if (name == "Charge") {
            state = 0; // bright
        } else {
            state = 0.25f; // dim
        }
    }

    // Update is called once per frame
    void Update() {
        if (sprite.enabled) {
            state = (state + Random.Range(0.3f, 0.6f) * Time.deltaTime) % 2;
            // Alpha stays between 0.25 and 1 of 255; state 0.5 gives |sin(π/2)| = 1, so 255.
            outColor.a = System.Convert.ToByte((0.25f + Mathf.Abs(Mathf.Sin(state * Mathf.PI) * 0.75f)) * 255);
            sprite.color = outColor;
        }
    }
}
