/*
 * Holds one alert message with its type and dismissal delay; omitted arguments default to
 * AlertType.INFO and 0 seconds.
 */
using UnityEngine;

namespace CYVANO.API.Model
{
	[System.Serializable]
	public class Alert
	{
		public string message;
		public AlertType type;
		public float dismissAfterSeconds;

		public Alert(string message, AlertType type = AlertType.INFO, float dismissAfterSeconds = 0)
		{
			this.message = message;
			this.type = type;
			this.dismissAfterSeconds = dismissAfterSeconds;
		}
	}
}
