/*
 * Spins this object 0.1 degrees about its z axis every frame.
 */
using UnityEngine;

namespace CYVANO.BattleSystem.Bootcamp {
	public class TargetWheelRotate : MonoBehaviour {

		public TargetWheelRotate() {
		}

		private void Update() {
			this.transform.Rotate(0f, 0f, 0.1f);
		}
	}
}
