/*
 * Vertical places a dialog can take: top, middle or bottom.
 */
namespace CYVANO.API.Model
{
	public enum DialogPosition
	{
		TOP,
		MIDDLE,
		BOTTOM
	}
}
