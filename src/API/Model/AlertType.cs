/*
 * Alert kinds passed to PageManager.CreateAlert, such as the beacon's error alerts.
 */
namespace CYVANO.API.Model
{
	public enum AlertType
	{
		INFO,
		SUCCESS,
		WARNING,
		ERROR
	}
}
