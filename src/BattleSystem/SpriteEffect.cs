/*
 * Sways its object sideways: each frame x is set to sin(counter) / factor, keeping y and z.
 */
using UnityEngine;


namespace CYVANO.BattleSystem
{
	public class SpriteEffect : MonoBehaviour
	{
		private float counter = 0;

		public float factor = 3f;

		private void Update ()
		{
			// Position effect while it's visible...
			counter += 0.01f;
			transform.localPosition = new Vector3(Mathf.Sin (counter) / factor, transform.localPosition.y, transform.localPosition.z);
		}
	}
}
