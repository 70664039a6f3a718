/*
 * Shows shots as a row of images, all set inactive at start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.BattleSystem.Bootcamp {
    public class ShotsIndicator : MonoBehaviour {
        public List<Image> shots = new List<Image>();
        public Sprite inactiveSprite;
        public Sprite activeSprite;

        private void Start() {
            for(int i = 0; i < shots.Count; i++) {
                shots[i].sprite = inactiveSprite;
            }
        }

        public void SetShotsActive(int count) {
            Debug.Log("Shots active: " + count);
            // Marks the first count images active, capped at the list size: a count of 3 out of 5
            // lights indices 0 to 2, and 7 lights all 5. Zero or a negative count changes nothing,
            // and no image is ever switched back off.
            for(int i = 0; i < count; i++) {
                if(i < shots.Count) {
                    shots[i].sprite = activeSprite;
                }
            }
        }
    }
}
