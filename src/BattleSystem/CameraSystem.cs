/*
 * A MonoBehaviour whose constructor, Start and Update all have empty bodies, so it adds no
 * behaviour.
 */
using UnityEngine;

namespace CYVANO.BattleSystem
{
	public class CameraSystem : MonoBehaviour
	{
		public CameraSystem()
		{
		}

		private void Start()
		{
		}
		
		private void Update()
		{
		}
	}
}
