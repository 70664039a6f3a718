/*
 * Animates a badge model that grows in from zero scale, spins slowly about its Y axis and shakes
 * when struck. Start caches its local pose and creates a sibling container for hit sprite
 * animations. Update then applies spin, shake and scale easing each frame, driven by the
 * shake_intensity and targetScale fields that Hit and Defeat set. Hit picks a sprite sheet and
 * sound from the energy type and accuracy. Defeat reuses the last hit's type for a final animation
 * while shrinking the model away.
 */
using UnityEngine;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Utilities;

namespace CYVANO.BattleSystem
{
    public class BadgeModel : MonoBehaviour
    {
        private Vector3 originPosition;
        private Quaternion originRotation;

        /// <summary>
        /// Shake intensity falls by this much per second, so from the 0.5 a hit sets it reaches
        /// zero after 1.25 seconds.
        /// </summary>
        public float shake_decay = 0.4f;
        public float shake_intensity;

        private GameObject hitContainer;
        private AssetManager assetManager;
        private float targetScale = 1.0f;

        void Start()
        {
            assetManager = Singleton<AssetManager>.instance;

            originPosition = transform.localPosition;
            originRotation = transform.localRotation;

            hitContainer = new GameObject();
            hitContainer.name = "Sprite animations";
            // The container sits beside the model under the same parent, just in front of it at z
            // minus 0.1, so it does not inherit the spin, shake or scale; for the same reason
            // OnDestroy has to remove it separately.
            hitContainer.transform.SetParent(transform.parent, false);
            hitContainer.transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z - 0.1f);
            hitContainer.transform.localScale = new Vector3(0.35f, 0.35f, 1f);
            Layers.SetRecursively(hitContainer, this.gameObject.layer);

            targetScale = 1.0f;
            // Scale starts at zero and Update eases it toward targetScale, so the model grows in.
            transform.localScale = new Vector3(0f, 0f, 0f);
        }

        float rotationAngle = 0f;

        EnergyType lastType;

        void Update()
        {
            rotationAngle += 25f * Time.deltaTime;
            // The origin pose is cached in Start, so each frame's offset replaces the last one
            // rather than accumulating.
            transform.localPosition = originPosition + Random.insideUnitSphere * (shake_intensity / 10f);
            transform.localRotation = new Quaternion(
                originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .2f,
                originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .2f) * Quaternion.Euler(0, rotationAngle, 0);

            shake_intensity = Mathf.Clamp(shake_intensity - (shake_decay * Time.deltaTime), 0f, 0.5f);
            // Each frame covers 10% of the remaining gap, so the easing speed depends on frame
            // rate.
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(targetScale, targetScale, targetScale), 0.1f);
        }

        void OnDestroy()
        {
            foreach (Transform child in hitContainer.transform)
            {
                Destroy(child.gameObject);
            }
            Destroy(hitContainer);
        }

        public void Hit(EnergyType type, float accuracy, int timeMs)
        {
            lastType = type;

            string prefix = string.Empty;

            switch (type)
            {
                case EnergyType.low:
                    prefix += "reactive_hit_";
                    break;
                case EnergyType.mid:
                    prefix += "transition_hit_";
                    break;
                case EnergyType.high:
                    prefix += "precious_hit_";
                    break;
            }

            Sound sound;
            // Accuracy splits into thirds: with mid energy and accuracy 0.5 the sheet name is
            // transition_hit_medium.
            if (accuracy < 0.33333334f)
            {
                prefix += "low";
                sound = Sounds.WEAPON_RELEASE_LOW;
            }
            else if (accuracy < 0.6666667f)
            {
                prefix += "medium";
                sound = Sounds.WEAPON_RELEASE_MED;
            }
            else
            {
                prefix += "critical";
                sound = Sounds.WEAPON_RELEASE_CRIT;
            }

            AudioManager.instance.PlayOneShot(sound);
            shake_intensity = 0.5f;

            var sprites = assetManager.GetSpriteSheet(Bundles.ASSETS2D, prefix);
            SpriteAnimation.Spawn(sprites, hitContainer.transform);
        }

        public void Defeat()
        {
            string prefix = string.Empty;

            // Uses the type recorded by the latest Hit.
            switch (lastType)
            {
                case EnergyType.low:
                    prefix += "reactive_hit_face";
                    break;
                case EnergyType.mid:
                    prefix += "transition_hit_face";
                    break;
                case EnergyType.high:
                    prefix += "precious_hit_face";
                    break;
            }
            
            AudioManager.instance.PlayOneShot(Sounds.TARGET_DIE);
            
            var sprites = assetManager.GetSpriteSheet(Bundles.ASSETS2D, prefix);
            var animation = SpriteAnimation.Spawn(sprites, hitContainer.transform, fps: 15);
            
            animation.GetComponent<SpriteRenderer>().sortingOrder = 10;
            // Setting targetScale to zero makes Update shrink the model out while the defeat
            // animation plays.
            targetScale = 0f;
        }
    }
}
