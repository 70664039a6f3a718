/*
 * Spins two cone targets in opposite directions and colors their shared material by how closely
 * their angles line up. Angles are kept in half-turns and wrapped into the range 0 up to 2, so 1
 * is half a turn. Update advances the angles, sets both rotations, then reads GetAccuracy to blend
 * the colors.
 */
using UnityEngine;

public class Reticle : MonoBehaviour
{
    public GameObject target1;
    public GameObject target2;
    public Material material;

    [Range(0.1f, 2f)] public float velocity1 = 0.5f;
    [Range(0.1f, 2f)] public float velocity2 = 1f;

    public float colorBlend = 0;
    public float accuracy = 0;

    public float angle1 = 0;
    public float angle2 = 1;

    private static Color32 nonAllignedColor = new Color32(191, 90, 0, 255);
    private static Color32 allignedColor = new Color32(173, 243, 40, 255);

    private static Color32 nonAllignedGlow = new Color32(127, 60, 0, 255);
    private static Color32 allignedGlow = new Color32(173, 243, 40, 255);

    private void Start()
    {
        material = target1.transform.Find("Cone").GetComponent<Renderer>().material;
        // Giving target2 the material instance taken from target1 makes both cones share one
        // material, so each SetColor call tints both.
        target2.transform.Find("Cone").GetComponent<Renderer>().material = material;
    }

    private void Update()
    {
        angle1 += velocity1 * Time.deltaTime;
        angle2 -= velocity2 * Time.deltaTime;

        // Wrapping by the floor of half the angle also handles negatives: -0.3 becomes 1.7, and
        // 2.4 becomes 0.4.
        angle1 = angle1 - Mathf.Floor(angle1 * 0.5f) * 2;
        angle2 = angle2 - Mathf.Floor(angle2 * 0.5f) * 2;

        // Multiplying by PI and Rad2Deg turns half-turns into degrees, so 0.5 becomes 90.
        target1.transform.localRotation = Quaternion.Euler(0f, 0f, (Mathf.Rad2Deg) * (angle1 * Mathf.PI));
        target2.transform.localRotation = Quaternion.Euler(0f, 0f, (Mathf.Rad2Deg) * (angle2 * Mathf.PI));

        if (material != null)
        {
            accuracy = GetAccuracy();
            // The color stays fully non-aligned up to 0.8 accuracy and then ramps linearly to
            // aligned at 1; an accuracy of 0.9 gives a blend of 0.5.
            colorBlend = accuracy <= 0.8f ? 0f : ((accuracy - 0.8f) * 5f);

            material.SetColor("_Color", Color32.Lerp(nonAllignedColor, allignedColor, colorBlend));
            material.SetColor("_EmissionColor", Color32.Lerp(nonAllignedGlow, allignedGlow, colorBlend));
        }
    }

    public float GetAccuracy()
    {
        float diff = angle1 - angle2;
        diff = diff > 0 ? diff : -diff;
        // The shorter way round the circle is used: angles 0.1 and 1.9 differ by 1.8 directly but
        // 0.2 around, giving accuracy 0.8.
        return 1 - Mathf.Min(diff, 2 - diff);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
