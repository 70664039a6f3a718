/*
 * Rotates its transform each frame to the device attitude from DeviceSensorService and
 * recalibrates the sensors when re-enabled. It hides uiBottom while enabled and shows it again on
 * disable.
 */
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.DataStores;
using CYVANO.Common.Services;

using UnityEngine;


namespace CYVANO.BattleSystem
{
	public class CameraSystemAR : MonoBehaviour
	{
		private DeviceSensorService deviceSensorService;

		public GameObject uiBottom;
		public bool useAbsolutePositioning = false;

		public CameraSystemAR()
		{
		}

		private void Start()
		{
			deviceSensorService = Singleton<DeviceSensorService>.instance;
		}

		private void Update()
		{
			transform.localRotation = deviceSensorService.GetAttitude();
		}

		private void OnEnable()
		{
			// Unity calls OnEnable before Start, so on the first enable the service is still null
			// and no recalibration happens.
			if (deviceSensorService != null && deviceSensorService.IsReady())
			{
				deviceSensorService.Recalibrate();
			}

			// Hide other stuff
			if (uiBottom)
			{
				uiBottom.SetActive(false);
			}
		}

		private void OnDisable()
		{
			// Hide other stuff
			if (uiBottom)
			{
				uiBottom.SetActive(true);
			}
		}

		public void Activate()
		{
		}

		public void Deactivate()
		{
		}
	}

}
