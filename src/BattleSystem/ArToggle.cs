/*
 * Flips isOn on each button click and, every frame, eases the handle and the state text toward the
 * look of the current state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.BattleSystem {
	public class ArToggle : MonoBehaviour {
		public Button button;
		public Image handle;
		public Text stateText;
		public bool isOn;
		private RectTransform rectTransform;
		
		private void Start() {
			// rectTransform is the handle's transform, not this toggle's.
			rectTransform = handle.GetComponent<RectTransform>();
			button.onClick.AddListener(() => {
				isOn = !isOn;
			});
		}

		private void Update() {
			float target = 0f;
			if(isOn) {
				// The target puts the handle's edge against the toggle's edge. Lerp(target,
				// current, 0.2) keeps 20% of the current value, so each frame closes 80% of the
				// gap, and the colors ease the same way.
				target = -rectTransform.rect.width / 2 + GetComponent<RectTransform>().rect.width / 2;
				rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(target, rectTransform.anchoredPosition.x, 0.2f), 0);
				stateText.color = Color32.Lerp(new Color32(40, 208, 233, 255), stateText.color, 0.2f);
			} else {
				target = -rectTransform.rect.width / 2 - GetComponent<RectTransform>().rect.width / 2;
				rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(target, rectTransform.anchoredPosition.x, 0.2f), 0);
				stateText.color = Color32.Lerp(new Color32(255, 255, 255, 127), stateText.color, 0.2f);
			}
		}
	}
}
