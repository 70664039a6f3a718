/*
 * Makes the practice target react to hits. Hit lights tier indicators by accuracy, sets the shake,
 * plays a release sound and spawns a hit sprite animation, and ResetTarget clears the indicators
 * half a second later. Update applies the decaying shake to the pivot every frame.
 */
using CYVANO.Common.Audio;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Utilities;
using UnityEngine;

namespace CYVANO.BattleSystem.Bootcamp {
    public class TargetModel : MonoBehaviour {
        private AssetManager assetManager;
        private Vector3 originPosition;
        private Quaternion originRotation;
        public float shake_intensity;
        public float shake_decay = 0.025f;
        private GameObject hitContainer;
        public GameObject minHitOn;
        public GameObject medHitOn;
        public GameObject maxHitOn;
        public GameObject pivot;

        private void Start() {
            assetManager = AssetManager.instance;
            this.ResetTarget();
            // The animation container sits beside the target, under the same parent and on the
            // same layer.
            this.hitContainer = new GameObject();
            this.hitContainer.name = "Sprite animations";
            this.hitContainer.transform.SetParent(transform.parent, false);
            this.hitContainer.transform.localPosition = new Vector3(0, 1.25f, this.transform.position.z - 0.1f);
            Layers.SetRecursively(this.hitContainer, this.gameObject.layer);
            // The origin is captured once here. Update rebuilds the pivot from it every frame,
            // even at zero intensity, so any other movement of the pivot gets overwritten.
            this.originPosition = this.pivot.transform.position;
            this.originRotation = this.pivot.transform.rotation;
        }

        private void Update() {
            this.pivot.transform.position = this.originPosition + Random.insideUnitSphere * (this.shake_intensity / 10);
            this.pivot.transform.rotation = new Quaternion(
                originRotation.x + Random.Range(-this.shake_intensity, this.shake_intensity) * .2f,
                originRotation.y + Random.Range(-this.shake_intensity, this.shake_intensity) * .2f,
                originRotation.z + Random.Range(-this.shake_intensity, this.shake_intensity) * .2f,
                originRotation.w + Random.Range(-this.shake_intensity, this.shake_intensity) * .2f
            );
            // Intensity falls by shake_decay each frame and stays between 0 and 0.25. Starting
            // from Hit's 0.25 with the default decay of 0.025, it reaches zero after 10 frames. At
            // 0.25, the position jitter is at most 0.025 and each rotation component moves by at
            // most 0.05.
            this.shake_intensity = Mathf.Clamp(this.shake_intensity - this.shake_decay, 0f, 0.25f);
        }

        public void Hit(float accuracy) {
            this.shake_intensity = 0.25f;
            string animSpriteSheetKey = "hit_";

            Sound releaseSound;
            // The thresholds are thirds: under 1/3 is low, under 2/3 is medium, and anything else
            // is critical. Each tier also lights the indicators of the tiers below it.
            if(accuracy < 1f / 3f) {
                this.minHitOn.SetActive(true);
                animSpriteSheetKey += "low";
                releaseSound = Sounds.WEAPON_RELEASE_LOW;
            } else if(accuracy < 2f / 3f) {
                this.minHitOn.SetActive(true);
                this.medHitOn.SetActive(true);
                animSpriteSheetKey += "medium";
                releaseSound = Sounds.WEAPON_RELEASE_MED;
            } else {
                this.minHitOn.SetActive(true);
                this.medHitOn.SetActive(true);
                this.maxHitOn.SetActive(true);
                animSpriteSheetKey += "critical";
                releaseSound = Sounds.WEAPON_RELEASE_CRIT;
            }
            
            // Each hit schedules its own reset, so the reset from an earlier hit also clears
            // indicators lit by a later hit.
            this.Invoke("ResetTarget", 0.5f);

            AudioManager.instance.PlayOneShot(releaseSound);

            // The key is hit_low, hit_medium or hit_critical, and it picks the sprite sheet from
            // the 2D assets bundle.
            Sprite[] spriteSheet = this.assetManager.GetSpriteSheet(Bundles.ASSETS2D, animSpriteSheetKey);
            SpriteAnimation hitAnim = SpriteAnimation.Spawn(spriteSheet, hitContainer.transform, 30, true, false, true);
            hitAnim.GetComponent<SpriteRenderer>().sortingOrder = 6;
        }

        private void ResetTarget() {
            this.minHitOn.SetActive(false);
            this.medHitOn.SetActive(false);
            this.maxHitOn.SetActive(false);
        }
    }
}
