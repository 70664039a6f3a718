/*
 * Serializable container for a confirm dialog's title, message and two button labels.
 */
using System;

namespace CYVANO.API.Model
{
	[Serializable]
	public class ConfirmData
	{
		public string title;
		public string message;
		public string okButtonLabel;
		public string cancelButtonLabel;

		public ConfirmData()
		{

		}
	}
}
