/*
 * Shows a sprite near a reference object and fades its alpha with distance, hiding it past
 * maxDistance. The check runs in LateUpdate, after the frame's Update moves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.MapSystem {

    public class DistanceHiding : MonoBehaviour {
        public System.Single maxDistance = 6;

        public SpriteRenderer spriteRenderer;
        public GameObject referenceObject;
        public System.Single maxDistanceFactor;

        public System.Single distance;
        public Vector4 color;

        private void Start() {
            this.spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            // This is computed once in Start. A later change to maxDistance still moves the hide
            // threshold but not the fade curve.
            this.maxDistanceFactor = 1 / this.maxDistance;
        }

        private void LateUpdate() {
            this.distance = Vector3.Distance(this.referenceObject.transform.position, this.transform.position);
            var factor = this.distance * this.maxDistanceFactor;

            // hide sprite if to far away
            if (this.distance > this.maxDistance && this.spriteRenderer.enabled) {
                this.spriteRenderer.enabled = false;
            } else if (this.distance <= this.maxDistance) {
                // else show with fading opacity
                this.spriteRenderer.enabled = true;

                // opacity is 1 - (distance / maxDistance)²
                var color = new Color(1, 1, 1, 1 - factor * factor);

                this.spriteRenderer.color = color;
                this.color = color;
            }
        }
    }
}
